/*
 * Opens the chest info popup and passes it this chest size if Show returns one.
 */
using UnityEngine;

public class UIShowChestInfo : MonoBehaviour {
    public ChestSize size;

    public void ShowChestInfo()
    {
        var popup = UIScreenManager.Instance.Show<ChestInfoPopup>();
        if (null != popup)
        {
            popup.AssignData(size);
        }
    }
}
