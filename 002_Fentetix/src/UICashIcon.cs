/*
 * On each enable, sets an image to a currency sprite: the overrideCurrency value when it is
 * non-empty, otherwise the current shop's currency type. Reset fills the image reference from the
 * same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICashIcon : MonoBehaviour
{
    public Image targetImage;
    public string overrideCurrency;
    
    void Reset()
    {
        if (null == targetImage) {
            targetImage = GetComponent<Image>();
        }
    }

    void OnEnable()
    {
        UpdateView();
    }

    public void UpdateView()
    {
        if (null == targetImage) {
            return;
        }

        string currency = (string.IsNullOrEmpty(overrideCurrency)) ? SaveData.CurrentShop.GetCurrencyType() : overrideCurrency;
        targetImage.sprite = UICommonSprites.Instance.GetSpriteForCurrencyType(currency);
    }
}
