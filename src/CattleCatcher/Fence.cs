using UnityEngine;

namespace CattleCatcher {
  /// <summary>
  /// 柵
  /// </summary>
  public class Fence : MonoBehaviour
  {
    public GameController _gameController;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter(Collider collider)
    {
      // The trigger is set up so that entering it means the cattle is fully inside the fence.
      if (collider.gameObject.tag == "Cattle")
      {
        // 牛が完全に入った
        _gameController.CattleInvadedInsideFence();
      }
    }
  }
}
