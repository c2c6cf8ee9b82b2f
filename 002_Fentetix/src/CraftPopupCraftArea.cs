/*
 * Drives the lower half of the craft popup: material views, a ready or not-ready banner, the craft
 * time and the craft animation. Show fills every material view and picks the banner and button
 * tint. It rebuilds the layout now and again one frame later. DoCraftAnimation clones the visible
 * material icons and tweens them into the package, and each arrival grows the package through
 * MaterialHitPackage. After a delay set by the icon count, AnimatePackageToDelivery hands the
 * package to the boutique delivery area and closes the popup. ResetCraftAnimation clears the
 * clones and tweens, and it runs from both Init and DoCraftAnimation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using TMPro;
using PlayFab;
using PlayFab.ClientModels;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class CraftPopupCraftArea : MonoBehaviour
{
    public const string NO_MATS_LOC = "BOUTIQUE/CRAFT_NOMATS";
    public const string ONORDER_LOC = "BOUTIQUE/CRAFT_ONORDER";

    public CraftPopup parentCPopup;

    public CanvasGroup CraftTimeCG;
    public Localize BannerTxtNotRdyLoc;
    public TextMeshProUGUI BannerTxtRdy;
    public TextMeshProUGUI BannerTxtNotRdy;
    public TextMeshProUGUI CraftTimeTxt;
    public RectTransform CraftBtnRoot;
    public CanvasGroup CraftBtnDisableCG;

    public CollectionCraftMaterialView[] matViews;
    public RectTransform horizMatLayout;

    public CanvasGroup CraftAniCG;
    public CanvasGroup PackageCG;
    public RectTransform PackageRect;
    public RectTransform MaterialTweenRoot;

    /// <summary>
    /// Kept so that a new material hit can kill or complete the tween before it starts a new one.
    /// </summary>
    public Tweener PackageAniScale = null;
    public Tweener PackageAniRot = null;

    public WearableData craftItem;
    RectTransform[] MaterialTweenIcons;

    public float CraftAniDurationMod = 0.2f;
    public float CraftAniDelayMod = 0.2f;
    /// <summary>
    /// Grows by 0.25 for each icon that arrives, so three icons take the package to 1.75; reset to
    /// 1 between crafts.
    /// </summary>
    float PackageTargetScale = 1f;

    /// <summary>
    /// Stored because Invoke cannot pass arguments to AnimatePackageToDelivery.
    /// </summary>
    int lastDeliverySlot = -1;

    public void Init()
    {
        CraftAniCG.blocksRaycasts = false;
        ResetCraftAnimation();
    }

    public void Show(WearableData wData)
    {
        if (wData == null)
        {
            return;
        }

        
        craftItem = wData;

        //Mat Area
        for (int i = 0; i < matViews.Length; i++)
        {
            // Every material view is switched on, and each one is handed the whole item to set
            // itself up from.
            matViews[i].gameObject.SetActive(true);
            matViews[i].SetupView(craftItem);

        }

        //Rebuild layout 
        LayoutRebuilder.ForceRebuildLayoutImmediate(horizMatLayout);


        //Craft Area
        bool bEnoughMaterials = CraftingController.HaveEnoughMaterials(craftItem);
        // Ready only when there are enough materials and the item is not already on order. If
        // materials are missing, the banner says no materials even when the item is also on order.
        if (bEnoughMaterials && !DeliveryController.IsPendingDelivery(craftItem.name))
        {
            BannerTxtRdy.gameObject.SetActive(true);
            BannerTxtNotRdy.gameObject.SetActive(false);
            CraftBtnDisableCG.alpha = 0;

        } else
        {
            BannerTxtNotRdyLoc.SetTerm((bEnoughMaterials) ? ONORDER_LOC : NO_MATS_LOC);

            BannerTxtRdy.gameObject.SetActive(false);
            BannerTxtNotRdy.gameObject.SetActive(true);
            // A fully visible overlay marks the craft button as unavailable; the button itself is
            // not disabled here.
            CraftBtnDisableCG.alpha = 1;
        }

        CraftTimeTxt.text = UIUtility.SecondsToTimeCharString(craftItem.GetCurrentUpgradeTime(), false);

        // Rebuilds again one frame later so sizes that change after SetupView are picked up.
        StartCoroutine(CoroutineUtil.SimpleWaitFrameEnumerator(() => 
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(horizMatLayout);
        }));
    }

    public void DoCraftAnimation(WearableData wData, int deliverySlot)
    {
        //Reset
        ResetCraftAnimation();
        lastDeliverySlot = deliverySlot;

        //Cover MatViews with Black Screen
        CraftAniCG.blocksRaycasts = true;
        CraftAniCG.DOFade(1, 0.5f);

        //Move Mat icons up to black screen
        List<RectTransform> matIcons = new List<RectTransform>();
        for (int i = 0; i < matViews.Length; i++)
        {
            if (matViews[i].gameObject.activeSelf)
            {
                // worldPositionStays is true, so each clone starts on screen where its original
                // icon is and then tweens to the centre of MaterialTweenRoot.
                matIcons.Add(Instantiate(matViews[i].iconRoot, MaterialTweenRoot, true).GetComponent<RectTransform>());
            }
        }


        //Animate
        MaterialTweenIcons = matIcons.ToArray();
        for (int i = 0; i < MaterialTweenIcons.Length; i++)
        {
            Image imgIcon = MaterialTweenIcons[i].GetComponent<Image>();

            // Staggered per icon: with both mods at 0.2, icon 2 moves for 1.4s after a 0.9s delay
            // and fades at (0.9+1.4)*0.9 = 2.07s.
            float aniDuration = 1 + (i * CraftAniDurationMod);
            float aniDelay = 0.5f + (i * CraftAniDelayMod);

            MaterialTweenIcons[i].DOLocalMove(Vector3.zero, aniDuration).SetEase(Ease.OutBack).SetDelay(aniDelay);
            imgIcon.DOFade(0, 0.1f).SetDelay((aniDelay + aniDuration) * 0.9f).OnComplete(() => 
            {
                MaterialHitPackage();
            });
        }


        //Scheduled to happen after mats animation
        float aniMatDuration = 1.5f + (MaterialTweenIcons.Length * (CraftAniDurationMod + CraftAniDelayMod));
        // Called by method name as a string, so renaming AnimatePackageToDelivery breaks this call
        // silently.
        Invoke("AnimatePackageToDelivery", aniMatDuration * 1.2f);

    }

    void MaterialHitPackage()
    {
        PackageTargetScale += 0.25f;
        PackageAniScale?.Kill();
        PackageAniScale = PackageRect.DOScale(PackageTargetScale, 0.3f).SetEase(Ease.OutElastic);

        // Complete before Kill snaps the two-loop yoyo back to its starting rotation, so fast hits
        // in a row never leave the package tilted.
        PackageAniRot?.Complete();
        PackageAniRot?.Kill();
        PackageAniRot = PackageRect.DOLocalRotate(new Vector3(0, 0, 3), 0.15f).SetLoops(2, DG.Tweening.LoopType.Yoyo);
    }

    void AnimatePackageToDelivery()
    {
        BoutiqueScreen bScreen = UIScreenManager.Instance.GetScreenComponent<BoutiqueScreen>();
        // With no BoutiqueScreen open, the package is not sent and the popup is not closed here.
        if (bScreen == null)
        {
            return;
        }

        bScreen.DeliveryArea.AnimatePackageToSlot(PackageRect, lastDeliverySlot, 0.66f);
        PackageCG.alpha = 0;
        parentCPopup.BtnClose();
    }

    public void OnPackageAnimationClick()
    {

    }


    public void ResetCraftAnimation()
    {
        if (MaterialTweenIcons != null && MaterialTweenIcons.Length > 0)
        {
            for (int i = 0; i < MaterialTweenIcons.Length; i++)
            {
                Destroy(MaterialTweenIcons[i].gameObject);
            }
        }

        // Set to null so a second reset does not destroy the same objects again.
        MaterialTweenIcons = null;


        CraftAniCG.alpha = 0;
        CraftAniCG.blocksRaycasts = false;

        PackageCG.alpha = 1;
        PackageRect.localScale = Vector3.one;
        PackageRect.localRotation = Quaternion.identity;

        if (PackageAniScale != null)
        {
            PackageAniScale.Kill();
            PackageAniScale = null;
        }

        if (PackageAniRot != null)
        {
            PackageAniRot.Kill();
            PackageAniRot = null;
        }

        PackageTargetScale = 1;

    }


}
