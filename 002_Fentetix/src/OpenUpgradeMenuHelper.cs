/*
 * Opens the upgrade popup for this station and hands it a model, but does nothing while a craze
 * event is active or when the popup cannot be shown. The cashier gets a new model built from the
 * saved cashier level. The collector gets the saved conveyor object itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OpenUpgradeMenuHelper : MonoBehaviour
{
   public StationType stationType;

   public void OpenUpgradeMenu()
   {
      if (!CrazeManager.Instance.IsCrazeEventActive())
      {
         UpgradePopup upgradePopup = UIScreenManager.Instance.Show<UpgradePopup>();
         if (null != upgradePopup)
         {
            switch (stationType)
            {
              case StationType.Cashier:
              BaseModel cashierModel = new BaseModel();
              cashierModel.stationType = StationType.Cashier;
              cashierModel.level = SaveData.CurrentShop.cashierLevel;
              upgradePopup.SetBaseModel(cashierModel);
              break;
              
              case StationType.Collector:
              upgradePopup.SetBaseModel(SaveData.CurrentShop.conveyor);
              break;
            }
         }   
      }
   }
}
