/*
 * One row of the debug prize list. It binds to a prize ID, shows the section label and the prize
 * name, and sets its toggle on when the prize count is above zero. Changing the toggle writes a
 * count of 1 or 0 back to PrizeManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugTableViewCell : MonoBehaviour
{
    public Toggle _toggle;
    public int _prizeID;
    public Text _label;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ApplyPrizeID(int newID)
    {
        _prizeID = newID;

        PrizeManager pm = PrizeManager.Instance;

        // Every PrizeManager query needs the ID split into a section and an index within that
        // section.
        PrizeSection section = pm.ConvertPrizeIDtoSection( _prizeID );
        int index = pm.ConvertPrizeIDtoIndex( _prizeID );

        _toggle.isOn = 0 < pm.NumberOfPrize( section, index );
        _label.text = pm.LabelOfSection(section) + " - " + pm.NameOfPrize(section, index);
    }

    public void ToggleChanged(bool newVal)
    {
        PrizeManager pm = PrizeManager.Instance;
        PrizeSection section = pm.ConvertPrizeIDtoSection( _prizeID );
        int index = pm.ConvertPrizeIDtoIndex( _prizeID );

        // This reads _toggle.isOn rather than newVal. Any count above zero shows as on, and
        // switching the toggle on stores exactly 1.
        if( _toggle.isOn )
        {
            pm.SetNumberOfPrize( 1, section, index );
        }
        else
        {
            pm.SetNumberOfPrize( 0, section, index );
        }
    }

    public void UpdateToggle()
    {
        PrizeManager pm = PrizeManager.Instance;
        PrizeSection section = pm.ConvertPrizeIDtoSection( _prizeID );
        int index = pm.ConvertPrizeIDtoIndex( _prizeID );

        _toggle.isOn = 0 < pm.NumberOfPrize( section, index );
    }
}
