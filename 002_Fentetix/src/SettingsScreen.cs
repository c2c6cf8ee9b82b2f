/*
 * Settings screen. On show it fills in the player ID, app version and build number, and starts its
 * transition in one frame later. On destroy it saves PlayerPrefs and then refreshes the logger
 * state. A data reset takes two confirmation popups: the second is spawned half a second after the
 * first is confirmed, and only its button calls DoResetGame. That method returns to the root
 * screen, kills the game screen tutorial and wipes the save a frame later.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

public class SettingsScreen : UIScreenManager.UIScreen
{
    public TransitionHelper transitionHelper;
    public TextMeshProUGUI PlayerIDText;
    public TextMeshProUGUI AppVersionText;
    public TextMeshProUGUI BundleVersionText;

    #region Lifecycle
    public override void Show()
    {
        base.Show();
        // The transition is snapped to its start pose here; TransitionIn then runs on the next
        // frame, after the screen has been shown.
        transitionHelper.SetToStart();
        CoroutineUtil.SimpleWaitFrame(() =>
        {
            transitionHelper.TransitionIn();
        });
        PlayerIDText.text = "Player ID: " + SaveData.Instance.playfabID;
        AppVersionText.text = "v " + Fentetix.ScriptableSingleton<FentetixCoreData>.Instance.AppVersion;
        BundleVersionText.text = "b " + PlatformController.GetAppBuildNumber();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Store the modified state
        PlayerPrefs.Save();

        // Settings changes are written to disk before the logger state is refreshed.
        SingletonBehaviour<GameLogic>.Instance.RefreshLoggerState();
    }
    #endregion
    #region Methods
    public void OnResetDataClick()
    {
        // 1st popup
        UISimplePopup.Spawn(new UISimplePopup.SimplePopupOptions() {
            enableClose = true,
            titleTerm = "POPUPS/RESET_TITLE_1",
            descTerm = "POPUPS/RESET_DESC_1",
            buttonOptions = new SimpleButtonOptions[]
            {
                new SimpleButtonOptions()
                {
                    localizeString = "POPUPS/RESET_YES_1",
                    callback = () => {
                        OnResetConfirm();
                    }
                }
            }
        });
    }

    private static System.Action un;
    private void OnResetConfirm()
    {
        // The second confirmation appears 0.5 seconds after the first popup's button is pressed.
        CoroutineUtil.StartCoroutineWithDelay(() => {
            UISimplePopup.Spawn(new UISimplePopup.SimplePopupOptions() {
                enableClose = true,
                titleTerm = "POPUPS/RESET_TITLE_2",
                descTerm = "POPUPS/RESET_DESC_2",
                buttonOptions = new SimpleButtonOptions[]
                {
                    new SimpleButtonOptions()
                    {
                        localizeString = "POPUPS/RESET_YES_2",
                        callback = () => {
                            DoResetGame();
                        }
                    }
                }
            });
        }, 0.5f);
    }

    private void DoResetGame()
    {
        UIScreenManager.Instance.BackToRoot();
        // GameScreen.Instance must exist at this point, since it is used without a null check.
        var tutorial = GameScreen.Instance.GetComponentInChildren<GameScreenTutorial>();
        if (tutorial != null)
            tutorial.CleanupAndKill();
        // The destructive reset is deferred one frame, after the screen stack has gone back to the
        // root.
        CoroutineUtil.SimpleWaitFrame(() =>
        {
            // Completely clear out the save data and start a new game
            SaveData.DestructiveGameReset();
        });
    }

    public void OnEarlyAccessClick()
    {
        UIScreenManager.UIScreen earlyAccess = UIScreenManager.Instance.Show("EarlyAccessPopup");
        // includeInactive is true, so descendants named Finger that are currently inactive are
        // found and switched on too.
        Transform[] array = earlyAccess.GetComponentsInChildren<Transform>(true);
        foreach(Transform t in array)
        {
            if(t.gameObject.name == "Finger")
                t.gameObject.SetActive(true);
        }
    }

    #endregion

}
