/*
 * Lets the player pay to automate a station. Each automate handler does one of two things. If the
 * station is not automated yet, it opens an unlock popup whose callback charges the manager unlock
 * cost and marks the current shop's station as automated. If the flag is already set, it only
 * rebuilds the station's manager in the lobby. Currency is spent only inside the popup callback,
 * and only after a balance check.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class AutomateStationWidget : MonoBehaviour
{
    public StationType stationType;
    
    public void OnButtonPress()
    {
        switch (stationType)
        {
            case StationType.Cashier:
                break;
            case StationType.Collector:
                break;
        }
    }

    public void OnCashierAutomateButton()
    {
            if (!SaveData.CurrentShop.cashierAutomated)
            {
                // The callback receives the chosen manager details. If the balance is below the
                // cost, nothing is deducted or flagged and the cashier stays manual.
                UnlockManagerPopup.CreateUnlockPopup(UnlockManagerPopup.ManagerSlot.Cashier, cDetails =>
                {
                    // The currency is cast to double to compare it with the unlock cost. For
                    // example, a balance of 90 against a cost of 100 skips the whole purchase.
                    if ((double)SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
                    {
                        SaveData.Instance.currShopCurrency -= GameBalance.Instance.manager_unlock_cost;
                        SaveData.CurrentShop.cashierAutomated = true;
                        GameScreen.Instance.lobby.SetupCashierManager(cDetails);
                        GameScreen.Instance.marketerController.task.StartTask();
                    }
                });
            }
            else
            {
                // Already automated: the cashier manager is set up with null instead of newly
                // chosen details.
                GameScreen.Instance.lobby.SetupCashierManager(null);
            }
    }

    public void OnConveyorAutomateButton()
    {
            if (!SaveData.CurrentShop.conveyor.isAutomated)
            {
                UnlockManagerPopup.CreateUnlockPopup(UnlockManagerPopup.ManagerSlot.Captain, cDetails =>
                {
                    // The same balance check as the cashier: an insufficient balance leaves the
                    // conveyor unautomated and the currency untouched.
                    if ((double)SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
                    {
                        SaveData.Instance.currShopCurrency -= GameBalance.Instance.manager_unlock_cost;
                        SaveData.CurrentShop.conveyor.isAutomated = true;

                        // A null or empty equipped captain falls back to the default id, so
                        // SetupCaptain always gets a non-empty name after a purchase.
                        if (String.IsNullOrEmpty(SaveData.CurrentShop.equippedCaptain))
                        {
                            SaveData.CurrentShop.equippedCaptain = "defaultcaptain";
                        }

                        GameScreen.Instance.lobby.SetupCaptain(SaveData.CurrentShop.equippedCaptain);
                        GameScreen.Instance.lobby.GiveConveyorOrder();
                        GameScreen.Instance.StartConveyors();
                    }
                });
            }
            else
            {
                // Already automated: the saved captain is reused as-is, with no default fallback,
                // and the conveyors restart without a new GiveConveyorOrder.
                GameScreen.Instance.lobby.SetupCaptain(SaveData.CurrentShop.equippedCaptain);
                GameScreen.Instance.StartConveyors();
            }
    }
}
