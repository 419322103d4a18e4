/*
 * Moves the car sideways between three lanes and reacts to what it touches. MoveLeft and MoveRight
 * only pick a target X and set a moving state. Update then slides the car toward that X at
 * _moveSpeed per second, and the new lane index is committed only on arrival. Trigger contacts are
 * checked only while the car is idle. A bomb shows the explosion and flame, stops the engine,
 * hides the bomb and tells the GameController the game is over, while a blueberry is passed to the
 * GameController to collect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BerryRacer {
  /// <summary>
  /// 白い車を操作する
  /// </summary>
  public class CarController : MonoBehaviour
  {
    public GameObject _explosionObject;
    public GameObject _flameObject;

    public GameController _gameController;

    /// <summary>
    /// Lane index from -1 (left) through 0 to 1 (right); it changes only when a slide finishes.
    /// </summary>
    private int _lane;
    private CarStatus _status;
    
    private const float LANE_X = 2.2f;
    private const float Y_POS = -0.108f;
    private const float Z_POS = -5.55f;

    public float _moveSpeed = 1.0f;
    /// <summary>
    /// X where the current slide ends: the lane times LANE_X, so -2.2, 0 or 2.2.
    /// </summary>
    private float _targetX;
    public AudioSource _engineSound;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
      Vector3 position = gameObject.transform.position;

      switch (_status)
      {
        case CarStatus.idle:
          break;

        case CarStatus.moveLeft:
          {
            position.x -= _moveSpeed * Time.deltaTime;

            // Snap to the target so a frame that overshoots never leaves the car past the lane;
            // e.g. from 0 with target -2.2, the last step clamps to -2.2 and the lane becomes -1.
            if (position.x <= _targetX)
            {
              position.x = _targetX;
              _status = CarStatus.idle;
              _lane -= 1;
            }

            gameObject.transform.position = position;
          }
          break;

        case CarStatus.moveRight:
          {
            position.x += _moveSpeed * Time.deltaTime;
            if (_targetX <= position.x)
            {
              position.x = _targetX;
              _status = CarStatus.idle;
              _lane += 1;
            }

            gameObject.transform.position = position;
          }
          break;

        case CarStatus.gameOver:
          break;
      }
    }

    public void Reset()
    {
      _status = CarStatus.idle;
      _lane = 0;
      gameObject.transform.position = new Vector3(0, Y_POS, Z_POS);
      _engineSound.Play();

      _explosionObject.SetActive(false);
      _flameObject.SetActive(false);
    }

    public void MoveLeft()
    {
      // Allowed only from lanes 0 and 1, so the car can never go left of lane -1; a press while
      // already sliding is ignored.
      if (0 <= _lane)
      {
        if (_status == CarStatus.idle)
        {
          _status = CarStatus.moveLeft;
          _targetX = PositionXwithLane(_lane - 1);
        }
      }
    }

    public void MoveRight()
    {
      if (_lane <= 0)
      {
        if (_status == CarStatus.idle)
        {
          _status = CarStatus.moveRight;
          _targetX = PositionXwithLane(_lane + 1);
        }
      }
    }

    public float PositionXwithLane(int lane)
    {
      return lane * LANE_X;
    }

    private void OnTriggerEnter(Collider other)
    {
      CheckHit(other);
    }

    private void OnTriggerStay(Collider other)
    {
      // Stay also runs the check because a contact that begins mid-slide is ignored and must be
      // caught once the car is idle again.
      CheckHit(other);
    }

    private void CheckHit(Collider other)
    {
      if (_status == CarStatus.idle)
      {
        if (other.gameObject.tag == "Bomb")
        {
          _explosionObject.SetActive(true);
          _flameObject.SetActive(true);
          _engineSound.Stop();
          other.gameObject.SetActive(false);
          // Starting by name needs the string to match the method name; the coroutine hides only
          // the explosion after two seconds, and the flame stays until Reset.
          StartCoroutine("StopExplosion");
          _gameController.GameOver();
        }

        if (other.gameObject.tag == "BlueBerry")
        {
          _gameController.GetBlueBerry(other.gameObject);
        }
      }
    }

    /// <summary>
    /// アニメーションを停止
    /// </summary>
    IEnumerator StopExplosion()
    {
      yield return new WaitForSeconds(2.0f);
      _explosionObject.SetActive(false);
    }
  }

  public enum CarStatus { idle, moveLeft, moveRight, gameOver }
}
