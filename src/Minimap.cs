/*
 * Draws a map of discovered rooms as UI sprites parented under this object. DrawRooms reads the
 * game map's room grid and turns each discovered room into a MinimapElement holding its exit, lock
 * and marker flags. CreateRoom then places a room sprite and adds door sprites, lock overlays and
 * centered icons as its children. ClearRooms destroys those children, so callers clear before each
 * redraw to avoid stacking copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class Minimap : MonoBehaviour
{
    //1 tile = 200x150(8)

    public UISprite door;
    public UISprite room;
    public UISprite key;
    public UISprite youAreHere;
    public UISprite boss;
    public UISprite doorLock;

    public int baseLayer = 1;

    Vector2 m_roomSize = new Vector2(200, 150);
    private float divider = 8;


    /// <summary>
    /// Per-room drawing data: four door flags in constructor order, which exit is locked, and which
    /// markers to show.
    /// </summary>
    public class MinimapElement
    {
        public bool[] doors = new bool[4];
        public Globals.eDirection lockedDoor = Globals.eDirection.NONE;
        public bool youAreHere = false;
        public bool key = false;
        public bool boss = false;

        public MinimapElement( bool north, bool south, bool east, bool west, Globals.eDirection locked)
        {
            doors[0] = north;
            doors[1] = south;
            doors[2] = east;
            doors[3] = west;
            lockedDoor = locked;
        }
    }

    /// <summary>
    /// Removes every child, and with them the doors, locks and icons nested under each room sprite.
    /// </summary>
    public void ClearRooms()
    {
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    public void DrawRooms()
    {
        // The outer list index becomes the x cell and the inner index the y cell.
        List<List<roomStruct>> rooms = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().GetRoomList();

        int positionX = 0, positionY = 0;

        foreach (List<roomStruct> rl in rooms)
        {
            positionY = 0;
            foreach (roomStruct rs in rl)
            {
                // Undiscovered rooms draw nothing, but the counters below still advance, so later
                // rooms keep their grid cells and gaps appear where unknown rooms are.
                if (rs.bDiscovered)
                {
                    // The south exit goes into door slot 0 and the north exit into slot 1;
                    // CreateDoors draws slot 0 on the lower edge and compares its lock to SOUTH,
                    // so each exit and its lock stay paired.
                    MinimapElement me = new MinimapElement(rs.bSouthExit, rs.bNorthExit, rs.bEastExit, rs.bWestExit, rs.lockedExit);

                    // The key marker shows only while the room holds a key, the player has none,
                    // and the map still reports a locked door.
                    if (rs.bKey && !NUSingleton<Inventory>.Instance.HasItem(Inventory.eInvItem.INV_KEY) && NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().IsDoorLocked())
                    {
                        me.key = true;
                    }
                    if (rs.bCurrent)
                    {
                        me.youAreHere = true;
                    }

                    // Each cell steps by room size plus the gap: with 200x150 and 8, cell (2,1)
                    // lands at (416,158).
                    CreateRoom(new Vector3(positionX * (m_roomSize.x + divider), positionY * (m_roomSize.y + divider), 0), me);
                }
                positionY++;
            }
            positionX++;
        }
    }


    void CreateRoom(Vector3 position, MinimapElement info)
    {
        // Cloning the sprite component duplicates its GameObject and returns the new component.
        object uiRoom = Instantiate(room);
        if (uiRoom == null)
        {
            Debug.Log("new room is null");
            return;
        }

        UISprite uiSprite = (UISprite)uiRoom;

        uiSprite.transform.parent = transform;
        // Reparenting keeps world scale, so the local scale is reset to one relative to the
        // minimap.
        uiSprite.transform.localScale = Vector3.one;
        uiSprite.depth = baseLayer;
        uiSprite.transform.localPosition = position;

        CreateDoors(uiSprite, info);
        CreateIcons(uiSprite, info);
    }

    void CreateDoors(UISprite room, MinimapElement info)
    {
        for (int i = 0; i < info.doors.Length; i++)
        {
            if (info.doors[i])
            {
                object uiDoor = Instantiate(door);
                if (uiDoor == null)
                {
                    Debug.LogError("Minimap Door not created.");
                    continue;
                }

                UISprite uiSprite = (UISprite)uiDoor;

                uiSprite.transform.parent = room.transform;
                uiSprite.transform.localScale = Vector3.one;
                // Doors draw one layer above the room sprite; lock overlays use the same depth.
                uiSprite.depth = baseLayer + 1;

                // Half the door sprite's width pulls it inside the edge: with height 150 and a
                // door 20 wide, slot 0 sits at y = -75 + 10 = -65.
                float offset = uiSprite.width * 0.5f;

                switch (i)
                {
                    case 0: // North
                        uiSprite.transform.localPosition = new Vector3(0, -(m_roomSize.y * 0.5f) + offset, 0);
                        // Each slot gets its own rotation to suit its edge; slot 3 keeps the
                        // prefab's rotation.
                        uiSprite.transform.localRotation = Quaternion.Euler(0, 0, 90);
                        if (info.lockedDoor == Globals.eDirection.SOUTH)
                        {
                            AddLock(uiSprite);
                        }
                        break;
                    case 1: // South
                        uiSprite.transform.localPosition = new Vector3(0, (m_roomSize.y * 0.5f) - offset, 0);
                        uiSprite.transform.localRotation = Quaternion.Euler(0, 0, -90);
                        if (info.lockedDoor == Globals.eDirection.NORTH)
                        {
                            AddLock(uiSprite);
                        }
                        break;
                    case 2: // East
                        uiSprite.transform.localPosition = new Vector3((m_roomSize.x * 0.5f) - offset, 0, 0);
                        uiSprite.transform.localRotation = Quaternion.Euler(0, 0, 180);
                        if (info.lockedDoor == Globals.eDirection.EAST)
                        {
                            AddLock(uiSprite);
                        }
                        break;
                    case 3: // West
                        uiSprite.transform.localPosition = new Vector3(-(m_roomSize.x * 0.5f) + offset, 0, 0);
                        if (info.lockedDoor == Globals.eDirection.WEST)
                        {
                            AddLock(uiSprite);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    void AddLock(UISprite door)
    {
        // Lock overlays are skipped while the map reports no locked door, even if a locked exit is
        // set.
        if (!NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().IsDoorLocked())
        {
            return;
        }
        object uiLock = Instantiate(doorLock);
        UISprite uiSprite = (UISprite)uiLock;
        // Parented to the door at its center, so it inherits the door's position and rotation.
        uiSprite.transform.parent = door.transform;
        uiSprite.transform.localPosition = Vector3.zero;
        uiSprite.transform.localScale = Vector3.one;
        uiSprite.depth = baseLayer + 1;
    }

    void CreateIcons(UISprite room, MinimapElement info)
    {
        List<UISprite> icons = new List<UISprite>();

        // Icons are collected key first, then the you-are-here marker, which sets their
        // left-to-right order.
        if (info.key)
        {
            icons.Add(InstantiateUISprite(key));
        }

        if (info.youAreHere)
        {
            icons.Add(InstantiateUISprite(youAreHere));
            // The NGUI centering component is attached to the current-room marker only.
            icons[icons.Count - 1].gameObject.AddComponent<UICenterOnChild>();
        }

        if (icons.Count == 0)
        {
            return;
        }

        float xDivider = 30;
        // Icons are centered on the room middle, 30 units apart: two icons sit at -15 and 15, and
        // one sits at 0.
        float xPosition = -(icons.Count - 1) * xDivider * 0.5f;

        for (int i = 0; i < icons.Count; ++i)
        {
            // A failed instantiate leaves a null entry that is skipped without advancing the
            // position.
            if (icons[i] != null)
            {
                icons[i].transform.parent = room.transform;
                icons[i].transform.localScale = Vector3.one;
                icons[i].transform.localPosition = new Vector3(xPosition, 0, 0);
                xPosition += xDivider;
            }
        }
    }

    UISprite InstantiateUISprite(UISprite prefab)
    {
        // Returns null after logging if cloning fails; CreateIcons tolerates such entries.
        object uiIcon = Instantiate(prefab);
        if (uiIcon == null)
        {
            Debug.LogError("Minimap Boss icon wasn't instantiated properly.");
            return null;
        }

        return (UISprite)uiIcon;
    }
}
