using UnityEngine;

/// <summary>
/// Shoots BBs forward from its own position.
/// </summary>
public class BBShooter : MonoBehaviour
{
  public GameObject _bbPrefab;
  public float _speed = 10.0f;

  /// <summary>
  /// Shoots one BB along this object's forward axis; the prefab needs a Rigidbody.
  /// </summary>
  public void Fire()
  {
    GameObject bb = Instantiate(_bbPrefab, transform.position, transform.rotation);
    bb.GetComponent<Rigidbody>().velocity = transform.forward * _speed;
  }
}
