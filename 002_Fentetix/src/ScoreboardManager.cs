/*
 * Keeps the craze scoreboard UI in step with CrazeManager. While enabled it listens to
 * CrazeManager.OnCatch. Each catch tweens the progress bar, flies a resource icon from the catch
 * point, and refreshes every counter through UpdateView. Update rewrites only the timer each
 * frame. Start builds the resource-to-icon lookup that the catch handler reads.
 */
using DG.Tweening;
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreboardManager : MonoBehaviour
{
    /// <summary>
    /// Inspector-edited pair linking a resource type to its scoreboard icon object; Start copies
    /// these pairs into ResourceTypeGameObjectDictionary.
    /// </summary>
    [Serializable]
    public struct ResourceTypeMaterialGameObject
    {
        public ResourceType resourceType;
        public GameObject resourceGameObjectInstance;
    }

    public TextMeshProUGUI CrazeTimer;
    public TextMeshProUGUI PeopleCounter;
    public TextMeshProUGUI MaterialCounter;
    public TextMeshProUGUI MoonBitCounter;
    public TextMeshProUGUI RewardCounter;
    public TextMeshProUGUI PeopleProgress;
    public Image fillBar;
    public RectTransform MaterialIconsRect;
    public GameObject PowerUpTweenInstance;
    public GameObject BoostBannerPrefab;
    public List<GameObject> MaterialIcons = new List<GameObject>();
    public List<GameObject> BoostRainbowEffects = new List<GameObject>();
    public List<ResourceTypeMaterialGameObject> ResourceTypeGameObjectList = new List<ResourceTypeMaterialGameObject>();
    Dictionary<ResourceType, GameObject> ResourceTypeGameObjectDictionary = new Dictionary<ResourceType, GameObject>();
    /// <summary>
    /// One-shot flag so the rainbow effects and the boost banner fire only the first time the
    /// people goal is met.
    /// </summary>
    bool hasReachedCharacterGoal;


    // Start is called before the first frame update
    void Start()
    {
        foreach (var resourceMaterial in ResourceTypeGameObjectList)
        {
            // Dictionary.Add throws ArgumentException if two list entries share a resourceType.
            ResourceTypeGameObjectDictionary.Add(resourceMaterial.resourceType, resourceMaterial.resourceGameObjectInstance);
        }

        foreach (var material in MaterialIcons)
        {
            material.SetActive(false);
        }
    }


    void OnEnable()
    {
        CrazeManager.OnCatch += CrazeManager_OnCatch;
        // Refreshing on every enable shows values that changed while the scoreboard was disabled
        // and not listening.
        UpdateView();
    }

    void OnDisable()
    {
        CrazeManager.OnCatch -= CrazeManager_OnCatch;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTimer();
    }

    public void UpdateView()
    {
        MoonBitCounter.text = UIUtility.Suffixify((int)SaveData.Instance[ResourceType.moonbit]);
        PeopleCounter.text = SingletonBehaviour<CrazeManager>.Instance.numPeopleCaught.ToString();
        RewardCounter.text = SingletonBehaviour<CrazeManager>.Instance.numPeopleCaught.ToString();
        MaterialCounter.text = SingletonBehaviour<CrazeManager>.Instance.numMaterialsCaught.ToString();
        // Clamped at zero so overshooting the goal still reads 0. For example, a goal of 10 with
        // 12 caught gives max(0, -2) = 0.
        int peopleDiff = Math.Max(0, GameBalance.Instance.craze_num_ppl_to_catch - SingletonBehaviour<CrazeManager>.Instance.numPeopleCaught);
        PeopleProgress.text = peopleDiff.ToString();
        if (peopleDiff <= 0 && !hasReachedCharacterGoal)
        {
            foreach (var rainbow in BoostRainbowEffects)
            {
                rainbow.SetActive(true);
            }
            // The banner is parented to the scoreboard and destroyed 3 seconds after it is
            // spawned.
            Destroy(Instantiate(BoostBannerPrefab, transform.position, Quaternion.identity, transform), 3f);
            hasReachedCharacterGoal = true;
        }
        UpdateTimer();

    }

    void UpdateTimer()
    {
        // The "F1" format gives one decimal place, so 12.34 seconds shows as "12.3".
        CrazeTimer.text = SingletonBehaviour<CrazeManager>.Instance.remainingTime.ToString("F1");
    }

    void CrazeManager_OnCatch(CrazeManager.OnCatchPayload catchPayload)
    {
        // Kills any fill tween still running from an earlier catch so two tweens never fight over
        // fillAmount.
        DOTween.Kill("ScoreFillTween");
        // Multiplying by 1f forces float division. For example, 3 caught of a goal of 10 gives
        // 0.3, where integer division would give 0.
        float fillAmount = (SingletonBehaviour<CrazeManager>.Instance.numPeopleCaught * 1f) / (GameBalance.Instance.craze_num_ppl_to_catch * 1f);
        // OutBack overshoots the target slightly before settling, over half a second.
        fillBar.DOFillAmount(fillAmount, 0.5f).SetEase(Ease.OutBack).SetId("ScoreFillTween");

        if (catchPayload.resourceType != ResourceType.none)
        {
            if (ResourceTypeGameObjectDictionary.ContainsKey(catchPayload.resourceType))
            {
                // The pop-up icon spawns at the catch position under this transform and borrows
                // the sprite of the mapped scoreboard icon. The mapped icon is then switched on
                // and stays on.
                GameObject powerUpTweenInstance = Instantiate(PowerUpTweenInstance, catchPayload.worldPosition, Quaternion.identity, transform);
                Image powerUpImage = powerUpTweenInstance.GetComponent<Image>();
                powerUpImage.sprite = ResourceTypeGameObjectDictionary[catchPayload.resourceType].GetComponent<Image>().sprite;
                powerUpTweenInstance.SetActive(true);
                ResourceTypeGameObjectDictionary[catchPayload.resourceType].SetActive(true);
            }
                
        }
        UpdateView();
    }
}
