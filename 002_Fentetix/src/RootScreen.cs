/*
 * Restores the main menu layout with CurrentConfig whenever this screen regains the front;
 * SetOverride replaces that config and ClearOverride resets it to NormalConfig.
 */
using UnityEngine;

public class RootScreen : UIScreenManager.UIScreen
{
    private const MainGUIConfig DEFAULT_CONFIG = MainGUIConfig.NormalConfig;
    private MainGUIConfig CurrentConfig = MainGUIConfig.NormalConfig;

    public override void OnRegainFrontScreen()
    {
        base.OnRegainFrontScreen();
        MainGUI.ShowMenu(CurrentConfig);
    }

    public void SetOverride(MainGUIConfig newDefaultConfig)
    {
        CurrentConfig = newDefaultConfig;
    }

    public void ClearOverride()
    {
        CurrentConfig = MainGUIConfig.NormalConfig;
    }
}
