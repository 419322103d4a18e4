/*
 * Animates a two-jointed claw: this object turns about its local Z axis, and _secondArm turns as
 * well. Close and Open only set a state. Update then steps each joint at a fixed rate toward its
 * closed or open angle and returns to idle once both are there. Angles are tracked in _rotationA
 * and _rotationB rather than read back from the transforms, so they stay in step only while the
 * joints are turned through this class. Reset snaps both joints open at once.
 */
using UnityEngine;

namespace CattleCatcher {
  /// <summary>
  /// UFOのアーム
  /// </summary>
  public class Arm : MonoBehaviour
  {
    public GameObject _secondArm;
    private const float ANIMATION_DURATION = 1.5f;

    private ArmStatus _status;
    /// <summary>
    /// Current angle of the first joint relative to its start: 0 when open, -9 when closed.
    /// </summary>
    private float _rotationA;
    private float _startRotationA;
    private float _endRotationA = -9.0f;

    /// <summary>
    /// The second joint runs from 40 (open) to -10.24 (closed).
    /// </summary>
    private float _rotationB = 40.0f;
    private float _startRotationB = 40.0f;
    private float _endRotationB = -10.24f;

    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
      // Stays true only if no joint still has distance to cover this frame.
      bool doneFlag = true;

      switch (_status)
      {
        case ArmStatus.idle:
          break;

        case ArmStatus.close:
          // 閉じる
          if (_endRotationA < _rotationA)
          {
            // アームを回転する量を決める
            float rActual = (_endRotationA - _startRotationA) / ANIMATION_DURATION * Time.deltaTime;
            float expectedRot = _rotationA + rActual;

            // Shorten the last step so the joint lands exactly on the closed angle.
            if (expectedRot <= _endRotationA)
            {
              rActual = _endRotationA - _rotationA;
            }
            else
            {
              // 目的の角度に達していなかったらまだ終わっていない
              doneFlag = false;
            }

            transform.Rotate(new Vector3(0, 0, 1), rActual);

            _rotationA += rActual;
          }

          if (_endRotationB < _rotationB)
          {
            // Same rate rule for the second joint: -50.24/1.5, about -33.5 degrees per second.
            float rActual = (_endRotationB - _startRotationB) / ANIMATION_DURATION * Time.deltaTime;
            float expectedRot = _rotationB + rActual;

            if (expectedRot <= _endRotationB)
            {
              rActual = _endRotationB - _rotationB;
            }
            else
            {
              // 目的の角度に達していなかったらまだ終わっていない
              doneFlag = false;
            }

            _secondArm.transform.Rotate(new Vector3(0, 0, 1), rActual);

            _rotationB += rActual;
          }

          if (doneFlag)
          {
            _status = ArmStatus.idle;
          }
          break;

        case ArmStatus.open:
          // 開く
          if (_rotationA < _startRotationA)
          {
            // Opening uses the full-range speed even when it starts from a half-closed angle.
            float rActual = (_startRotationA - _endRotationA) / ANIMATION_DURATION * Time.deltaTime;
            float expectedRot = _rotationA + rActual;

            if (_startRotationA <= expectedRot)
            {
              rActual = _startRotationA - _rotationA;
            }
            else
            {
              doneFlag = false;
            }

            transform.Rotate(new Vector3(0, 0, 1), rActual);
            _rotationA += rActual;
          }

          if (_rotationB < _startRotationB)
          {
            float rActual = (_startRotationB - _endRotationB) / ANIMATION_DURATION * Time.deltaTime;
            float expectedRot = _rotationB + rActual;

            if (_startRotationB <= expectedRot)
            {
              rActual = _startRotationB - _rotationB;
            }
            else
            {
              doneFlag = false;
            }

            _secondArm.transform.Rotate(new Vector3(0, 0, 1), rActual);
            _rotationB += rActual;
          }

          if (doneFlag)
          {
            _status = ArmStatus.idle;
          }
          break;
      }
    }

    public void Close()
    {
      _status = ArmStatus.close;
    }

    public void Open()
    {
      _status = ArmStatus.open;
    }

    public void Reset()
    {
      // Turns each joint straight back to its open angle but leaves _status unchanged.
      if (_rotationA < _startRotationA)
      {
        float rActual = _startRotationA - _rotationA;
        transform.Rotate(new Vector3(0, 0, 1), rActual);
        _rotationA += rActual;
      }

      if (_rotationB < _startRotationB)
      {
        float rActual = _startRotationB - _rotationB;
        _secondArm.transform.Rotate(new Vector3(0, 0, 1), rActual);
        _rotationB += rActual;
      }
    }

    public void SetCollidersAsTrigger(bool flag)
    {
      // Includes BoxColliders on this object and on its active children.
      var colliders = GetComponentsInChildren(typeof(BoxCollider));

      foreach(BoxCollider collider in colliders)
      {
        collider.isTrigger = flag;
      }
    }
  }

  public enum ArmStatus { idle, close, open }
}
