/*
 * Runs the close-up view of one prize figure: a timed zoom with cross-fading canvases, rotation by
 * touch drag, and the exit to the AR scene. _status goes from IDLE to ZOOM_IN in StartAnimation,
 * to FIGURE when Update finishes the fade, to ZOOM_OUT in CloseButtonTapped, and back to IDLE when
 * that fade ends. Each public entry point acts only in the state it expects. iTween moves, scales
 * and rotates the figure while Update drives the canvas alpha over the same duration.
 */
using UnityEngine;
using TMPro;


public class FigureAnimationController : MonoBehaviour {

    /// <summary>
    /// The alpha fade and every iTween call use this value, so changing it keeps motion and fade in
    /// step.
    /// </summary>
    const float ZOOM_ANIMATION_DURATION = 0.3f;

    public FigureAnimationStatus _status;

    float _initialScale = 1.0f;
    Vector3 _initialPosition;
    /// <summary>
    /// Close-up position and uniform scale that the figure tweens to on zoom-in.
    /// </summary>
    public Vector3 _targetPosition = new Vector3(0.0f, 4.5f, -5.0f);
    public float _targetScale = 2.0f;

    GameObject _figureInstance;
    
    int _targetPrizeID = 0;

    public TextMeshProUGUI _nameLabel;
    public TextMeshProUGUI _descriptionLabel;
    public TextMeshProUGUI _stockLabel;

    public GameObject _canvasForUI;
    public GameObject _canvasForBG;
    public GameObject _canvasForFigure;
    CanvasGroup _uiCanvasGroup;
    CanvasGroup _figureBGCanvasGroup;
    CanvasGroup _figureCanvasGroup;

    /// <summary>
    /// When false, the figure stays in the scene after it has zoomed back to its grid slot.
    /// </summary>
    public bool _isDestroyFigureWhenFinished;   //Zoomout時に、Figureを破棄する

    float _fadeAlpha = 1.0f;    //o:透明 1.0:不透明

    float _duration = 0.0f;

    /// <summary>
    /// Alpha change per second, set to 1 / ZOOM_ANIMATION_DURATION in StartAnimation and reused
    /// unchanged for ZOOM_OUT.
    /// </summary>
    float _deltaAlpha;

    /// <summary>
    /// Touch position and figure rotation captured at touch-down; the drag rotation is reapplied
    /// from these each frame, so it never accumulates.
    /// </summary>
    Vector2 sPos;   //start position
    Quaternion sRot;
    float tx, ty;   //delta

    bool _autoFigureRotate = false;
    bool _isFigureRotating = false;

	// Use this for initialization
	void Start () {
        _uiCanvasGroup = _canvasForUI.GetComponent<CanvasGroup>();
        _figureBGCanvasGroup = _canvasForBG.GetComponent<CanvasGroup>();
        _figureCanvasGroup = _canvasForFigure.GetComponent<CanvasGroup>();

        _canvasForUI.SetActive(true);
        _canvasForBG.SetActive(false);
        _canvasForFigure.SetActive(false);

        //（デフォルトで0になってるのでやらなくてもいいが、念の為）
        _figureBGCanvasGroup.alpha = 0.0f;
        _figureCanvasGroup.alpha = 0.0f;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (_status == FigureAnimationStatus.ZOOM_IN)
        {
            _duration += Time.deltaTime;
            // Example at 60 fps: each frame adds about 3.33 × 0.0167 ≈ 0.056, so alpha nears 1
            // after about 18 frames; once the elapsed time passes 0.3 s it is clamped to exactly 1
            // and the view enters FIGURE.
            if(_duration <= ZOOM_ANIMATION_DURATION)
            {
                _fadeAlpha += _deltaAlpha * Time.deltaTime;
            }
            else
            {
                _fadeAlpha = 1.0f;
                _status = FigureAnimationStatus.FIGURE;
            }

            // The list UI fades out exactly as the figure canvases fade in, so their alphas always
            // sum to 1.
            _uiCanvasGroup.alpha = 1.0f - _fadeAlpha;
            _figureCanvasGroup.alpha = _fadeAlpha;
            _figureBGCanvasGroup.alpha = _fadeAlpha;
        }

        if (_status == FigureAnimationStatus.ZOOM_OUT)
        {
            _duration += Time.deltaTime;
            if (_duration <= ZOOM_ANIMATION_DURATION)
            {
                // ZOOM_OUT starts from the 1.0 that ZOOM_IN ended with and subtracts at the same
                // rate, so it also takes about 0.3 s.
                _fadeAlpha -= _deltaAlpha * Time.deltaTime;
            }
            else
            {
                _fadeAlpha = 0.0f;
                _status = FigureAnimationStatus.IDLE;
                _canvasForBG.SetActive(false);
                _canvasForFigure.SetActive(false);

                if(_isDestroyFigureWhenFinished)
                {
                    Destroy(_figureInstance);
                    _figureInstance = null;
                }

            }

            _uiCanvasGroup.alpha = 1.0f - _fadeAlpha;
            _figureCanvasGroup.alpha = _fadeAlpha;
            _figureBGCanvasGroup.alpha = _fadeAlpha;
        }

        // Idle spin of 0.5 degrees per frame about world Y, so its speed depends on the frame
        // rate; it stops on touch-down or close.
        if(_autoFigureRotate == true)
            _figureInstance.transform.Rotate(0, -0.5f, 0, Space.World);

        if(_status == FigureAnimationStatus.FIGURE)
        {
            //------ rotate accodring to slider ------

            GodPhase phase = GodTouch.GetPhase();
            Vector3 pos = GodTouch.GetPosition();
            
            if (phase == GodPhase.Ended || phase == GodPhase.Canceled || phase == GodPhase.Unknown)
            {
            }
            else if(phase == GodPhase.Moved && _isFigureRotating == true)
            {
                float screenWidth = Screen.width;
                float screenHeight = Screen.height;
                // Drag distance as a fraction of the screen: dragging 540 px right on a 1080 px
                // wide screen gives tx = 0.5, a −45° turn about world Y; a full-height drag turns
                // the figure 90° about world X.
                tx = (pos.x - sPos.x) / screenWidth;
                ty = (pos.y - sPos.y)/ screenHeight;

                _figureInstance.transform.rotation = sRot;  //sPos時に取得した      
                _figureInstance.transform.Rotate(new Vector3(90.0f * ty, -90.0f * tx, 0.0f), Space.World);
            }
        }
    }


