/*
 * Animates a pocket bell handle. Pushed and Released switch between two states, each playing its
 * sound only on an actual change. Update turns the handle about its local Y axis at 500° per
 * second, toward -50° while pushed and back to 0° when idle.
 */
using UnityEngine;

public class PocketBellSceneController : MonoBehaviour
{
    PocketBellStatus _status = PocketBellStatus.idle;

    public GameObject _handleObject;

    public AudioSource _pushAuio;
    public AudioSource _releasehAuio;

    /// <summary>
    /// Handle angle range in degrees; 0 is rest and -50 is fully pushed.
    /// </summary>
    const float MAX_ROTATION = 0;
    const float MIN_ROTATION = -50;

    const float ROTATE_SPEED = 500;

    float _currentRotation;

    //------------------------------------------------------------
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        switch(_status)
        {
            case PocketBellStatus.idle:
                if(_currentRotation < 0)
                {
                    // At 500° per second, a full 50° swing takes 0.1 s; the clamp stops it at
                    // exactly 0.
                    _currentRotation += Time.deltaTime * ROTATE_SPEED;
                    if(MAX_ROTATION <= _currentRotation)
                    {
                        _currentRotation = MAX_ROTATION;
                    }

                    _handleObject.transform.localRotation = Quaternion.Euler(new Vector3(0, _currentRotation, 0));
                }
                break;
            case PocketBellStatus.pushed:
                if(MIN_ROTATION < _currentRotation)
                {
                    _currentRotation -= Time.deltaTime * ROTATE_SPEED;
                    if(_currentRotation < MIN_ROTATION)
                    {
                        _currentRotation = MIN_ROTATION;
                    }

                    _handleObject.transform.localRotation = Quaternion.Euler(new Vector3(0, _currentRotation, 0));
                }
                break;
        }
    }

    public void Pushed()
    {
        // The guard keeps repeated push events from replaying the sound.
        if(_status != PocketBellStatus.pushed)
        {
            _pushAuio.Play();
            _status = PocketBellStatus.pushed;
        }
    }

    public void Released()
    {
        if(_status != PocketBellStatus.idle)
        {
            _releasehAuio.Play();
            _status = PocketBellStatus.idle;
        }
    }

    public void QuitButtonTapped()
    {
        CollectionManager.Instance.StartCollectionScene();
    }
}

public enum PocketBellStatus { idle, pushed }
