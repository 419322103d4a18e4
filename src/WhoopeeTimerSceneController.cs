/*
 * Runs a countdown timer of up to 999 seconds, shown as three digit sprites, with idle, working
 * and finished states. In idle, the up and down buttons change each digit separately in
 * _digitIntegers and rebuild _timer from them. Start begins the countdown and swaps the idle
 * canvas for the working one. At zero it plays a sound, shows 000 and swaps the canvases back,
 * then after 1.5 s returns to idle with the chosen time restored.
 */
using UnityEngine;
using UnityEngine.UI;

public class WhoopeeTimerSceneController : MonoBehaviour
{
    WhoopeeTimerStatus _status = WhoopeeTimerStatus.idle;

    public SpriteRenderer[] _digitRenderers;
    public Sprite[] _digitSprites;

    public AudioSource _pooSound;

    public GameObject[] _buttonPosDamyObjects;
    public Button[] _buttons;
    public Canvas _canvasForIdle;
    public Canvas _canvasForWorking;

    // 決めた数値をそのまま残しておくと
    // ・タイマーを上げる場合は下がってから上がる
    // ・終了後初期値に戻ったときに初期値にそのまま戻る
    // となるので、下3桁の値を独立して保持しておくようにする
    float _timer = 60;     // default 60sec.
    /// <summary>
    /// Hundreds, tens and ones, so the default 0,6,0 is 60 seconds.
    /// </summary>
    int[] _digitIntegers = new int[] { 0, 6, 0 };


    // Start is called before the first frame update
    void Start()
    {
        // Places the six UI buttons at the screen positions of the matching dummy objects; both
        // arrays need at least six entries.
        for(int i = 0; i < 6; i++)
        {
            Vector2 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, _buttonPosDamyObjects[i].transform.position);
            _buttons[i].transform.position = pos;
        }
        

        UpdateDigits();
    }

    // Update is called once per frame
    void Update()
    {
        if (_status == WhoopeeTimerStatus.working)
        {
            _timer -= Time.deltaTime;
            if (_timer <= 0)
            {
                _timer = 0;

                _status = WhoopeeTimerStatus.finished;

                // Must run before _timer is reused below; otherwise 1.5 would round up and display
                // as 002.
                UpdateDigits();

                _pooSound.Play();

                CanvasFader canvasForIdle = _canvasForIdle.gameObject.GetComponent<CanvasFader>();
                if (canvasForIdle != null)
                {
                    _canvasForIdle.gameObject.SetActive(true);
                    canvasForIdle.fadeIn(1.0f);
                }
                CanvasFader canvasForWorking = _canvasForWorking.gameObject.GetComponent<CanvasFader>();
                if (canvasForWorking != null)
                {
                    _canvasForWorking.gameObject.SetActive(false);
                    canvasForWorking.fadeOut(1.0f);
                }
                
                // _timer now counts the 1.5 s pause of the finished state.
                _timer = 1.5f;

            }
            else
            {
                UpdateDigits();
            }
        }

        if(_status == WhoopeeTimerStatus.finished)
        {
            _timer -= Time.deltaTime;
            if(_timer <= 0)
            {
                _status = WhoopeeTimerStatus.idle;

                // Restores the chosen time from the digits, not from the countdown value.
                _timer = 100 * _digitIntegers[0] + 10 * _digitIntegers[1] + _digitIntegers[2];

                UpdateDigits();
            }
        }
    }

    void UpdateDigits()
    {
        // Rounds up so a partial second still shows; e.g. 59.3 displays as 060, and only exactly 0
        // shows 000.
        int timer = (int)_timer;

        if(0 < (_timer % 1.0f))
        {
            timer++;
        }

        int[] digits = new int[3];

        // Splits the value into hundreds, tens and ones; each stays 0 to 9 only while the timer is
        // 999 or less.
        digits[0] = timer / 100;
        timer -= digits[0] * 100;

        digits[1] = timer / 10;
        timer -= digits[1] * 10;

        digits[2] = timer;

        for(int i = 0; i < 3; i++)
        {
            _digitRenderers[i].sprite = _digitSprites[digits[i]];
        }
    }

    public void UpButtonTapped(int targetIndex)
    {
        if (_status == WhoopeeTimerStatus.idle)
        {
            // Each digit wraps on its own without carrying; e.g. 0,6,9 with up on index 2 becomes
            // 0,6,0, i.e. 60.
            _digitIntegers[targetIndex]++;
            if(10 <= _digitIntegers[targetIndex])
            {
                _digitIntegers[targetIndex] = 0;
            }

            _timer = 100 * _digitIntegers[0] + 10 * _digitIntegers[1] + _digitIntegers[2];

            UpdateDigits();
        }
    }

    public void DownButtonTapped(int targetIndex)
    {
        if (_status == WhoopeeTimerStatus.idle)
        {
            _digitIntegers[targetIndex]--;

            if(_digitIntegers[targetIndex] < 0)
            {
                _digitIntegers[targetIndex] = 9;
            }

            _timer = 100 * _digitIntegers[0] + 10 * _digitIntegers[1] + _digitIntegers[2];

            UpdateDigits();
        }
    }

    public void StartButtonTapped()
    {
        if (_status == WhoopeeTimerStatus.idle)
        {
            _status = WhoopeeTimerStatus.working;

            CanvasFader canvasForIdle = _canvasForIdle.gameObject.GetComponent<CanvasFader>();
            if (canvasForIdle != null)
            {
                canvasForIdle.fadeOut(0.2f);
            }
            CanvasFader canvasForWorking = _canvasForWorking.gameObject.GetComponent<CanvasFader>();
            if (canvasForWorking != null)
            {
                _canvasForWorking.gameObject.SetActive(true);
                canvasForWorking.fadeIn(0.2f);
            }
        }
    }

    public void SopButtonTapped()
    {
        if (_status == WhoopeeTimerStatus.working)
        {
            _status = WhoopeeTimerStatus.idle;

            CanvasFader canvasForIdle = _canvasForIdle.gameObject.GetComponent<CanvasFader>();
            if (canvasForIdle != null)
            {
                _canvasForIdle.gameObject.SetActive(true);
                canvasForIdle.fadeIn(0.2f);
            }
            CanvasFader canvasForWorking = _canvasForWorking.gameObject.GetComponent<CanvasFader>();
            if (canvasForWorking != null)
            {
                canvasForWorking.fadeOut(0.2f);
            }

            // Stopping discards the remaining countdown and shows the chosen time again.
            _timer = 100 * _digitIntegers[0] + 10 * _digitIntegers[1] + _digitIntegers[2];

            UpdateDigits();
        }
    }

    public void QuitButtonTapped()
    {
        // Leaving is only allowed while idle.
        if(_status == WhoopeeTimerStatus.idle)
        {
            CollectionManager.Instance.StartCollectionScene();
        }
    }
}

public enum WhoopeeTimerStatus { idle, working, finished }
