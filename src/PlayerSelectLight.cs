/*
 * Fades spotlights in and out so that only the one matching the selected character is lit. Each
 * light adds itself to a shared static list in Start. The static selected setter, driven by
 * PlayerSelect, marks the light at that list index as turning on and any other lit one as turning
 * off. Each Update then steps that light's intensity, spot angle and mesh alpha.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerSelectLight : MonoBehaviour
{
    public enum LightState
    {
        Off,
        On,
        TurningOn,
        TurningOff,
    }

    public LightState lightState;
    public AnimationCurve intensity;
    public GameObject mesh;
    private Light mLight;
    private float mPercent;
    private Material mMeshMaterial;
    
    private float mMaxIntensity = 4.0f;
    private float mMinIntensity = 1.0f;
    private float mMaxAngle = 50f;
    private float mMinAngle = 30f;
    private float mSpeed = 1.0f;
    private float mSpeedOut = 2.0f;
    private float mMeshIntensity = 0.1f * 0.25f;

    /// <summary>
    /// Compared against each light's position in lightList, which is the order in which the lights
    /// ran Start.
    /// </summary>
    static private int mSelected = 0;
    static private List<PlayerSelectLight> lightList = new List<PlayerSelectLight>();

    static public int selected
    {
        get { return mSelected; }
        set 
        { 
            mSelected = value;
            Toggle();
        }
    }

    void Start()
    {
        lightList.Add(this);
        mLight = GetComponent<Light>();
        mesh.renderer.material = new Material(mesh.renderer.material); // hacks to create an instance of this material.... :( slow
        mMeshMaterial = mesh.renderer.material;
        mesh.SetActive(false);
        // Called on each registration so the newly added light matches the current selection.
        Toggle();
    }

    static void Toggle()
    {
        for (int i = 0; i < lightList.Count; ++i)
        {
            LightState state = lightList[i].lightState;
            if ((state == LightState.On || state == LightState.TurningOn) && mSelected != i)
            {
                lightList[i].lightState = LightState.TurningOff;
            }
            else if ((state == LightState.Off || state == LightState.TurningOff) && mSelected == i)
            {
                lightList[i].lightState = LightState.TurningOn;
            }
        }
    }

    void Update()
    {
        if (lightState == LightState.TurningOff)
        {
            // Fading out moves twice as fast as fading in: about 0.5 s down versus 1 s up.
            mPercent = Mathf.Clamp01(mPercent - Time.deltaTime * mSpeedOut);
            float newPercent = intensity.Evaluate(mPercent);
            mLight.intensity = Mathf.Lerp(mMinIntensity, mMaxIntensity, newPercent);
            // Intensity follows the curve, but the spot angle is linear in the percent: halfway
            // gives 40 degrees.
            mLight.spotAngle = Mathf.Lerp(mMinAngle, mMaxAngle, mPercent);
            Color meshColor = mMeshMaterial.color;
            // Mesh alpha tracks intensity at 0.025 per unit: 0.1 at full intensity 4 and 0.025 at
            // the minimum of 1.
            meshColor.a = mLight.intensity * mMeshIntensity;
            mMeshMaterial.color = meshColor;

            // Clamp01 guarantees the percent reaches exactly 0, which ends the fade and hides the
            // mesh.
            if (mPercent == 0)
            {
                lightState = LightState.Off;
                mesh.SetActive(false);
            }
        }
        else if (lightState == LightState.TurningOn)
        { 
            if(!mesh.activeSelf)
            {
                mesh.SetActive(true);   
            }
            mPercent = Mathf.Clamp01(mPercent + Time.deltaTime * mSpeed);
            float newPercent = intensity.Evaluate(mPercent);
            mLight.intensity = Mathf.Lerp(mMinIntensity, mMaxIntensity, newPercent);
            mLight.spotAngle = Mathf.Lerp(mMinAngle, mMaxAngle, mPercent);
            Color meshColor = mMeshMaterial.color;
            meshColor.a = mLight.intensity * mMeshIntensity;
            mMeshMaterial.color = meshColor;
            if (mPercent == 1f)
            {
                lightState = LightState.On;
            }
        }
    }

    void OnDestroy()
    {
        // Empties the shared list for every light when any one of them is destroyed.
        lightList.Clear();
    }
}
