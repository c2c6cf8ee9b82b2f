/*
 * Popup for unlocking a cashier, barista or captain manager. CreateUnlockPopup shows it and stores
 * the slot and callback. The title and info come from localization terms built from the slot name,
 * and a preview character is spawned. The cost text turns red whenever shop currency falls below
 * the unlock cost. Unlocking passes the previewed character's details to the callback, then
 * dismissal returns the character to the pool and plays the exit transition.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Fentetix;
using TMPro;
using Sirenix.OdinInspector;

public class UnlockManagerPopup : UIScreenManager.UIScreen 
{
    public enum ManagerSlot
    {
        Cashier,
        Barista,
        Captain
    }
    
	public Localize TitleLoc, InfoLoc;
    public TextMeshProUGUI CostText;
    public TransitionHelper uiTransition;

    public ManagerSlot currentManagerSlot;

    [BoxGroup("Character")]
    public RectTransform CharSpawnRoot;
    [BoxGroup("Character")]
    public Vector3 CharacterSpawnScale;
    [NonSerialized]
    public CharacterView cView;

    private Action<CharacterDetails> UnlockCallback;

    public static void CreateUnlockPopup(ManagerSlot mSlot, Action<CharacterDetails> unlockCallback)
    {
        UnlockManagerPopup popup = UIScreenManager.Instance.Show<UnlockManagerPopup>();
        popup.SetupPopup(mSlot, unlockCallback);
    }

    private void SetupPopup(ManagerSlot mSlot, Action<CharacterDetails> unlockCallback)
    {
        UnlockCallback = unlockCallback;
        currentManagerSlot = mSlot;
        // Terms come from the upper-cased enum name, so Barista reads POPUPS/MANAGER_BARISTA and
        // POPUPS/MANAGER_BARISTA_INFO.
        TitleLoc.SetTerm("POPUPS/MANAGER_" + mSlot.ToString().ToUpper());
        InfoLoc.SetTerm("POPUPS/MANAGER_" + mSlot.ToString().ToUpper() + "_INFO");
        CostText.text = GameBalance.Instance.manager_unlock_cost.ToString();

        SpawnCharacter();
        UpdateView();

        // Removing first keeps one subscription when the popup is set up again.
        CurrencyManager.OnMoneyChange -= MoneyChanged;
        CurrencyManager.OnMoneyChange += MoneyChanged;
    }
    
    void SpawnCharacter()
    {
        if (currentManagerSlot == ManagerSlot.Captain)
        {
            cView = CharacterManager.GetCaptain("defaultcaptain");
        }
        else
        {
            cView = CharacterManager.GetEmployee();
        }
        
        // Parenting, scale, layer and type are applied one frame after the character is fetched.
        // Employees also wear the current shop's employee outfit.
        CoroutineUtil.SimpleWaitFrame(() =>
        {
            cView.transform.localScale = CharacterSpawnScale;
            cView.transform.SetParent(CharSpawnRoot, false);
            cView.gameObject.layer = LayerMask.NameToLayer("UICharacter");
            
            if (currentManagerSlot == ManagerSlot.Captain)
            {
                cView.CharacterType = CharacterType.Captain;
            }
            else
            {
                cView.CharacterType = CharacterType.Employee;
                cView.SetupOutfit(SaveData.CurrentShop.employeeOutfit);
            }
            
            cView.SpineHelperInstance.FaceDirection(true);
            
            cView.transform.localPosition = new Vector3(0,0,0);
            
            cView.DoIdle();

        });
    }
    
    public void OnDismiss()
    {
        if(cView != null){
            M8.PoolController.ReleaseAuto(cView.transform);
            cView = null;
        }
        
        uiTransition.TransitionOut();
    }

    protected override void OnDestroy()
    {
	    base.OnDestroy();
        // Unsubscribing here stops the static money event from calling a destroyed popup.
        CurrencyManager.OnMoneyChange -= MoneyChanged;
    }

    private void MoneyChanged()
    {
        UpdateView();
    }

    private void UpdateView()
    { 
        bool canAfford = (double)SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost;
        CostText.color = canAfford? Color.white : Color.red;
    }

    public void UnlockClick()
    {
        // This is the same check as UpdateView, and no currency is deducted here. When the check
        // fails, only an error sound plays.
        if ((double) SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
        {
            if (UnlockCallback != null)
            {
                // Details are read from the spawned view, so the callback gets the character shown
                // in the preview.
                var charDetails = cView.SpineHelperInstance.GetCharacterDetails();
                UnlockCallback(charDetails);
            }
            OnDismiss();
        }
        else
        {
            AudioController.Play("error");
        }
    }
}
