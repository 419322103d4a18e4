/*
 * Shows a T-Rex figure built from collectable parts, revealing each part the player owns and a
 * dummy placeholder for each part not yet owned, and turns both models together. Start sets
 * visibility per part index from PrizeManager counts and enables the AR button only when every
 * part has a count above zero. Update spins the models until a horizontal drag of more than 5
 * units takes over, and reads drags only while the animation controller is IDLE. Tapping a part
 * spawns its figure prefab for FigureAnimationController to animate, unless a drag has rotated the
 * model. The buttons fade out the figure sound and load another scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TRexSceneController : MonoBehaviour
{
    public GameObject _TRex;
    public GameObject[]  _parts;
    public GameObject _dummyTRex;
    public GameObject[] _dummyParts;
    public FigureAnimationController _figureAnimationController;
    public Button _ARButton;
    
    private Vector2 _startPosition;
    private Quaternion _startQuaternion;
    private bool _trexRotated;
    private bool _autoRotate = true;
    
    void Start(){

        _dummyTRex.SetActive(true);
        int length = _parts.Length;
        var prizeManager = PrizeManager.Instance;
        // _dummyParts is indexed by the same i, so it must have at least as many entries as
        // _parts.
        for(int i = 0; i < length; i++){
            if(0 < prizeManager.NumberOfPrize(PrizeSection.TRex, i)){
                _dummyParts[i].SetActive(false);
            }
            else{
                _parts[i].SetActive(false);
            }
        }
        _figureAnimationController._isDestroyFigureWhenFinished = true;
        _ARButton.interactable = IsCompleted();
    }

    void Update(){
        if(_autoRotate){
            _TRex.transform.Rotate(0,-0.5f,0, Space.Self);
            _dummyTRex.transform.Rotate(0,-0.5f,0, Space.Self);
        }
        if(_figureAnimationController._status == FigureAnimationStatus.IDLE){
            var phase = GodTouch.GetPhase();
            var position = GodTouch.GetPosition();
            if(phase == GodPhase.Began){
                _startPosition = position;
                _trexRotated = false;
            }
            else if(phase == GodPhase.Moved){
                var diff = position.x - _startPosition.x;
                // The threshold keeps a tap from counting as a drag; once passed, _trexRotated
                // stays true until the next Began, which also blocks TRexPartTapped.
                if(!_trexRotated && 5f < Mathf.Abs(diff)){
                    _startQuaternion = _TRex.transform.rotation;
                    _trexRotated = true;
                    _autoRotate = false;
                }
            
                if(_trexRotated){
                    // Rotation is rebuilt from the drag-start orientation each frame, so a drag
                    // across the full screen width turns the models 90 degrees; a drag of half the
                    // width gives -45 degrees about world Y.
                    float angle = diff / Screen.width;
                    _TRex.transform.rotation = _startQuaternion;
                    _TRex.transform.Rotate(new Vector3(0, -90f * angle, 0f), Space.World);
                    // The dummy reuses _TRex's start rotation, so both models stay aligned.
                    _dummyTRex.transform.rotation = _startQuaternion;
                    _dummyTRex.transform.Rotate(new Vector3(0, -90f * angle, 0f), Space.World);
                }
            }
        }
    }

    bool IsCompleted(){
        int length = _parts.Length;
        var prizeManager = PrizeManager.Instance;
        for(int i = 0; i < length; i++){
            if(prizeManager.NumberOfPrize(PrizeSection.TRex, i) == 0){
                return false;
            }
        }
        return true;
    }

    public void BackButtonTapped(){
        var soundManager = SoundManager.Instance;
        if(SoundManager.Instance != null) soundManager.FadeoutSoundFigure();
        var fadeManager = FadeManager.Instance;
        if(fadeManager != null) fadeManager.LoadScene("Main", 0.5f);
        else SceneManager.LoadScene("Main");
    }

    public void ARButtonTapped(){
        var soundManager = SoundManager.Instance;
        if(SoundManager.Instance != null) soundManager.FadeoutSoundFigure();
        var fadeManager = FadeManager.Instance;
        if(fadeManager != null) fadeManager.LoadScene("T-RexARScene", 0.5f);
        else SceneManager.LoadScene("T-RexARScene");
    }

    public void TRexPartTapped(int partsIndex){

        if(!_trexRotated){
            var prizeManager = PrizeManager.Instance;
            var figure = prizeManager.FigurePrefab(PrizeSection.TRex, partsIndex);
            figure.transform.position = _parts[partsIndex].transform.position;
            // Zero scale hides the figure until StartAnimation sizes it.
            figure.transform.localScale = new Vector3(0, 0, 0);

            _figureAnimationController.StartAnimation(PrizeSection.TRex, partsIndex, figure);
            
            _autoRotate = false;
        }
    }
}
