using UnityEngine;

/// <summary>
/// Sets up the AR scene for the prize chosen in the collection and shows a first-run hint until a
/// ground plane is placed.
/// </summary>
public class ARSceneController : MonoBehaviour {

    public GameObject[] _prizePrefabs;  //prefab for 3D model

    public GameObject _descriptionPanelObject;
    bool _descriptionIsShown;

    public Canvas _canvas;

    void Start () {
        //--- find a target prizeID
        int targetPrizeID = PrizeManager.Instance._targetPrizeID;

        //--- initialize observers
        foreach (Transform child in transform)
        {
            GameObject childObject = child.gameObject;

            ARKitAndARCoreCommon.ARCoreController observer = childObject.GetComponent<ARKitAndARCoreCommon.ARCoreController>();
            if(observer != null)
            {                
                // _targetPrizeID indexes _prizePrefabs directly, so the array must have an entry
                // for every prize ID that can be chosen.
                observer.AndyAndroidPrefab = _prizePrefabs[targetPrizeID];
                observer.AppendObjectDetectedCallBack(this.GroundPlanePlaced);
            }
        }
        
        //--- have seen "AR ALERT" before ?
        // The key defaults to 1, so the hint shows until GroundPlanePlaced has stored 0 once.
        _descriptionIsShown  = (PlayerPrefs.GetInt("ShowFirstARAlert", 1) == 1);
        _descriptionPanelObject.SetActive(_descriptionIsShown);
	}
	
	void Update () {  }



    //--- when ground plane placed first times
    public void GroundPlanePlaced()
    {   
        //--- hide description
        if(_descriptionIsShown)
        {
            // The panel is hidden and the flag saved only while the hint is showing; later
            // placements do nothing here.
            _descriptionPanelObject.SetActive(false);
            PlayerPrefs.SetInt("ShowFirstARAlert", 0);
        }
    }


    public void BackButtonTapped()
    {
        FadeManager fManager = FadeManager.Instance;
        // Without a fade manager, for example when this scene is run on its own, the scene loads
        // at once with no fade.
        if (fManager != null)
            FadeManager.Instance.LoadScene("Collection", 0.5f);
        else
            UnityEngine.SceneManagement.SceneManager.LoadScene("Collection");
    }
    

}
