/*
 * Orbits the camera on a circle of radius 8 at height 2, easing toward the angle of the selected
 * character and turning to look at a point one unit above the origin.
 */
using UnityEngine;

public class PlayerSelectCamera : MonoBehaviour
{
    public PlayerSelect PlayerSel;
    private float mDestRadian;
    private float mCurrentRadian;
    private int mLastSelected;
    private Vector3 mCamOffsetDest = new Vector3(0f, 2f, 0f);
    private Vector3 mCenter = new Vector3(0, 1, 0);
    private float mRadius = 8;

	void Start()
    {
        SnapCamera();
	}

    public void SnapCamera()
    {
        if (PlayerSel == null)
        {
            Debug.Log("Can't do anything, playersel is null");
            return;
        }
        UpdateCamera();
        // The next Update then starts exactly at the target, so no swing is shown.
        mCurrentRadian = mDestRadian;
    }

    public void RotateCamera(int characterNumber)
    {
        // Crossing from the last character to the first, or back, shifts the current angle by a
        // full turn so the ease covers one step instead of sweeping past every character. With
        // three characters, going from 2 to 0 moves it from about 4.19 to -2.09, which then eases
        // up to 0.
        if (mLastSelected == PlayerSel.characters.Length - 1 && characterNumber == 0)
        {
            mCurrentRadian -= 2 * Mathf.PI;
        }
        else if (mLastSelected == 0 && characterNumber == PlayerSel.characters.Length - 1)
        {
            mCurrentRadian += 2 * Mathf.PI;
        }
        mDestRadian = ((2.0f * Mathf.PI) / PlayerSel.characters.Length) * PlayerSel.selected;
        mLastSelected = characterNumber;
    }

    void Update()
    {
        UpdateCamera();
    }

    void UpdateCamera()
    {
        mCurrentRadian = Mathf.LerpAngle(mCurrentRadian, mDestRadian, Time.deltaTime * 2f);

        Vector3 newCamPosition = Vector3.zero;
        newCamPosition.x = mRadius * Mathf.Sin(mCurrentRadian);
        newCamPosition.z = mRadius * Mathf.Cos(mCurrentRadian);
        newCamPosition += mCamOffsetDest;

        transform.position = newCamPosition;

        Vector3 direction = mCenter - newCamPosition;
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 50.0f);
    }
}
