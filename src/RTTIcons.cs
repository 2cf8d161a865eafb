/*
 * Builds render-to-texture icons. Each requested prefab is instanced under its own renderer, whose
 * child camera draws into a 256 by 256 render texture wrapped in an unlit transparent material.
 * Entries are cached by prefab path, and renderers are lined up iconOffset apart by list index.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RTTIconList
{
    public string path;
    public GameObject asset;
    public RenderTexture texture;
    public Material material;
}

public class RTTIcons : MonoBehaviour 
{
    public GameObject iconRendererPrefab;
    public List<RTTIconList> m_iconSource = new List<RTTIconList>();
    public GameObject fakeObject;
    public Vector3 iconOffset = Vector3.left * 5;

    private const int RTT_SIZE = 256;

	// Use this for initialization
	void Start () 
    {
        m_iconSource.Clear();
	}

    public RTTIconList AddIcon(string prefabLocation)
    {
        // A path that is already loaded returns the cached entry, so repeat requests share one
        // texture.
        RTTIconList cachedIcon = m_iconSource.Find(x => x.path == prefabLocation);
        if (cachedIcon != null)
        {
            return cachedIcon;
        }

        // The name is the text after the last slash, or the whole path if there is none.
        string iconName = prefabLocation.Substring(prefabLocation.LastIndexOf("/") + 1);

        GameObject asset = Resources.Load(prefabLocation) as GameObject;
        if (asset == null)
        {
            Debug.LogError(prefabLocation + " is null.");
        }

        GameObject iconRenderer = Instantiate(iconRendererPrefab) as GameObject;
		// A missing prefab still gets an empty placeholder object, so an entry and a texture are
		// created either way.
		GameObject iconAsset = asset != null ? Instantiate(asset) as GameObject : new GameObject(iconName);

        iconRenderer.transform.parent = transform;
        iconAsset.transform.parent = iconRenderer.transform;
        iconAsset.transform.localPosition = Vector3.zero;
        // Only the root of the instanced model is moved to the RTT layer.
        iconAsset.layer = LayerMask.NameToLayer("RTT");

        int count = m_iconSource.Count;

        Vector3 offset = iconRenderer.transform.position;
        // Each new renderer is shifted by iconOffset times the number of earlier icons: with the
        // default offset, the third icon lands 10 units left.
        offset += iconOffset * count;
        iconRenderer.transform.localPosition = offset;

        Camera camera = iconRenderer.GetComponentInChildren<Camera>();
        camera.aspect = 1;
        RenderTexture renderTexture = new RenderTexture(RTT_SIZE, RTT_SIZE, 24);
        renderTexture.name = iconName;
        renderTexture.useMipMap = false;
        renderTexture.Create();
        camera.targetTexture = renderTexture;

        Shader shader = Shader.Find("Unlit/Transparent Colored");
        Material material = new Material(shader);
        material.name = iconName;
        material.SetTexture("_MainTex", renderTexture);

        RTTIconList newAsset = new RTTIconList();
        newAsset.path = prefabLocation;
        newAsset.asset = iconRenderer;
		newAsset.texture = renderTexture;
        newAsset.material = material;
        m_iconSource.Add(newAsset);

        return newAsset;
    }

    public void RemoveIcon(int i)
    {
        // Out-of-range indices are ignored.
        if (i >= m_iconSource.Count || i < 0)
        {
            return;
        }

        Destroy(m_iconSource[i].asset);
        Destroy(m_iconSource[i].texture);
        Destroy(m_iconSource[i].material);
        m_iconSource.RemoveAt(i);
        // Later icons move down one slot, so the spacing stays contiguous.
        ReorderIcons();
    }

    void ReorderIcons()
    {
        for (int i = 0; i < m_iconSource.Count; ++i)
        {
            m_iconSource[i].asset.transform.localPosition = iconRendererPrefab.transform.position + (iconOffset * i);
        }
    }
}
