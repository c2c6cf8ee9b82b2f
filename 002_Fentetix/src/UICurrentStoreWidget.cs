using UnityEngine;
using I2.Loc;

public class UICurrentStoreWidget : MonoBehaviour
{
    public Localize targetLoc;

    /// <summary>
    /// On enable, points the label at the "CITY/" term for the last shop ID.
    /// </summary>
    void OnEnable()
    {
        targetLoc.SetTerm("CITY/" + SaveData.Instance.lastShopID);
    }
}
