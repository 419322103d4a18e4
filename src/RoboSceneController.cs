/*
 * Shows the robot figure. Each part slot shows the real part if that part has been won at least
 * once, and its dummy otherwise, and both models spin together until the player swipes. While no
 * figure animation runs, swipes turn both models about the world Y axis. Tapping a part plays its
 * figure animation unless the current touch has turned the model. Buttons go to the main scene or,
 * once every part is won, to the AR scene, fading sound and screen when those managers exist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ジオラマ展示用のシーンを動かす
/// </summary>
public class RoboSceneController : MonoBehaviour
{
  public GameObject _robo;
  public GameObject[] _parts;
  public GameObject _dummyRobo;
  public GameObject[] _dummyParts;
  public FigureAnimationController _figureAnimationController;

  public Button _ARButton;
  
  private Vector2 _startPosition;
  private Quaternion _startQuaternion;
  private bool _roboRotated;
  private bool _autoRotate = true;
  
  // Start is called before the first frame update
  void Start()
  {
    _dummyRobo.SetActive(true);
    
    int length = _parts.Length;
    PrizeManager pm = PrizeManager.Instance;
    
    // _dummyParts needs at least as many entries as _parts; each slot hides exactly one of its
    // pair.
    for (int i = 0; i < length; i++)
    {
      if (0 < pm.NumberOfPrize(PrizeSection.Robo, i))
      {
        // 取ったことがあるもの
        _dummyParts[i].SetActive(false);
      }
      else
      {
        _parts[i].SetActive(false);
      }
    }

    _figureAnimationController._isDestroyFigureWhenFinished = true;

    _ARButton.interactable = IsCompleted();
  }

  // Update is called once per frame
  void Update()
  {
    if (_autoRotate)
    {
      // A fixed 0.5 degrees per frame, so the spin speed follows the frame rate.
      _robo.transform.Rotate(0, -0.5f, 0, Space.Self);
      _dummyRobo.transform.Rotate(0, -0.5f, 0, Space.Self);
    }

    if (_figureAnimationController._status == FigureAnimationStatus.IDLE)
    {
      // スワイプでの回転
      GodPhase phase = GodTouch.GetPhase();
      Vector3 position = GodTouch.GetPosition();

      if (phase == GodPhase.Began)
      {
        _startPosition = position;
        _roboRotated = false;
      }
      else if (phase == GodPhase.Moved)
      {
        float dx = position.x - _startPosition.x;

        if (!_roboRotated)
        {
          // A drag counts as a rotation only past 5 pixels, so small jitter during a tap still
          // lets the tap open a part.
          if (5 < Mathf.Abs(dx))
          {
            // Both models are later set from this one rotation, which keeps them aligned; auto
            // rotation stays off for the rest of the scene.
            _startQuaternion = _robo.transform.rotation;
            _roboRotated = true;
            _autoRotate = false;
          }
        }

        if (_roboRotated)
        {
          float rateX = dx / Screen.width;

          _robo.transform.rotation = _startQuaternion;
          // A full screen-width drag turns 90 degrees: on a 1080-wide screen, a 540-pixel drag to
          // the right turns -45 degrees.
          _robo.transform.Rotate(new Vector3(0, - 90f * rateX, 0), Space.World);

          _dummyRobo.transform.rotation = _startQuaternion;
          _dummyRobo.transform.Rotate(new Vector3(0, - 90f * rateX, 0), Space.World);
        }
        
      }
    }
  }

  /// <summary>
  /// 全部のパーツを回収したかチェック
  /// </summary>
  private bool IsCompleted()
  {
    int length = _parts.Length;
    PrizeManager pm = PrizeManager.Instance;

    for (int i = 0; i < length; i++)
    {
      if (pm.NumberOfPrize(PrizeSection.Robo, i) == 0)
      {
        return false;
      }
    }

    return true;
  }

  
  /// <summary>
  /// 閉じるボタンが押された
  /// </summary>
  public void BackButtonTapped()
  {
    SoundManager sm = SoundManager.Instance;
    if (SoundManager.Instance != null)
    {
      sm.FadeoutSoundFigure();
    }

    FadeManager fm = FadeManager.Instance;
    if (fm != null)
    {
      fm.LoadScene("Main", 0.5f);
    }
    else
    {
      SceneManager.LoadScene("Main");
    }
  }

  /// <summary>
  /// ARボタンが押された
  /// </summary>
  public void ARButtonTapped()
  {
    SoundManager sm = SoundManager.Instance;
    if (SoundManager.Instance != null)
    {
      sm.FadeoutSoundFigure();
    }

    FadeManager fm = FadeManager.Instance;
    if (fm != null)
    {
      fm.LoadScene("RoboARScene", 0.5f);
    }
    else
    {
      SceneManager.LoadScene("RoboARScene");
    }
  }

  /// <summary>
  /// パーツが押された
  /// </summary>
  public void RoboPartTapped(int partsIndex)
    {
    // _roboRotated stays true from a swipe until the next touch begins, so releasing a swipe does
    // not open a part.
    if (!_roboRotated)
    {
      // 回転していないときだけ実行
      PrizeManager pm = PrizeManager.Instance;
      GameObject figureObject = pm.FigurePrefab(PrizeSection.Robo, partsIndex);

      figureObject.transform.position = _parts[partsIndex].transform.position;
      // Starts at zero scale at the part's position, and the animation grows it from there.
      figureObject.transform.localScale = new Vector3(0, 0, 0);

      _figureAnimationController.StartAnimation(PrizeSection.Robo, partsIndex, figureObject);

      _autoRotate = false;
    }
  }
}
