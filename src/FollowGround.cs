using UnityEngine;

public class FollowGround : MonoBehaviour
{
    public GameObject _targetObject;    // Arオブジェクトセット
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(_targetObject != null)
        {
            var pos = gameObject.transform.position;
            var target = _targetObject.transform.position;
            // Only x and z follow the target, so y keeps this object's own height.
            pos.x = target.x;
            pos.z = target.z;
            // Vector3 is a struct copy, so the change takes effect only once it is assigned back.
            gameObject.transform.position = pos;
        }
    }
}
