/*
 * Each frame, writes the current shop's level for one station into a text field: the cashier level
 * or the conveyor level.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class StationLevelView : MonoBehaviour 
{
    public StationType stationType;
    public TextMeshProUGUI targetText;

    private void Update()
    {
        UpdateView();
    }

    void UpdateView()
    {
        int level = 0;
        switch(stationType)
        {
            case StationType.Cashier:
                level = SaveData.CurrentShop.cashierLevel;
                break;
            case StationType.Collector:
                level = SaveData.CurrentShop.conveyor.level;
                break;
            // Any other station type shows 0.
            default: break;
        }
        targetText.text = level.ToString();
    }
}
