/*
 * Tracks an HP value that drains while active and shows it on screen. The pointer moves with HP,
 * and the camera blurs more as HP falls. AddHP refills HP up to 100, and GameController turns the
 * drain on and off through _isActive.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace BerryRacer {
  /// <summary>
  /// HPゲージを制御する
  /// </summary>
  public class Meter : MonoBehaviour
  {
    public float _hp = 100.0f;
    public float _degSpeed = 10.0f;
    public RectTransform _pointerTransform;
    public bool _isActive = false;
    public Blur _cameraBlur;
    private int _blurValue;
    private const float HP_PER_BLUR_LEVEL = 10.0f;

    // Start is called before the first frame update
    void Start()
    {
      Reset();
    }

    // Update is called once per frame
    void Update()
    {
      if (_isActive)
      {
        _hp -= Time.deltaTime * _degSpeed;

        if (_hp < 0.0f) {
          _hp = 0.0f;
        }
      }

      UpdateUI();
    }

    public void Reset()
    {
      _hp = 100.0f;
      UpdateUI();
    }
    
    private void UpdateUI() {
      int newBlurValue;
      // One blur step per 10 HP lost, clamped to 0..9: 100 or 95 HP gives 0 (no blur), 45 gives 5
      // and 0 gives 9.
      newBlurValue = 9 - (int)(_hp / HP_PER_BLUR_LEVEL);

      if (newBlurValue < 0)
      {
        newBlurValue = 0;
      }

      if (9 < newBlurValue)
      {
        newBlurValue = 9;
      }

      // The blur component is changed only when the level differs from the last one applied.
      if (_blurValue != newBlurValue)
      {
        if (newBlurValue == 0)
        {
          _cameraBlur.enabled = false;
        }
        else
        {
          _cameraBlur.enabled = true;
          _cameraBlur.iterations = newBlurValue;
        }
      }

      _blurValue = newBlurValue;

      Vector3 pos = _pointerTransform.localPosition;
      // Maps HP 0..100 to y -125..125, so 50 HP puts the pointer at 0.
      pos.y = 250.0f * (_hp / 100.0f) - 125f;
      _pointerTransform.localPosition = pos;
    }

    public void AddHP(float addPoint)
    {
      _hp += addPoint;
      if (100f < _hp) {
        _hp = 100.0f;
      }

      UpdateUI();
    }
  }
}
