/*
 * Plays the prestige transition for one shop. SetData stores the shop and the level it started
 * from, then draws the city icon and that level's background. AdvanceNextView swaps the background
 * to the next level's icon. OnAnimationFinish unlocks the background tap that transitions out, and
 * ExitAnimationAndRefreshStore reloads the last shop and removes this screen.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PrestigeAnimation : UIScreenManager.UIScreen
{
    public Image townIcon;
    public Image backgroundIcon;

    public TransitionHelper transitionHelper;

    private int m_startLevel;
    private string m_shop;
    private bool m_finished;

    #region Lifecycle
    public override void Show()
    {
        base.Show();
        // Reset on every show, so background taps are ignored until OnAnimationFinish runs again.
        m_finished = false;
    }
    #endregion
    #region Methods
    public void SetData(int startLevel, string shop)
    {
        m_startLevel = startLevel;
        m_shop = shop;
        m_finished = false;
        UpdateView();
    }

    public void UpdateView()
    {
        townIcon.sprite = SpriteDataMapping<CityIcons>.Instance.GetIcon(m_shop);
        backgroundIcon.sprite = Fentetix.ScriptableSingleton<UICommonSprites>.Instance.GetPrestigeIcon(m_startLevel);
    }

    public void AdvanceNextView()
    {
        backgroundIcon.sprite = Fentetix.ScriptableSingleton<UICommonSprites>.Instance.GetPrestigeIcon(m_startLevel + 1);
    }

    public void OnAnimationFinish()
    {
        m_finished = true;
    }

    public void OnBackgroundClick()
    {
        if (m_finished)
        {
            transitionHelper.TransitionOut();
        }
    }

    public void ExitAnimationAndRefreshStore()
    {
        GameCore.instance.ChangeShop(SaveData.Instance.lastShopID);
        RemoveSelf();
    }
    #endregion
}
