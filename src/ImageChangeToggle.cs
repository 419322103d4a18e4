/*
 * Shows _onImage or _offImage on this object's Image according to _isOn, flipping on tap or
 * following SetIsOn, which FigureSceneController uses to match sound playback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageChangeToggle : MonoBehaviour {

    public Sprite _onImage;
    public Sprite _offImage;

    public bool _isOn = false;


    void Start()
    {
        UpdateImage();
    }


    public void SelfTapped()
    {
        _isOn = !_isOn;
        UpdateImage();
    }

    void UpdateImage()
    {
        Image image = this.gameObject.GetComponent<Image>();
        // Without an Image component only the flag changes.
        if (image != null)
        {
            if (_isOn)
                image.sprite = _onImage;
            else
                image.sprite = _offImage;
        }
    }

    public void SetIsOn(bool newValue)
    {
        _isOn = newValue;
        UpdateImage();
    }
}
