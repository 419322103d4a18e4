/*
 * Switches a cow between a posed state and a physical one. At start every Rigidbody in it is made
 * kinematic and every box, capsule and sphere collider becomes a trigger, so it ignores physics.
 * CattleCollider calls SetKinematic(false) and DisableAnimation when an Arm-tagged collider enters
 * a part, after which the cow falls and collides.
 */
using UnityEngine;

namespace CattleCatcher {
  /// <summary>
  /// 牛を制御する牛こんとろーら
  /// </summary>
  public class CattleController : MonoBehaviour
  {
    public GameObject _body;
    // Start is called before the first frame update
    void Start()
    {
      SetKinematic(true);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetKinematic(bool newValue)
    {
      Component[] components = GetComponentsInChildren(typeof(Rigidbody));

      foreach (var component in components)
      {
        (component as Rigidbody).isKinematic = newValue;
      }

      // Colliders become triggers together with kinematic bodies, and become solid again together
      // with them.
      Component[] colliders = GetComponentsInChildren(typeof(BoxCollider));

      foreach (BoxCollider collider in colliders)
      {
        collider.isTrigger = newValue;
      }

      Component[] capsuleColliders = GetComponentsInChildren(typeof(CapsuleCollider));

      foreach (CapsuleCollider collider in capsuleColliders)
      {
        collider.isTrigger = newValue;
      }

      Component[] sphereColliders = GetComponentsInChildren(typeof(SphereCollider));

      foreach (SphereCollider collider in sphereColliders)
      {
        collider.isTrigger = newValue;
      }
    }


    public void DisableAnimation()
    {
      // Looks only at this object, not its children, and does nothing if there is no Animation.
      Animation animation = GetComponent<Animation>();
      if (animation != null)
      {
        animation.enabled = false;
      }
    }
  }
}
