/*
 * Fades this object's CanvasGroup alpha in a straight line over a given duration, advancing one
 * step per frame in Update. fadeIn and fadeOut set the per-second step, the starting alpha and the
 * status, and turn interaction off. Update then moves alpha toward its limit until it is reached
 * and returns to idle. A finished fade-out deactivates the GameObject, and a finished fade-in
 * turns interaction back on.
 */
using UnityEngine;

public class CanvasFader : MonoBehaviour
{
    private CanvasGroup _canvasGroup;

    private CanvasFaderStatus _status;
    /// <summary>
    /// Alpha change per second, 1/duration: a 0.5 s fade gives 2, so the fade takes 0.5 s at any
    /// frame rate.
    /// </summary>
    private float _fadeStep;
    private float _alpha;

    // Start is called before the first frame update
    void Start()
    {
        _canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
    }

    // Update is called once per frame
    void Update()
    {
        if( _status == CanvasFaderStatus.fadeOut )
        {
            _alpha -= _fadeStep * Time.deltaTime;
            // Clamping to exactly 0 leaves no faint remainder before the object is deactivated,
            // after which Update no longer runs.
            if( _alpha <= 0.0f )
            {
                _status = CanvasFaderStatus.idle;
                _alpha = 0.0f;
                _canvasGroup.alpha = _alpha;
                this.gameObject.SetActive(false);
            }
            else
            {
                _canvasGroup.alpha = _alpha;
            }
        }

        if( _status == CanvasFaderStatus.fadeIn )
        {
            _alpha += _fadeStep * Time.deltaTime;
            // Interaction is allowed again only once alpha reaches 1.
            if( 1.0f <= _alpha )
            {
                _status = CanvasFaderStatus.idle;
                _alpha = 1.0f;
                _canvasGroup.interactable = true;
            }
            _canvasGroup.alpha = _alpha;
        }
    }

    public void fadeOut(float duration)
    {
        _fadeStep = 1.0f / duration;
        _alpha = 1.0f;
        _status = CanvasFaderStatus.fadeOut;
        // fadeOut can be called before Start has run, so the group is fetched here when Start has
        // not yet set it.
        if( _canvasGroup == null )
        {
            _canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        }
        _canvasGroup.interactable = false;
    }

    public void fadeIn(float duration)
    {
        _fadeStep = 1.0f / duration;
        _alpha = 0.0f;
        _status = CanvasFaderStatus.fadeIn;
        if( _canvasGroup == null )
        {
            _canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        }
        _canvasGroup.interactable = false;
    }
}

/// <summary>
/// While idle, Update leaves the alpha untouched.
/// </summary>
public enum CanvasFaderStatus { idle, fadeIn, fadeOut }
