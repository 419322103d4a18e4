/*
 * Debug panel that lists every prize in six fixed sections as toggle rows and offers bulk actions
 * on PrizeManager. The rows are built the first time the panel opens. Each later opening, and each
 * bulk action, re-reads every row's toggle from PrizeManager so the panel matches the stored
 * counts.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugController : MonoBehaviour
{
    public Canvas _canvasForDebug;
    public GameObject _debugTableViewPrefab;
    public GameObject _tableViewContentObject;

    /// <summary>
    /// Makes SetUpTableView run only once; running it again would add a second copy of every row.
    /// </summary>
    bool _needsSetup = true;

    private List<DebugTableViewCell> _cells = new List<DebugTableViewCell>();

    // Start is called before the first frame update
    void Start()
    {
        this._canvasForDebug.gameObject.SetActive(false);
    }

    void SetUpTableView()
    {
        // Only these sections get rows, in this order; a section left out of this array never
        // appears in the panel.
        PrizeSection[] sections = new PrizeSection[]{
            PrizeSection.Figure1, PrizeSection.Figure2, PrizeSection.SoundFigure,
            PrizeSection.Robo, PrizeSection.TRex, PrizeSection.Toy
        };

        PrizeManager pm = PrizeManager.Instance;

        for( int i = 0 ; i < sections.Length ; ++i )
        {
            int prizeCount = pm.KindOfPrizeAtSection( sections[i] );
            for( int j = 0 ; j < prizeCount ; ++j )
            {
                int prizeID = pm.PrizeID( sections[i], j );
                GameObject go = Instantiate( _debugTableViewPrefab );
                DebugTableViewCell cell = go.GetComponent<DebugTableViewCell>();
                cell.ApplyPrizeID(prizeID);
                _cells.Add(cell);
                // The row is placed under the table's content object so it is laid out inside the
                // list.
                go.GetComponent<RectTransform>().SetParent( _tableViewContentObject.GetComponent<RectTransform>() );
            }
        }

    }

    void UpdateAllCells()
    {
        for( int i = 0 ; i < _cells.Count ; ++i )
        {
            _cells[i].UpdateToggle();
        }
    }

    public void DebugButtonTapped()
    {
        this._canvasForDebug.gameObject.SetActive(true);

        if( _needsSetup )
        {
            SetUpTableView();
        }

        _needsSetup = false;

        UpdateAllCells();
    }

    public void Debug_CompButtonTapped()
    {
        // Each bulk action changes the stored counts, so every row is refreshed afterward.
        PrizeManager.Instance.Debug_CompleteAll();
        UpdateAllCells();
    }

    public void Debug_ResetButtonTapped()
    {
        PrizeManager.Instance.ResetAll();
        UpdateAllCells();
    }

    public void Debug_RandomButtonTapped()
    {
        PrizeManager.Instance.Debug_RandomAll();
        UpdateAllCells();
    }

    public void Debug_CloseButtonTapped()
    {
        this._canvasForDebug.gameObject.SetActive(false);
    }
}
