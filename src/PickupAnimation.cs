/*
 * Bobs and spins the object around its starting local pose. Two phases loop in [0, 1] at their own
 * speeds. One samples a curve for a vertical offset and the other samples a curve whose value
 * times 360 is added to the starting yaw.
 */
using UnityEngine;

public class PickupAnimation : MonoBehaviour 
{
    public float verticalSpeed = 1f;
    public float horizontalSpeed = 1f;
    public AnimationCurve verticalMotion;
    public AnimationCurve horizontalRotation;

    private float vertPercent;
    private float horPercent;
    private Vector3 origPosition;
    private Vector3 origRotation;

	// Use this for initialization
	void Start () 
    {
        origPosition = transform.localPosition;
        origRotation = transform.localRotation.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () 
    {
        vertPercent += (Time.deltaTime * verticalSpeed);
        horPercent += (Time.deltaTime * horizontalSpeed);
        // Wrapping by one keeps the phase in the curves' 0–1 range, so the motion loops.
        if (vertPercent > 1f)
            vertPercent--;
        if (horPercent > 1f)
            horPercent--;
        Vector3 pos = origPosition;
        pos.y += verticalMotion.Evaluate(vertPercent);
        transform.localPosition = pos;
        Vector3 rot = origRotation;
        // A curve value of 1 adds one full turn about the y axis.
        rot.y += (horizontalRotation.Evaluate(horPercent) * 360f);
        transform.localRotation = Quaternion.Euler(rot);
    }
    
}
