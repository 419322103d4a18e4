using UnityEngine;

namespace CattleCatcher {
  /// <summary>
  /// 牛のパーツのコライダー
  /// </summary>
  public class CattleCollider : MonoBehaviour
  {
    private CattleController _cattleController;
    // Start is called before the first frame update
    void Start()
    {
      GameObject parent = gameObject;
      // Walks up the parents until a CattleController is found; an object with none above it
      // reaches the root and has no parent to step to.
      while (_cattleController == null)
      {
        parent = parent.transform.parent.gameObject;
        _cattleController = parent.GetComponent<CattleController>();
      }
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter(Collider collider)
    {
      // Contact with the arm releases the cattle to physics and stops its animation so it can be
      // grabbed.
      if (collider.gameObject.tag == "Arm" && _cattleController != null)
      {
        _cattleController.SetKinematic(false);
        _cattleController.DisableAnimation();
      }
    }
  }
}
