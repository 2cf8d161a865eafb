using UnityEngine;

public class MissileSpin : MonoBehaviour {
  /// <summary>
  /// Degrees per second; negative spins clockwise about local z.
  /// </summary>
  private float m_spinSpeed = -120.0f;
	// Update is called once per frame
	void Update () {
    Vector3 rotation = transform.localRotation.eulerAngles;

    rotation.z += Time.deltaTime * m_spinSpeed;
    transform.localRotation = Quaternion.Euler(rotation);
  }
}
