/*
 * Runs the boutique screen: Show sets the boutique menu, plays the opening sound, starts the
 * tutorial and spawns a shop-owner character that nods and then idles. OnScreenChange hides the
 * owner when another screen becomes active, and OnRegainFrontScreen reshows it with a fresh nod.
 * OnDestroy returns the owner to the pool. initCompleted marks that Show has finished, so
 * regaining focus before then only restores the menu and background.
 */
using Sirenix.OdinInspector;
using Fentetix;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoutiqueScreen : UIScreenManager.UIScreen
{
    public GameObject UnderDeliveryBlackBG;
    public UIDeliveryCraftArea DeliveryArea;
    public RectTransform ShopOwnerSpawnRoot;
    private CharacterView shopOwnerCV;
    [BoxGroup("FTE")]
    public BoutiqueTutorial tutorial;
    [BoxGroup("FTE")]
    public RectTransform MoonbitPackageRect, MoongemDripRect, ExitSignRect;
    [BoxGroup("FTE")]
    public CanvasGroup CraftTableCG, MoonbitPackageCG;
    private bool initCompleted;
    
    public override void Show()
    {
        base.Show();
        
        MainGUI.ShowMenu(MainGUIConfig.BoutiqueConfig);
        
        AudioController.Play("boutique_open");
        
        tutorial.StartTutorial();

        CharacterDetails newCharacterDetails = new CharacterDetails();
        newCharacterDetails.Gender = CharacterGender.Female;
        newCharacterDetails.SkinTone = SkinToneController.CharacterSkin.MediumDarkSkin;
        newCharacterDetails.HairEquipped = "shortHairLight";
        
        // The owner starts from fixed details (female, medium-dark skin, short light hair) and
        // then gets a random outfit from the boutique-owner set. The layer change makes it render
        // as a UI character.
        shopOwnerCV = CharacterManager.GetEmployee(null, ShopOwnerSpawnRoot, 22f);
        shopOwnerCV.SetupOutfitFromCharacterDetails(newCharacterDetails);
        shopOwnerCV.SetRandomOutfit(ScriptableSingleton<WearableManagerData>.Instance.BoutiqueOwner);
        shopOwnerCV.gameObject.layer = LayerMask.NameToLayer("UICharacter");
        shopOwnerCV.SpineHelperInstance.FaceDirection(true);
        shopOwnerCV.SpineHelperInstance.PlayAnimationString("approvalNod", false, false, 0, () =>
        {
            // Guards against the nod ending after OnDestroy has released the owner and cleared the
            // field.
            if (shopOwnerCV != null)
            {
                shopOwnerCV.DoIdle();
            }
        });
        UIScreenManager.Instance.OnScreenChange += OnScreenChange;
        initCompleted = true;
    }

    public override void OnRegainFrontScreen()
    {
        base.OnRegainFrontScreen();
        MainGUI.ShowMenu(MainGUIConfig.BoutiqueConfig);
        // The delivery backdrop is cleared every time the screen regains focus.
        ToggleUnderDeliveryBlackBG(false);
        if (!initCompleted) return;
        
        if (shopOwnerCV != null)
        {
            shopOwnerCV.gameObject.SetActive(true);
            shopOwnerCV.SpineHelperInstance.PlayAnimationString("approvalNod", false, false, 0, () =>
            {
                if (shopOwnerCV != null)
                {
                    shopOwnerCV.DoIdle();
                }
            });
        }
    }

    private void OnScreenChange(string p_screenName, bool p_isModal)
    {
        // Any other screen name, modal or not, hides the owner. The boutique's own name is ignored
        // here, since OnRegainFrontScreen reshows the owner.
        if (p_screenName != "BoutiqueScreen")
        {
            if (shopOwnerCV != null)
            {
                shopOwnerCV.gameObject.SetActive(false);
            }
        }
    }
	
	protected override void OnDestroy () 
	{
        AudioController.Play("boutique_close");
        M8.PoolController.ReleaseAuto(shopOwnerCV.transform);
        shopOwnerCV = null;
        base.OnDestroy();
	}

    //Click
    public void CraftingTableClick()
    {
        CollectionPopup.CreatePopup(0);
    }

    public void ToggleUnderDeliveryBlackBG(bool activate)
    {
        UnderDeliveryBlackBG.SetActive(activate);
    }
}
