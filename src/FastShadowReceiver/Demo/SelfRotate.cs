/*
 * Spins its object about the world up axis at m_rotationSpeed degrees per second.
 */
using UnityEngine;

// Rotation around self, point demo.
namespace FastShadowReceiver.Demo {
  public class SelfRotate : MonoBehaviour {
  #region Private properties.
  Transform m_transform;
  #endregion

  #region Public properties.
  public float m_rotationSpeed = 180.0f;
  #endregion

  void Awake() {
    m_transform = transform;
  }

	void Update() {
    // Multiplying on the left applies the turn in world space, not local space.
    m_transform.rotation = Quaternion.AngleAxis(m_rotationSpeed * Time.deltaTime, Vector3.up) * m_transform.rotation;
	}
}
}
