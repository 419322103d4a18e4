/*
 * Keeps the selected prize section across scenes and sends the player to the scene that shows it.
 * Awake keeps a single instance, Start exempts it from scene unloading, and other code reads
 * _currentSection to set up tabs and figures. StartCollectionScene fades into the scene for the
 * stored section. SwitchSection changes the section and either refreshes the figure grid in place
 * or loads a scene directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CollectionManager : MonoBehaviour {

    private static CollectionManager instance = null;
    
    public static CollectionManager Instance { get { return instance; } }

    public PrizeSection _currentSection;
    
    private void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(this);
    }

    void Start()
    {
        DontDestroyOnLoad(this);    //dont destroy between scene
    }

    
    public void StartCollectionScene()
    {
        switch (_currentSection)
        {
            case PrizeSection.Figure1:
            case PrizeSection.Figure2:
            case PrizeSection.SoundFigure:
            case PrizeSection.Toy:
                FadeManager.Instance.LoadScene("Collection", 0.5f);
                break;

            case PrizeSection.Robo:
                FadeManager.Instance.LoadScene("RoboScene", 0.5f);
                break;

            case PrizeSection.TRex:
                FadeManager.Instance.LoadScene("T-RexScene", 0.5f);
                break;
        }
    }
    
    

    public void SwitchSection(PrizeSection targetSection)
    {
        _currentSection = targetSection;


        switch (_currentSection)
        {
            case PrizeSection.Figure1:
            case PrizeSection.Figure2:
            case PrizeSection.SoundFigure:
            case PrizeSection.Toy:
                // The four figure-type sections share the Collection scene, so when its
                // FigureSceneController object exists the grid is rebuilt in place instead of
                // reloading.
                GameObject controllerObject = GameObject.Find("FigureSceneController");
                if(controllerObject != null)
                {
                    FigureSceneController fController = controllerObject.GetComponent<FigureSceneController>();
                    fController.ResetFigures(_currentSection);
                }
                else
                    SceneManager.LoadScene("Collection");   //if cant found object, exec when test from Collection Scene

                break;

            // Robo and TRex have their own scenes and load here without the fade that
            // StartCollectionScene uses.
            case PrizeSection.Robo:
                SceneManager.LoadScene("RoboScene");
                break;

            case PrizeSection.TRex:
                SceneManager.LoadScene("T-RexScene");
                break;
        }
    }
}
