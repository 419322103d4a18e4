using UnityEngine;

namespace BerryRacer {
  /// <summary>
  /// 背景の道を制御する
  /// </summary>
  public class RoadController : MonoBehaviour
  {
    public bool _isMoving = false;
    public GameObject[] _roads;
    public float _speed = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
      if (_isMoving)
      {
        float moveValue = Time.deltaTime * _speed;

        for (int i = 0; i < _roads.Length; i++)
        {
          Vector3 position = _roads[i].transform.position;

          position.z -= moveValue;
          // Road pieces that pass z = -20 jump 100 units forward; the pieces are expected to tile
          // 100 units in total.
          if (position.z <= -20.0f)
          {
            position.z += 100.0f;
          }

          _roads[i].transform.position = position;
        }
      }
    }
  }
}