    public void StartAnimation(PrizeSection section, int figureIndex, GameObject targetFigure)
    {
        if (_status == FigureAnimationStatus.IDLE)
        {
            PrizeManager pManager = PrizeManager.Instance;

            _figureInstance = targetFigure;

            //--- figure position ---
            _initialPosition = _figureInstance.transform.localPosition;
            // Only the x component is kept, so zooming back restores a uniform scale.
            _initialScale = _figureInstance.transform.localScale.x;
            
            // Stored now so ARButtonTapped can pass the ID on once the close-up is open.
            _targetPrizeID = pManager.PrizeID(section, figureIndex);
            string nameText = pManager.NameOfPrize(section, figureIndex);
            string descriptionText = pManager.DescriptionOfPrize(section, figureIndex);
            int number = pManager.NumberOfPrize(section, figureIndex);

            //--- labels ---
            _nameLabel.text = "【" + nameText +"】";
            _descriptionLabel.text = descriptionText;            
            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                _stockLabel.text = "ストック"+ " × " + number.ToString();
            }
            else
            {
                _stockLabel.text = "Stock " + " × " + number.ToString();
            }
            
            //--- start animation ---
            _status = FigureAnimationStatus.ZOOM_IN;
            _fadeAlpha = 0.0f;
            _duration = 0.0f;
            _deltaAlpha = 1.0f / ZOOM_ANIMATION_DURATION;
            
            //--- Figure Background Canvas ---
            _canvasForBG.SetActive(true);
            _figureBGCanvasGroup.alpha = 0.0f;

            //--- Figure Canvas ---
            _canvasForFigure.SetActive(true);
            _figureCanvasGroup.alpha = 0.0f;

            // The auto spin runs through the zoom-in and in FIGURE until the user touches the
            // figure area.
            _autoFigureRotate = true;



            // ----- MOVE -----
            iTween.MoveTo(
                _figureInstance, 
                iTween.Hash(
                    "time", ZOOM_ANIMATION_DURATION,
                    "x", _targetPosition.x,
                    "y", _targetPosition.y,
                    "z", _targetPosition.z
                )
            );

            // ----- SCALE -----
            iTween.ScaleTo(
                _figureInstance,
                iTween.Hash(
                    "time", ZOOM_ANIMATION_DURATION,
                    "x", _targetScale,
                    "y", _targetScale,
                    "z", _targetScale
                )
            );            
        }
    }

    public void CloseButtonTapped()
    {
        // Ignored during either zoom, so the tweens are never restarted midway.
        if (_status == FigureAnimationStatus.FIGURE)
        {
            _autoFigureRotate = false;
            _status = FigureAnimationStatus.ZOOM_OUT;
            // _fadeAlpha is not reset here; the fade continues from the full value that ZOOM_IN
            // ended with.
            _duration = 0.0f;

            //--- move to initial position ---
            iTween.MoveTo(
                _figureInstance,
                iTween.Hash(
                    "time", ZOOM_ANIMATION_DURATION,
                    "x", _initialPosition.x,
                    "y", _initialPosition.y,
                    "z", _initialPosition.z
                )
            );

            //--- scale to initial scale ---
            iTween.ScaleTo(
                _figureInstance,
                iTween.Hash(
                    "time", ZOOM_ANIMATION_DURATION,
                    "x", _initialScale,
                    "y", _initialScale,
                    "z", _initialScale
                )
            );

            //--- reset rotation ---
            iTween.RotateTo(
                _figureInstance,
                iTween.Hash(
                    "time", ZOOM_ANIMATION_DURATION,
                    "x", 0,
                    "y", 0,
                    "z", 0
                )
            );
        }
    }

    public void ARButtonTapped()
    {
        if (_status == FigureAnimationStatus.FIGURE)
        {
            // ARSceneController reads this value in its Start and uses it as an index into its
            // prefab array.
            PrizeManager.Instance._targetPrizeID = _targetPrizeID;
            FadeManager.Instance.LoadScene("ARScene", 0.5f);
        }
    }


    public void  FigureAreaTouchDown()
    {
        GodPhase phase = GodTouch.GetPhase();
        Vector3 pos = GodTouch.GetPosition();

        // Only the Began phase starts a drag; other phases reaching this handler change nothing.
        if (phase == GodPhase.Began)
        {
            sPos = pos;
            sRot = _figureInstance.transform.rotation;

            _autoFigureRotate = false;
            _isFigureRotating = true;		
		}
            
    }

    public void FigureAreaTouchUp()
    {
        // Ends the drag; the figure keeps its rotation, and the auto spin stays off until the next
        // StartAnimation.
        _isFigureRotating = false;
    }
}

public enum FigureAnimationStatus { IDLE, ZOOM_IN, FIGURE, ZOOM_OUT }
