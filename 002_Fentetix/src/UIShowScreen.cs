/*
 * Provides inspector-facing wrappers around UIScreenManager and SpecialOfferManager. They show a
 * named screen, go back, return to the root, clear modals or open an offer, and showing a screen
 * or going back can be delayed by delay seconds.
 */
using UnityEngine;
using System.Collections;

public class UIShowScreen : MonoBehaviour
{
    public float delay;
    public string targetScreen;
    public string[] autoBackScreens;

    public void DelayShowScreen()
    {
        // The delay runs as a coroutine on this component, so it is dropped if the object is
        // deactivated first.
        StartCoroutine(WaitShowScreen());
    }

    public void DelayBackScreen()
    {
        StartCoroutine(WaitBackScreen());
    }
    IEnumerator WaitShowScreen()
    {
        yield return new WaitForSeconds(delay);
        ShowScreen();
    }

    IEnumerator WaitBackScreen()
    {
        yield return new WaitForSeconds(delay);
        BackScreen();
    }

    public void ShowScreen()
    {
        UIScreenManager.Instance.Show(targetScreen);
    }

    public void ShowSpecialOffer()
    {
        SpecialOfferData[] validSpecialOffers = SpecialOfferManager.Instance.GetActiveSpecialOffers();
        if (validSpecialOffers != null && validSpecialOffers.Length > 0)
        {
            // Only the first active offer is shown; a null or empty result does nothing.
            SpecialOfferManager.Instance.ShowSpecialOfferInfo(validSpecialOffers[0]);
        }
    }

    public void BackScreen()
    {
        UIScreenManager.Instance.Back();
    }

    public void BackToRootScreen()
    {
        UIScreenManager.Instance.BackToRoot();
    }

    public void HideModals()
    {
        UIScreenManager.Instance.ClearModals();
    }

    public void ConditionalBackScreen()
    {
        string activeScreen = UIScreenManager.Instance.GetActiveScreenName();
        // Goes back at most once, when the active screen name matches any entry by case-sensitive
        // ordinal comparison; the loop ends at the first match.
        for (int i = 0; i < autoBackScreens.Length; i++)
        {
            if (activeScreen.Equals(autoBackScreens[i]))
            {
                UIScreenManager.Instance.Back();
                return;
            }
        }
    }
}
