/*
 * Switches between two named screens. It shows alternateScreen when targetScreen is active and
 * targetScreen otherwise, and ignores repeat calls until a frame-wait callback clears its guard.
 */
using UnityEngine;

public class UIToggleScreen : MonoBehaviour
{
    public string targetScreen;
    public string alternateScreen;
    bool m_showedScreenThisFrame;

    public void ToggleScreen()
    {
        if (m_showedScreenThisFrame)
        {
            return;
        }

        if (UIScreenManager.Instance.GetActiveScreenName() == targetScreen)
        {
            UIScreenManager.Instance.Show(alternateScreen);
        }
        else
        {
            UIScreenManager.Instance.Show(targetScreen);
        }

        // The guard stops two toggles in one frame from flipping the screen straight back.
        m_showedScreenThisFrame = true;
        CoroutineUtil.SimpleWaitFrame(() =>
        {
            m_showedScreenThisFrame = false;
        });
    }

    private void OnEnable()
    {
        // Clears a guard that may still be set from before the object was disabled.
        m_showedScreenThisFrame = false;
    }
}
