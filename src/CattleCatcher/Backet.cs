using UnityEngine;

namespace CattleCatcher {
  /// <summary>
  /// クジ箱
  /// </summary>
  public class Backet : MonoBehaviour
  {
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
      // Turns a fixed 10 degrees every frame, so the speed depends on the frame rate.
      transform.Rotate(new Vector3(0, 1, 0), 10f);
    }
  }
}
