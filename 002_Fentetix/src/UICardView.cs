/*
 * Displays one card. AssignCard moves the OnResourcesLoaded subscription to the new card and calls
 * UpdateView. UpdateView draws the rarity-colored texts, the count bar, the upgrade cues and the
 * shop icons. The portrait needs loaded resources, so while they are missing it starts one
 * WaitForResources coroutine, which polls the load and then calls _UpdateView to draw it. A null
 * card shows the back face. Separate DOTween animations play the reveal flip and an increase in
 * the count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Coffee.UIExtensions;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

public class UICardView : MonoBehaviour
{
    public CanvasGroup mainFadeGroup;

    public CanvasGroup frontFadeGroup;
    public CanvasGroup backFadeGroup;

    public Image portraitImage;
    public Image backgroundImage;
    public TextMeshProUGUI nameText;
    public Localize nameLoc;
    public TextMeshProUGUI rarityText;
    public Localize rarityLoc;

    public TextMeshProUGUI levelText;
    public TextMeshProUGUI currentCountText;
    public Image levelFillbar;
    public UIShiny fillbarShine;
    public Image upgradeArrow;
    public DOTweenAnimation upgradeArrowAnim;


    public Image[] abilityIcons;
    public TextMeshProUGUI[] abilityDesciption;
    public Image currShopIcon;
    public Image currEquippedIcon;

    public Graphic[] recolorTargets;

    public Color LockedColorSilhouette;
    public UIEffect LockedSilhouetteEffect;

    public CanvasGroup revealFadeGroup;
    public Image revealFillbar;

    public CardData m_data;
    protected CardResources m_resource = null;

    Coroutine m_waitResourceRoutine = null;

    void OnDisable()
    {
        // Coroutines stop when the GameObject is deactivated, so the handle is cleared to let a
        // later UpdateView start a new wait. Unsubscribing keeps a disabled view from redrawing.
        m_waitResourceRoutine = null;

        if (m_data != null) {
            m_data.OnResourcesLoaded -= _UpdateView;
        }
    }

    public void AssignCard(CardData data)
    {
        // Detaches from the previous card so its resource event no longer redraws this view.
        if (m_data != null) {
            m_data.OnResourcesLoaded -= _UpdateView;
        }

        m_data = data;

        if (m_data != null) {
            m_data.OnResourcesLoaded += _UpdateView;
        }

        UpdateView();
    }

    public void ShowFront()
    {
        if (null != frontFadeGroup) {
            frontFadeGroup.alpha = 1.0f;
        }
        if (null != backFadeGroup) {
            backFadeGroup.alpha = 0.0f;
        }
    }

    public void ShowBack()
    {
        if (null != backFadeGroup) {
            backFadeGroup.alpha = 1.0f;
        }

        if (null != frontFadeGroup) {
            frontFadeGroup.alpha = 0.0f;
        }
    }

    public void IncreaseCardCount(int beforeCount, int afterCount, int required, float duration = 1f)
    {
        // Fillbar
        if (null != levelFillbar) {
            // Example: before 3, after 7, required 5 gives start 0.6 and fin 1.4 clamped to 1.0.
            float start = Mathf.Clamp01((beforeCount * 1.0f) / (required * 1.0f));
            float fin = Mathf.Clamp01((afterCount * 1.0f) / (required * 1.0f));

            levelFillbar.fillAmount = start;
            levelFillbar.DOFillAmount(fin, duration);
        }

        // Number Text
        if (null != currentCountText) {
            currentCountText.text = beforeCount + " / " + required;

            int currCount = beforeCount;
            // Tweens an int counter and rewrites the text at each step. The counter is not
            // clamped, so it can end at "7 / 5".
            DOTween.To(
                () => currCount,
                x => {
                    currCount = x;
                    currentCountText.text = currCount + " / " + required;
                },
                afterCount,
                duration);
        }
    }

    public void DoRevealAnimation(bool longAnim = false)
    {
        if (null != revealFillbar) {
            revealFillbar.fillAmount = 1.0f;
        }

        // The punch lasts outDur + revealDelay/2 = 0.225 s. The fade takes 0.125 s, and the fill
        // drains after a 0.2 s delay.
        float outDur = 0.125f;
        float revealDelay = 0.2f;

        if (null != revealFadeGroup) {
            revealFadeGroup.transform.DOPunchScale(Vector3.one * 0.2f, (outDur + revealDelay * 0.5f), 10, 0.0f);
            // The faces are swapped only when the cover has fully faded in. Afterwards the full
            // fillbar drains over 2 s for a long reveal or 0.225 s otherwise.
            revealFadeGroup.DOFade(1.0f, outDur).SetEase(Ease.OutQuad)
            .OnComplete(
                () => {
                    if (null != backFadeGroup) {
                        backFadeGroup.alpha = 0.0f;
                    }
                    if (null != frontFadeGroup) {
                        frontFadeGroup.alpha = 1.0f;
                    }

                    if (null != revealFillbar) {
                        if (longAnim)
                            revealFillbar.DOFillAmount(0.0f, 2.0f).SetEase(Ease.InExpo).SetDelay(revealDelay);
                        else
                            revealFillbar.DOFillAmount(0.0f, 0.225f).SetEase(Ease.InExpo).SetDelay(revealDelay);
                    }
                }
            );
        }
    }

    public void UpdateView()
    {
        if (m_data == null) {
            ShowBack();
            return;
        }
        
        Color color = ColorConstants.GetColorForRarity(m_data.rarity);
        // Fill in texts
        if (null != nameText) {
            nameText.text = ScriptLocalization.Get("CAPTAINS/" + m_data.displayString + "_NAME");
        }
        if (null != nameLoc) {
            nameLoc.SetTerm("CAPTAINS/" + m_data.displayString + "_NAME");
        }
        if (null != levelText) {
            levelText.text = "Level " + m_data.saveData.level;
            levelText.color = color;
        }
        if (null != rarityText) {
            rarityText.color = color;
        }
        if (null != rarityLoc) {
            rarityLoc.SetTerm("RARITY/"+m_data.rarity);
        }

        var levelReqs = CardGameBalance.Instance.LevelRequirements;
        var dictEntries = levelReqs[m_data.rarity.ToString()];

        // NEW CARD COUNT CODE
        int required = m_data.CountForUpgrade();
        int currCount = m_data.saveData.count;
        bool canUpgrade = m_data.CanUpgrade();
        if (null != currentCountText) {
            currentCountText.text = currCount + " / " + required;
            currentCountText.color = (canUpgrade) ? Color.green : Color.white;
        }

        if (null != levelFillbar) {
            // Unlike IncreaseCardCount, this is not clamped here; Image.fillAmount clamps on
            // assignment, so 7/5 shows a full bar.
            float finalFill = (currCount * 1.0f) / (required * 1.0f);
            levelFillbar.fillAmount = finalFill;
        }
        if (null != fillbarShine) {
            fillbarShine.enabled = canUpgrade;
        }
        if (null != upgradeArrow) {
            upgradeArrow.color = (canUpgrade) ? Color.green : Color.white;
        }
        if (null != upgradeArrowAnim) {
            // Rewind before pause, so the arrow rests at its starting pose when no upgrade is
            // possible.
            if (!canUpgrade) {
                upgradeArrowAnim.DORewind();
                upgradeArrowAnim.DOPause();
            } else {
                upgradeArrowAnim.DOPlay();
            }
            upgradeArrowAnim.enabled = canUpgrade;
        }

        // Current Store
        string currStore = m_data.CurrentShop;
        if (null != currShopIcon) {
            // An empty CurrentShop means the card is placed in no shop, so both the shop and
            // equipped icons hide.
            currShopIcon.enabled = !String.IsNullOrEmpty(currStore);
            if (currShopIcon.enabled) {
                currShopIcon.sprite = SpriteDataMapping<CityIcons>.Instance.GetIcon(currStore);
            }
        }
        if (null != currEquippedIcon) {
            currEquippedIcon.enabled = !String.IsNullOrEmpty(currStore);
        }

        for (int i = 0; i < recolorTargets.Length; i++) {
            recolorTargets[i].color = color;
        }

        if (null == m_data.resource) {
            // Starts at most one wait, and only while the object is active, because StartCoroutine
            // fails on an inactive GameObject.
            if (m_waitResourceRoutine == null && gameObject.activeInHierarchy)
                m_waitResourceRoutine = StartCoroutine(WaitForResources());
        } else {
            _UpdateView();
        }
    }

    IEnumerator WaitForResources()
    {
        ResourceRequest rr = m_data.GetResources();
        // Polls the async load once per frame until it finishes.
        while (!rr.isDone) {
            yield return null;
        }

        var cr = rr.asset as CardResources;
        m_resource = cr;
        m_waitResourceRoutine = null;

        // Draws the portrait once the load has finished.
        _UpdateView();
    }

    protected void _UpdateView()
    {
        // The portrait needs both the card and its loaded resource; without them the back face
        // stays shown.
        if (m_data == null || null == m_data.resource) {
            ShowBack();
            return;
        }

        if (null != portraitImage) {
            portraitImage.sprite = m_data.resource.thumbnailSprite;
            // Example: level 1 with count 0 gets the locked color and the effect on; level 1 with
            // count 2 shows white with the effect off.
            portraitImage.color = (m_data.saveData.level > 1 || m_data.saveData.count > 0) ? Color.white : LockedColorSilhouette;
            if (LockedSilhouetteEffect != null) {
                LockedSilhouetteEffect.enabled = !(m_data.saveData.level > 1 || m_data.saveData.count > 0);
            }
        }
    }
}
