/*
 * Disables the tab button of the current section and forwards tab taps to CollectionManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SectionTabController : MonoBehaviour {

    public Button[] _buttons;

    // Use this for initialization
    void Start () {
        PrizeSection activeSection = CollectionManager.Instance._currentSection;
        SetActiveSection(activeSection);
	}	

    // Update is called once per frame
    void Update () {
		
	}

    public void SetActiveSection(PrizeSection section)
    {
        for(int i = 0; i < _buttons.Length; i++)
        {
            // The button order must match the PrizeSection values, since the button whose index
            // equals the section's value is the one made non-interactive.
            _buttons[i].interactable = (i != (int)section);
        }
    }

    public void TabButtonTapped(int sectionID)
    {        
        SetActiveSection((PrizeSection)sectionID);
        CollectionManager.Instance.SwitchSection((PrizeSection)sectionID);
    }
    
}
