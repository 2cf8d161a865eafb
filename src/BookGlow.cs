/*
 * Keeps one glow object per GlowGO entry and moves each one's alpha toward on or off every frame.
 * SetFan gives a slot a colour-matched material copy and fades it in, while RemoveFan fades it out
 * or hides it. The slots are built in Start, so SetFan and RemoveFan need Start to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class BookGlow : MonoBehaviour {
    public Material RedMaterial;
    public Material GreenMaterial;
    public Material BlueMaterial;
    public Material BlackMaterial;
    public GameObject[] GlowGO;

    protected enum GlowStateEnum
    {
        Off = 0,
        FadeIn,
        On,
        FadeOut,
    };

    private class GlowObj
    {
        public GameObject mesh = null;
        public Material mat = null;
        /// <summary>
        /// SetState changes visibility only on Off, which deactivates the mesh, and on FadeIn,
        /// which activates it; FadeOut and On leave the mesh as it is.
        /// </summary>
        public GlowStateEnum state = GlowStateEnum.Off;
        float alpha = 0f;
        float fadeInSpeed = 1f;
        float fadeOutSpeed = 1f;

        public void SetState(GlowStateEnum newState)
        {
            state = newState;
            if (newState == GlowStateEnum.Off)
            {
                mesh.SetActive(false);
            }
            else if (newState == GlowStateEnum.FadeIn)
            {
                mesh.SetActive(true);
            }
        }

        public void Update()
        {
            if (state != GlowStateEnum.Off)
            {
                switch (state)
                {
                    case GlowStateEnum.FadeIn:
                        // Alpha moves one unit per second, so a full fade takes one second; the
                        // clamping makes the exact checks against 1 and 0 reachable.
                        alpha = Mathf.Clamp01(alpha + Time.deltaTime * fadeInSpeed);
                        if (alpha == 1f)
                            state = GlowStateEnum.On;
                        break;
                    case GlowStateEnum.FadeOut:
                        alpha = Mathf.Clamp01(alpha - Time.deltaTime * fadeOutSpeed);
                        if (alpha == 0f)
                            state = GlowStateEnum.Off;
                        break;
                    case GlowStateEnum.On:
                    default:
                        break;
                }
                // Runs after the switch, so the frame that reaches Off still writes alpha 0.
                Color c = mesh.renderer.material.color;
                c.a = alpha;
                mesh.renderer.material.color = c;
            }
        }
    };

    List<GlowObj> m_glows = new List<GlowObj>();
    
    /// <summary>
    /// A new Material copy is made each call so per-slot alpha changes do not touch the shared
    /// asset; the slot's previous copy is destroyed.
    /// </summary>
    public void SetFan(Inventory.eInvItem item, int fan)
    {
        Material mat;
        switch (item)
        {
            case Inventory.eInvItem.INV_REDBOOK:
                mat = new Material(RedMaterial);
                break;
            case Inventory.eInvItem.INV_GREENBOOK:
                mat = new Material(GreenMaterial);
                break;
            case Inventory.eInvItem.INV_BLUEBOOK:
                mat = new Material(BlueMaterial);
                break;
            case Inventory.eInvItem.INV_BLACKBOOK:
                mat = new Material(BlackMaterial);
                break;
            default:
                Debug.LogWarning("Book colour not set properly!");
                mat = new Material(RedMaterial);
                break;
        }
        Destroy(m_glows[fan].mat);
        m_glows[fan].mat = mat;
        m_glows[fan].mesh.renderer.material = mat;
        // A slot that is partway through fading out keeps its current alpha and fades back in from
        // there.
        m_glows[fan].SetState(GlowStateEnum.FadeIn);
    }

    public void RemoveFan(int fan)
    {
        // Off here also covers a glow that finished fading out in Update, whose mesh is still
        // active, so it is deactivated here.
        if (m_glows[fan].state == GlowStateEnum.Off)
        {
            m_glows[fan].mesh.SetActive(false);
        }
        else
        {
            m_glows[fan].SetState(GlowStateEnum.FadeOut);
        }
    }

    void SetupGlowObjs()
    {
        m_glows.Clear();
        for (int i = 0; i < GlowGO.Length; ++i)
        {
            GlowObj newObj = new GlowObj();
            newObj.mesh = GlowGO[i];
            newObj.state = GlowStateEnum.Off;
            m_glows.Add(newObj);
        }
    }

	// Use this for initialization
	void Start () {
        SetupGlowObjs();
	}
	
	// Update is called once per frame
	void Update () {
        for (int i = 0; i < m_glows.Count; ++i)
        {
            m_glows[i].Update();
        }
	}
}
