/*
 * Sets up the left, right and OK buttons for each control phase, turning their Button components
 * off or on and picking their sprites from _buttonImages.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CattleCatcher {
  /// <summary>
  /// ボタンの動作を管理するやつ
  /// </summary>
  public class ControlPanel : MonoBehaviour
  {
    public Button _leftButton;
    public Button _rightButton;
    public Button _okButton;
    public Sprite[] _buttonImages;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ChangeStatus(ControlPanelStatus status)
    {
      switch(status)
      {
        case ControlPanelStatus.disable:
          // Only the Button components are disabled, so the buttons stay visible but stop
          // responding.
          _leftButton.enabled = false;
          _rightButton.enabled = false;
          _okButton.enabled = false;
          break;

        case ControlPanelStatus.moveX:
          _leftButton.enabled = true;
          _rightButton.enabled = true;
          _okButton.enabled = true;
          // Sprites by index: 0 and 1 for the X phase, 2 and 3 for Z, 4 and 5 for rotation, and 6
          // and 7 for the OK button, so the array needs at least eight entries.
          _leftButton.image.sprite = _buttonImages[0];
          _rightButton.image.sprite = _buttonImages[1];
          _okButton.image.sprite = _buttonImages[6];
          break;

        // The OK sprite is not set here, so it keeps whichever sprite the previous phase left on
        // it.
        case ControlPanelStatus.moveZ:
          _leftButton.enabled = true;
          _rightButton.enabled = true;
          _okButton.enabled = true;
          _leftButton.image.sprite = _buttonImages[2];
          _rightButton.image.sprite = _buttonImages[3];
          break;

        case ControlPanelStatus.rotate:
          _leftButton.enabled = true;
          _rightButton.enabled = true;
          _okButton.enabled = true;
          _leftButton.image.sprite = _buttonImages[4];
          _rightButton.image.sprite = _buttonImages[5];
          _okButton.image.sprite = _buttonImages[7];
          break;
      }
    }
  }

  public enum ControlPanelStatus { disable, moveX, moveZ, rotate }
}
