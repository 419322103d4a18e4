using UnityEngine;

public class TestSceneController : MonoBehaviour
{
  public RoboController _robo;
  public BBShooter _leftShooter;
  public BBShooter _rightShooter;

  // Start is called before the first frame update
  void Start()
  {
    // Shrinks the robot to a tenth of its size for this test scene.
    _robo.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
  }

  // Update is called once per frame
  void Update()
  {

  }

  /// <summary>
  /// Fires both shooters at once.
  /// </summary>
  public void Fire()
  {
    _leftShooter.Fire();
    _rightShooter.Fire();
  }

}
