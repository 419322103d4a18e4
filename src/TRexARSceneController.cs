/*
 * Gives the T-Rex prefab and the GroundPlanePlaced callback to each child ARCoreController, and
 * clears the canvas's extra shader channels once a plane is placed. The back button returns to the
 * T-Rex scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ARKitAndARCoreCommon;

public class TRexARSceneController : MonoBehaviour
{
    public GameObject _trexPrefab;

    public Canvas _canvas;

    // Start is called before the first frame update
    void Start()
    {
        foreach (Transform child in gameObject.transform)
        {
            GameObject child_object = child.gameObject;
            ARCoreController argc = child_object.GetComponent<ARCoreController>();
            if (argc != null)
            {
                argc.AndyAndroidPrefab = _trexPrefab;
                argc.AppendObjectDetectedCallBack(new ARCoreController.MyCallback(GroundPlanePlaced));
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void BackButtonTapped()
    {
        FadeManager fadeManager = FadeManager.Instance;
        // Uses a 0.5 s fade when a FadeManager exists; otherwise it loads the scene directly.
        if (fadeManager != null)
        {
            fadeManager.LoadScene("T-RexScene", 0.5f);
        }
        else
        {
            SceneManager.LoadScene("T-RexScene");
        }
    }
    public void GroundPlanePlaced()
    {
        if (_canvas != null)
        {
            _canvas.additionalShaderChannels = 0;
        }

    }
}
