/*
 * Debug panel that fills a grid with one button for each inventory item and each pickup type,
 * naming every button after its enum value. Clicking a button parses that name back to the enum
 * value, then either adds the item or spawns the pickup at a random usable cell, and hides the
 * panel. Other handlers store a theme override in PlayerPrefs before ending the game and reloading
 * the gameplay scene. The remaining handlers dump the inventory log to the console or to an
 * on-tablet label.
 */
using UnityEngine;

public class DebugMenu : MonoBehaviour
{
    public GameObject buttonPrefab;
    public UIGrid buttonGrid;

    void Start()
    {
        AddInventoryItemButtons();
        AddPickupItemButtons();
    }

    public void OnClosePressed()
    {
        gameObject.SetActive(false);
    }

    public void AddInventoryItem(GameObject button)
    {
        string name = button.name;
        int idx = name.IndexOf(" ");
        // Takes everything after the first space: "Item INV_BOMB" has its space at index 4, which
        // leaves "INV_BOMB" for Enum.Parse.
        string itemString = name.Substring(idx + 1, name.Length - (idx+1));

        Inventory.eInvItem newItem = (Inventory.eInvItem)System.Enum.Parse(typeof(Inventory.eInvItem), itemString);
        NUSingleton<Inventory>.Instance.AddItem(newItem);
        OnClosePressed();
    }

    public void AddPickupItem(GameObject button)
    {
        string name = button.name;
        int idx = name.IndexOf(" ");
        string itemString = name.Substring(idx + 1, name.Length - (idx + 1));

        Pickup.ePickupType newItem = (Pickup.ePickupType)System.Enum.Parse(typeof(Pickup.ePickupType), itemString);

        // Spawn a new pickup item in a random location
        bool isusable = false;
        Vector2 grid = new Vector2();
        Navigation navigation = GameManager.Instance.GetMap().navigation;
        while (!isusable)
        {
            // Integer Random.Range excludes its maximum, so cells are drawn from x 1 to 5 and y 1
            // to 3; the loop keeps drawing until a cell is usable, which needs at least one usable
            // cell in that range.
            grid.x = Random.Range(1, 6);
            grid.y = Random.Range(1, 4);
            int index = navigation.GridToIndex(grid);
            if (navigation.IsUsable(index))
            {
                isusable = true;
            }
        }
        // The pickup enum value is cast to eWorldObj, so its numbers must match those world object
        // kinds.
        WorldObject newobj = WorldObject.Create((WorldObject.eWorldObj)newItem) as WorldObject;
        Vector3 position = navigation.GridToWorld(grid);
        newobj.transform.position = position;

        OnClosePressed();
    }

    public void LoadLevelSewer()
    {
        // Each level loader writes a different theme value, then ends the current game before
        // reloading the GamePlay scene.
        PlayerPrefs.SetInt("themeOverride", 2);
        GameManager.Instance.GameOver();
        GameManager.Instance.LoadLevel("GamePlay");
    }

    public void LoadLevelMine()
    {
        PlayerPrefs.SetInt("themeOverride", 3);
        GameManager.Instance.GameOver();
        GameManager.Instance.LoadLevel("GamePlay");
    }

    public void LoadLevelVault()
    {
        PlayerPrefs.SetInt("themeOverride", 4);
        GameManager.Instance.GameOver();
        GameManager.Instance.LoadLevel("GamePlay");
    }

    public void LoadLevelStockRoom()
    {
        PlayerPrefs.SetInt("themeOverride", 1);
        GameManager.Instance.GameOver();
        GameManager.Instance.LoadLevel("GamePlay");
    }

    public void DebugOutput()
    {
        Debug.Log(NUSingleton<Inventory>.Instance.Log());
    }

    public void DebugTablet()
    {
        Transform parent = transform.parent;
        // DebugOnTablet is looked up as a sibling under this panel's parent.
        Transform child = parent.FindChild("DebugOnTablet");
        child.gameObject.SetActive(true);

        // Generate a string of our inventory
        string log = NUSingleton<Inventory>.Instance.Log();

        // Get our label text
        Transform scrollView = child.FindChild("Scroll View");
        Transform trans = scrollView.FindChild("TabletInfo");
        UILabel uiLabel = trans.GetComponent<UILabel>();

        // Update our label text
        uiLabel.text = log;
        UIScrollView scroll = scrollView.GetComponent<UIScrollView>();
        // The label is sized to the scroll panel's width before the scroll position is reset.
        uiLabel.width = (int)scroll.panel.width;

        // Reset our scroll position
        scroll.ResetPosition();

        Debug.Log(log);
    }

    public void OnCloseTabletPressed()
    {
        Transform parent = transform.parent;
        Transform child = parent.FindChild("DebugOnTablet");
        child.gameObject.SetActive(false);
    }

    void AddInventoryItemButtons()
    {
        System.Array values = System.Enum.GetValues(typeof(Inventory.eInvItem));
        foreach (Inventory.eInvItem item in values)
        {
            GameObject newButton = Instantiate(buttonPrefab) as GameObject;
            newButton.transform.parent = buttonGrid.transform;
            newButton.transform.localScale = Vector3.one;

            UILabel uiLabel = newButton.GetComponentInChildren<UILabel>();
            uiLabel.text = "Item: " + item;

            newButton.name = "Item " + item;
            // The button's name, not its label, carries the enum value that AddInventoryItem
            // parses.
            UIEventListener.Get(newButton).onClick = AddInventoryItem;

            UIDragScrollView newScroll = newButton.GetComponent<UIDragScrollView>();
            // The scroll view is taken from the grid's parent, so dragging a button scrolls the
            // list.
            newScroll.scrollView = newButton.transform.parent.parent.GetComponent<UIScrollView>();
        }
        // Lays out all buttons once, after every one has been added.
        buttonGrid.Reposition();
    }

    void AddPickupItemButtons()
    {
        System.Array values = System.Enum.GetValues(typeof(Pickup.ePickupType));
        foreach (Pickup.ePickupType item in values)
        {
            GameObject newButton = Instantiate(buttonPrefab) as GameObject;
            newButton.transform.parent = buttonGrid.transform;
            newButton.transform.localScale = Vector3.one;

            UILabel uiLabel = newButton.GetComponentInChildren<UILabel>();
            uiLabel.text = "Pickup: " + item;

            newButton.name = "Pickup " + item;
            UIEventListener.Get(newButton).onClick = AddPickupItem;

            UIDragScrollView newScroll = newButton.GetComponent<UIDragScrollView>();
            newScroll.scrollView = newButton.transform.parent.parent.GetComponent<UIScrollView>();
        }
        buttonGrid.Reposition();
    }

}
