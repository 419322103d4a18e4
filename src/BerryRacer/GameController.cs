/*
 * Runs one race. The start button resets every part and switches to the game state. Each frame
 * after that raises the speed, adds to the distance, pushes the speed to the road and object
 * generator, and spawns an object every 20 units travelled. The car calls back with GameOver on a
 * bomb and GetBlueBerry on a berry. GameOver halts the road, objects and meter, and saves the
 * distance as the high score when it beats the stored one; both labels show whole metres.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BerryRacer {
  /// <summary>
  /// 全体を制御するやつ
  /// </summary>
  public class GameController : MonoBehaviour
  {
    public GameStatus _status;
    public RoadController _roadController;
    public ObjectGenerator _objectGenerator;
    public Meter _meter;
    public CarController _carController;

    public GameObject _titleLogoObject;
    public GameObject _gameOverObject;

    public Button _startButton;
    public Button _quitButton;
    public Button _trayAgainButton;
    public Button _moveLeftButton;
    public Button _moveRightButton;

    public TextMeshProUGUI _scoreLabel;
    public TextMeshProUGUI _highScoreLabel;
    
    /// <summary>
    /// Only the value before the first reset; ResetGame replaces it with _defaultSpeed.
    /// </summary>
    private float _speed = 20.0f;
    public float _defaultSpeed = 21.0f;
    public float _distance = 0;
    /// <summary>
    /// Distance at which the next object spawns.
    /// </summary>
    private float _next = 0.0f;
    private int _highscoreLabelValue;

    public AudioSource _bgm;
    public AudioSource _berryGetSound;

    // Start is called before the first frame update
    void Start()
    {
      _moveLeftButton.gameObject.SetActive(false);
      _moveRightButton.gameObject.SetActive(false);

      _meter.gameObject.SetActive(false);

      _startButton.gameObject.SetActive(true);
      _quitButton.gameObject.SetActive(true);
      _trayAgainButton.gameObject.SetActive(false);

      _highscoreLabelValue = Highscore();
      _highScoreLabel.text = _highscoreLabelValue.ToString() + "m";
    }

    // Update is called once per frame
    void Update()
    {
      if (_status == GameStatus.game)
      {
        // Speed climbs by 0.1 per second, e.g. from 21 to 27 after a minute.
        _speed += Time.deltaTime / 10f;
        _distance += Time.deltaTime * _speed;
        _roadController._speed = _speed;
        _objectGenerator._speed = _speed;
        // Whole thousands of distance, which make bombs more common in ObjectGenerator.Generate:
        // at distance 2500 this is 2.
        _objectGenerator._randomValue = (int)(_distance / 1000.0f);

        // At most one spawn per frame, and the threshold starts at 0, so the first object comes on
        // the first game frame.
        if (_next < _distance)
        {
          _objectGenerator.Generate();
          _next += 20.0f;
        }

        UpdateScoreLabel();
      }
    }

    /// <summary>
    /// ゲームをリセットして始める
    /// </summary>
    private void ResetGame()
    {
      _distance = 0;
      _status = GameStatus.game;
      _next = 0;
      _speed = _defaultSpeed;

      _titleLogoObject.SetActive(false);
      _gameOverObject.SetActive(false);
      _startButton.gameObject.SetActive(false);
      _quitButton.gameObject.SetActive(false);
      _trayAgainButton.gameObject.SetActive(false);
      _moveLeftButton.gameObject.SetActive(true);
      _moveRightButton.gameObject.SetActive(true);

      _roadController._isMoving = true;
      _objectGenerator._isMoving = true;
      // Must come after _isMoving is set true, because the generator only clears its objects while
      // moving.
      _objectGenerator.Reset();

      _carController.gameObject.SetActive(true);
      _carController.Reset();

      _meter.gameObject.SetActive(true);
      _meter.Reset();
      _meter._isActive = true;

      _bgm.Play();
    }


    public void GameOver()
    {
      _status = GameStatus.gameOver;
      _gameOverObject.SetActive(true);
      _roadController._isMoving = false;
      _objectGenerator._isMoving = false;
      _meter._isActive = false;

      _moveLeftButton.gameObject.SetActive(false);
      _moveRightButton.gameObject.SetActive(false);

      _trayAgainButton.gameObject.SetActive(true);
      _quitButton.gameObject.SetActive(true);

      int score = (int)_distance;
      // The saved value is read again here, so the label's live high score does not decide whether
      // to save.
      if (Highscore() < score)
      {
        SaveHighscore(score);
      }

      _bgm.Stop();
    }

    
    private void UpdateScoreLabel()
    {
      int scoreValue = (int)_distance;
      string scoreString = scoreValue.ToString() + "m";
      _scoreLabel.text = scoreString;

      // Once the score beats it, the high score label follows the score live, without saving.
      if (_highscoreLabelValue < scoreValue)
      {
        _highscoreLabelValue = scoreValue;
        _highScoreLabel.text = scoreString;
      }
    }

    public void GetBlueBerry(GameObject blueBerryObject)
    {
      _meter.AddHP(2.5f);
      _objectGenerator.RemoveObject(blueBerryObject);
      _berryGetSound.Play();
    }

    private int Highscore() {
      // Read from the obscured prefs store under BRScore, or 0 when nothing is saved.
      return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BRScore", 0);
    }

    private void SaveHighscore(int score) {
      CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("BRScore", score);
    }

    public void StartButtonTapped() {
      ResetGame();
    }

    public void QuitButtonTapped() {
      CollectionManager.Instance.StartCollectionScene();
    }
  }

  public enum GameStatus { idle, game, gameOver }
}
