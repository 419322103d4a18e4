using UnityEngine;

namespace CattleCatcher {
  /// <summary>
  /// 頭上に出る矢印のアルファを変更するだけ
  /// </summary>
  public class ArrowSprite : MonoBehaviour
  {
    private SpriteRenderer _renderer;
    public Color _color;
    
    private float _alpha;
    private const float _deltaAlpha = 2.0f;

    void Awake()
    {
      _renderer = GetComponent<SpriteRenderer>();
    }

    // Start is called before the first frame update
    void Start()
    {
      SetAlpha(0);
    }

    // Update is called once per frame
    void Update()
    {
      // Fades at 2 per second after SetAlpha, so full opacity clears in 0.5 s.
      if (0 <= _alpha)
      {
        _alpha -= _deltaAlpha * Time.deltaTime;

        if (_alpha <= 0.0f)
        {
          _alpha = 0.0f;
        }

        SetAlpha(_alpha);
      }
    }

    public void SetAlpha(float newAlpha)
    {
      _alpha = newAlpha;
      _color.a = _alpha;
      _renderer.color = _color;
    }
  }
}
