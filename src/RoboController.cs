using UnityEngine;

/// <summary>
/// The robot of the test scene; only its transform is used.
/// </summary>
public class RoboController : MonoBehaviour
{
}
