/*
 * Runs one round of the AR cattle-catching game. Start gives each child ARCoreController the fence
 * prefab and GroundPlanePlaced as its callback. When a plane is placed, GroundPlanePlaced spawns
 * the UFO and ground marker around the found Fence, then calls ResetGame, which spawns a fresh
 * cattle at a random spot near the fence. The UI handlers forward input to the UFO, which calls
 * SetCattleMayBeInTheSky once it has risen; from then on Update watches the cattle's height.
 * CattleInvadedInsideFence ends the round, adds one to the score kept in ObscuredPrefs and shows
 * the replay button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ARKitAndARCoreCommon;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CattleCatcher
{
    public class GameController : MonoBehaviour
    {
        public GameObject _ufoPrefab;
        public GameObject _cattlePrefab;
        public GameObject _fencePrefab;
        public GameObject _groundMakerPrefab;
        public ControlPanel _controlPanel;
        public Button _replayButton;
        public TextMeshProUGUI _scoreLabel;
        public Canvas _canvas;
        public GameObject _descriptionPanelObject;

        /// <summary>
        /// Stays playing until the cattle enters the fence; the clear state keeps
        /// CattleInvadedInsideFence from scoring twice in one round.
        /// </summary>
        private GameStatus _status = GameStatus.playing;
        private UFO _ufo = null;
        private GameObject _cattleObject = null;
        private Fence _fence = null;
        /// <summary>
        /// World Y of the placed fence, used by the ground marker and by the cattle landing check
        /// in Update.
        /// </summary>
        private float _groundLevel = 0;
        /// <summary>
        /// Set by the UFO through SetCattleMayBeInTheSky and cleared once the cattle's body drops
        /// near ground level.
        /// </summary>
        private bool _cattleMayBeInTheSky;
        private bool _descriptionIsShown;

        void Awake()
        {
        }

        // Start is called before the first frame update
        void Start()
        {
            // Both stay hidden until a plane is placed, because the handlers they trigger use the
            // UFO that GroundPlanePlaced creates.
            _replayButton.gameObject.SetActive(false);
            _controlPanel.gameObject.SetActive(false);

            foreach (Transform child in gameObject.transform)
            {
                GameObject child_object = child.gameObject;
                ARCoreController argc = child_object.GetComponent<ARCoreController>();
                if (argc != null)
                {
                    // Each AR controller child gets the fence prefab as the object it places and
                    // GroundPlanePlaced as its detection callback.
                    argc.AndyAndroidPrefab = _fencePrefab;
                    argc.AppendObjectDetectedCallBack(new ARCoreController.MyCallback(GroundPlanePlaced));
                }
            }

            // 初回画面に出来る事の説明を表示
            // Defaults to 1, so the description panel shows on first launch until a plane is
            // placed.
            _descriptionIsShown = PlayerPrefs.GetInt("ShowFirstARAlert", 1) == 1;
            _descriptionPanelObject.SetActive(_descriptionIsShown);

            UpdateScoreLabel();
        }

        // GroundPlane Detect!
        public void GroundPlanePlaced()
        {
            if (_canvas != null)
            {
                // Zero clears every additional shader channel flag on the canvas.
                _canvas.additionalShaderChannels = 0;
            }
            // The fence is looked up in the scene, so a fence found earlier is kept if none is
            // found now.
            Fence fence = FindObjectOfType<Fence>();
            if (fence != null)
            {
                _fence = fence;
            }

            // Must be set before the ground marker and Update read it.
            _groundLevel = _fence.gameObject.transform.position.y;

            // ゲーム開始！
            GameObject ufoObject = Instantiate(_ufoPrefab);
            _ufo = ufoObject.GetComponent<UFO>();
            // Home becomes the UFO's default home plus the fence position, so the UFO starts above
            // the fence.
            _ufo.OffsetHomePosition(_fence.gameObject.transform.position);

            _ufo._controlPanel = _controlPanel;
            _ufo._gameController = this;
            _fence._gameController = this;


            // add ground marker
            GameObject groundMarkerObject = Instantiate(_groundMakerPrefab);
            GroundMarker groundMarker = groundMarkerObject.GetComponent<GroundMarker>();
            groundMarker._groundLevel = _groundLevel;
            groundMarker._ufoObject = ufoObject;

            // Clearing the preference makes later launches skip the description panel.
            if (_descriptionIsShown)
            {
                _descriptionPanelObject.SetActive(false);
                PlayerPrefs.SetInt("ShowFirstARAlert", 0);
            }

            // Must come after the UFO is created, because ResetGame calls _ufo.Reset().
            ResetGame();
        }

        void Update()
        {
            if (_cattleMayBeInTheSky == true)
            {
                CattleController cattleController = _cattleObject.GetComponent<CattleController>();
                
                // Threshold is 2 units above the fence; e.g. with the fence at y 0.5, the check
                // fires once the body is at or below 2.5.
                if (cattleController._body.transform.position.y <= _groundLevel + 2.0f)
                {
                    _cattleMayBeInTheSky = false;
                    // Started by name, so the string must match the coroutine's method name.
                    StartCoroutine("CattleFallDownOnTheGroundCoroutine");
                }
            }
        }

        public void ResetGame()
        {
            _status = GameStatus.playing;
            _controlPanel.gameObject.SetActive(true);
            _replayButton.gameObject.SetActive(false);
            // Needs GroundPlanePlaced to have run first, since it uses _ufo and, through
            // GetCattleRandomPos, _fence.
            _ufo.Reset();

            if (_cattleObject != null)
            {
                Destroy(_cattleObject);
            }

            _cattleObject = Instantiate(_cattlePrefab);
            _cattleObject.transform.position = GetCattleRandomPos();
            // Random facing about the up axis; the int overload of Random.Range returns 0 to 359.
            _cattleObject.transform.Rotate(new Vector3(0, 1, 0), Random.Range(0, 360));

            _cattleMayBeInTheSky = false;
        }

        /// <summary>
        /// Picks a point on a ring 2.5 to 4.0 units from the fence centre, at fence height; e.g.
        /// angle 90° and distance 3 give fence x + 3 with z unchanged.
        /// </summary>
        Vector3 GetCattleRandomPos()
        {
            Vector3 ret = _fence.gameObject.transform.position;

            float angle = Random.Range(0.0f, 360f) * Mathf.Deg2Rad;
            float distance = 2.5f + Random.Range(0f, 1.5f);
            ret.x += Mathf.Sin(angle) * distance;
            ret.z += Mathf.Cos(angle) * distance;

            return ret;
        }

        public void CattleInvadedInsideFence()
        {
            // Only the first entry in a round counts; ResetGame sets the status back to playing.
            if (_status == GameStatus.playing)
            {
                _status = GameStatus.clear;
                _replayButton.gameObject.SetActive(true);

                int score = Score();
                // Reads, increments and writes the stored total, so the count carries across
                // sessions.
                SaveScore(score + 1);
                UpdateScoreLabel();
            }
        }

        IEnumerator CattleFallDownOnTheGroundCoroutine()
        {
            yield return new WaitForSeconds(0.5f);
        }

        public void SetCattleMayBeInTheSky()
        {
            _cattleMayBeInTheSky = true;
        }


        int Score()
        {
            // Returns 0 when nothing is stored yet.
            return ObscuredPrefs.GetInt("CCScore", 0);
        }

        void SaveScore(int score)
        {
            ObscuredPrefs.SetInt("CCScore", score);
        }

        void UpdateScoreLabel()
        {
            // Picks a Japanese or English label from the device language; both show the stored
            // total.
            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                _scoreLabel.text = "捕まえた牛：" + Score().ToString();
            }
            else
            {
                _scoreLabel.text = "Caught Cattles: " + Score().ToString();
            }
        }

        /// <summary>
        /// The handlers below forward to the UFO, which ignores movement input outside its
        /// player-controlled steps.
        /// </summary>
        public void MoveButtonDown(float moveDirection)
        {
            _ufo.MoveButtonDown(moveDirection);
        }

        public void MoveButtonUp()
        {
            _ufo.MoveButtonUp();
        }

        public void OKButtonTapped()
        {
            _ufo.OKButtonTapped();
        }

        public void PlayAgainButtonTapped()
        {
            ResetGame();
        }

        public void QuitButtonTapped()
        {
            CollectionManager.Instance.StartCollectionScene();
        }
    }

    /// <summary>
    /// clear is set when the cattle enters the fence and lasts until ResetGame.
    /// </summary>
    public enum GameStatus { playing, clear }
}
