using UnityEngine;

namespace CattleCatcher {
  /// <summary>
  /// UFOが近づくと影が大きくなるやつ
  /// </summary>
  public class GroundMarker : MonoBehaviour
  {
    public GameObject _ufoObject;
    public float _groundLevel;
    public float _maxUFOHeight = 7.0f;
    public float _maxSize = 0.4f;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
      Vector3 position = _ufoObject.transform.position;
      // The shadow scale falls with the UFO's height above the ground over _maxUFOHeight, so it is
      // larger lower down; at height 3.5 with a maximum of 7 it is half of _maxSize.
      float rate = 1 - (_ufoObject.transform.position.y - _groundLevel) / _maxUFOHeight;

      // Raised 0.005 above the ground so the marker does not flicker against it.
      position.y = _groundLevel + 0.005f;
      gameObject.transform.position = position;
      gameObject.transform.localScale = new Vector3(rate * _maxSize, rate * _maxSize, 1);
    }
  }
}
