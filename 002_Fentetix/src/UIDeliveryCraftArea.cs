/*
 * Drives the row of delivery slot views: while enabled, it listens to the delivery tick and
 * refreshes every slot view on each tick. AnimatePackageToSlot flies a copy of a package graphic
 * into a slot and fades it out. The slot's own package is revealed just as the copy fades, and at
 * most one flying copy is alive at a time.
 */
using DG.Tweening;
using Fentetix;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDeliveryCraftArea : MonoBehaviour
{
    [InfoBox("UIDeliveryCraftArea Info:\nNote1: Slot1 is for configuration, then cell2-4 are generated via the Editor button below. Click it after modifying Slot1 to clone changes on others.", InfoMessageType.Info)]
    public UIDeliveryPackageView[] SlotPackageViews;
    public Material UIOverlayMaterial;
    private RectTransform _aniPackage;
    

    void OnEnable()
    {
        // Removing before adding keeps a single subscription if OnEnable runs again without
        // OnDisable.
        DeliveryController.OnDeliveryTick -= UpdateView;
        DeliveryController.OnDeliveryTick += UpdateView;
        // Slot views map to save slots by array index, so deliverySlots must have at least as many
        // entries as SlotPackageViews.
        for (int i=0; i < SlotPackageViews.Length; i++)
        {
            if (SaveData.Instance.deliverySlots[i] != null)
            {
                SlotPackageViews[i].EnableView();
            }
        }
        
        UpdateView();
    }

    void OnDisable()
    {
        DeliveryController.OnDeliveryTick -= UpdateView;
    }

    public void UpdateView()
    {
        for (int i = 0; i < SlotPackageViews.Length; i++)
        {
            SlotPackageViews[i].UpdateView();
        }
    }

    public void AnimatePackageToSlot(RectTransform pRect, int slotNum, float targetSize = 0.66f)
    {
        CleanupPackageAnimation();
        
        // Keeping world position leaves the copy where the source sat on screen, so the local move
        // to zero carries it into the slot.
        _aniPackage = Instantiate(pRect.gameObject, SlotPackageViews[slotNum].PkgRect, true).GetComponent<RectTransform>();
        var img = _aniPackage.GetComponent<Image>();
        img.material = UIOverlayMaterial;
        var canvas = _aniPackage.gameObject.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = -1;
        canvas.sortingLayerName = "AboveOverlayLayer";
        _aniPackage.DOLocalMove(Vector3.zero, 1f);
        _aniPackage.DOLocalRotate(Vector3.zero, 1f);
        _aniPackage.DOScale(Vector3.one * targetSize, 1f);
        // The fade starts at 0.9s and ends at 1.15s, after the one-second move, and then the copy
        // is destroyed.
        img.DOFade(0f, 0.25f).SetDelay(0.9f).OnComplete(() =>
        {
            CleanupPackageAnimation();
        });
        
        SlotPackageViews[slotNum].EnableView(0.9f);
    }

    private void CleanupPackageAnimation()
    {
        if (_aniPackage != null)
        {
            DOTween.Kill(_aniPackage);
            Destroy(_aniPackage.gameObject);
            _aniPackage = null;
        }
    }

    //TESTING OPEN
    public void TestOpenDeliveryAnimation()
    {
        SlotPackageViews[0].PkgImg.enabled = true;
        string wName = "cowboyhat";
        if (SaveData.Instance.deliverySlots[0] != null)
        {
            wName = SaveData.Instance.deliverySlots[0].wearableName;
        }
        UIDeliveryOpenAnimation.Create(SlotPackageViews[0].PkgRect, wName);
    }
}
