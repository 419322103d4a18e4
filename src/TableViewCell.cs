/*
 * Holds two TextMeshPro text fields for a cell; its Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TableViewCell : MonoBehaviour
{
    public TextMeshProUGUI _label;
    public TextMeshProUGUI _detailLabel;
    void Start()
    {
    }
    void Update()
    {
    }
}
