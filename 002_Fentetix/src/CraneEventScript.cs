/*
 * Runs a timed claw-crane mini-game on UI transforms with DOTween, using a state field plus
 * UnityEvents that listeners react to. InitEvent resets the turns and countdown and draws a
 * weighted prize group. The crane bobs vertically until the first tap switches to a looping
 * horizontal sweep; the second tap stops it, spends a turn and fires a catch event.
 * CraneCheckItems moves an overlapping prize into the claw, and CraneRestartStateMachine returns
 * the claw and either resumes movement or, with no turns left, shows CraneGamePopup in try-again
 * mode.
 */
using DG.Tweening;
using Fentetix;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CraneEventScript : MonoBehaviour
{
    public enum CraneState
    {
        VerticalMovement, HoriztonalMovement, Catching, OutOfTime
    }

    /// <summary>
    /// Taps advance this state from VerticalMovement to HoriztonalMovement to Catching; only
    /// CraneRestartStateMachine sets it back to VerticalMovement.
    /// </summary>
    private CraneState CurrentState = CraneState.VerticalMovement;

    // Basic UnityEvents for each state 

    public UnityEvent CraneStartCatch;
    public UnityEvent CraneEndCatch;
    public UnityEvent CraneRestart;
    public UnityEvent OnCraneOpen;
    public UnityEvent OnCraneCatch;
    public UnityEvent OnCraneTimeOut;
    public UnityEvent OnCraneVerticalMovementStart;
    public UnityEvent OnCraneGameCleanUp;
    // animation related events
    [Header("Animation Events")]
    public UnityEvent CraneStartCatchHit;

    [Header("UI Event")]
    public UnityEvents.I OnCraneCountUpdate;
    public UnityEvents.F OnCraneTimer;
    public UnityEvents.F OnCraneTimerPercent;

    [Header("Crane Game ")]
    public GameObject CraneInstance;
    public Transform CraneStartPosition;
    public Transform ConveyorTop;
    public Transform ConveyorBottom;
    public Transform PrizeCatcher;
    public Image PrizeCatcherImage;
    public Transform ClawTransform;
    public Transform ClawMaxRightTransform;
    public Transform ClawMaxLeftTransform;
    public Transform ClawIndividual;
    public Transform TimerTransform;
    [Header("HitBox")] public RectTransform CatchHitBox;
    [Header("Item Spawn")]
    public List<Structs.WeightedGameObjectStruct> weightedSpawnGroups = new List<Structs.WeightedGameObjectStruct>();
    /// <summary>
    /// Prizes still available to catch; the first one in this list that the hit box overlaps is the
    /// one taken, so list order decides ties.
    /// </summary>
    public List<CrazeSpawnItem> droppedItems = new List<CrazeSpawnItem>();
    public CanvasGroup ItemGroup;
    // Tweeners 
    Sequence craneSequence;
    /// <summary>
    /// Every StartCraneMovement call adds a tweener here, and TogglePauseOfCrane flips all of them
    /// together.
    /// </summary>
    List<Tweener> CraneMovementTweeners = new List<Tweener>();
    //Miscellaneous 
    int currentTurnCounter;
    float currentTimerValue;
    float timeStamp;
    /// <summary>
    /// Never reassigned in this class, so the claw always returns to its local origin.
    /// </summary>
    Vector3 initialClawLocalPosition = new Vector3();
    private CrazeSpawnItem caughtItem;
    /// <summary>
    /// Ensures OnCraneTimeOut fires at most once per InitEvent.
    /// </summary>
    private bool hasTimerEnded = false;
    private float timerYposition = 0;

    void Start()
    {
        // Saved once so ShowTimer can bring the timer back after HideTimer has moved it to world y
        // = -10.
        timerYposition = TimerTransform.position.y;
        InitEvent();
    }
    public void InitEvent()
    {

        ShowTimer();
        currentTurnCounter = GameBalance.Instance.crane_start_turns;
        currentTimerValue = GameBalance.Instance.crane_timer;
        hasTimerEnded = false;
        StartTimer();
        // Prizes left over from an earlier round are kept; a new group is drawn only when the list
        // is empty.
        if (droppedItems.Count < 1)
        {
            SpawnWeightedDrops();
        }
    }
    public void SpawnWeightedDrops()
    {


        int totalWeight = 0;
        GameObject spawnItem = null;

        foreach (var kvp in weightedSpawnGroups)
        {
            totalWeight += kvp.weight;
        }

        // Integer Range excludes the upper bound, so the draw falls in 0..totalWeight-1. Example
        // with weights 5, 3 and 2: a draw of 7 fails the first entry, drops to 2 and lands in the
        // second. With no entries or a zero total, spawnItem stays null and SetActive throws.
        int randomNumber = UnityEngine.Random.Range(0, totalWeight);

        foreach (var kvp in weightedSpawnGroups)
        {
            if (randomNumber < kvp.weight)
            {
                spawnItem = kvp.gameObject;
                break;
            }

            randomNumber -= kvp.weight;
        }
        spawnItem.SetActive(true);
        droppedItems.Clear();
        var itemList = spawnItem.GetComponentsInChildren<CrazeSpawnItem>();
        // Children are added in reverse hierarchy order, so when prizes overlap, the later child
        // is found first.
        for (int i = 0; i < itemList.Length; i++)
        {
            droppedItems.Add(itemList[itemList.Length - 1 - i]);
        }


    }
    public void EndEvent()
    {
        OnCraneGameCleanUp.Invoke();
    }
    public void DropItemOnPlatform()
    {
        if (caughtItem != null)
        {
            // Reparented so the prize travels with the catcher tween below.
            caughtItem.transform.SetParent(PrizeCatcher.transform);
            caughtItem.transform.position = PrizeCatcher.transform.position;
        }
        caughtItem.SetShadow(true);
        // After a 1 s delay the catcher rises to the conveyor top over 1 s; then the prize fades
        // out and loses its shadow.
        PrizeCatcher.transform.DOMoveY(ConveyorTop.position.y, 1f).OnComplete(() => { caughtItem.FadeImageOut(); caughtItem.SetShadow(false); }).SetDelay(1f);

    }
    public void MoveCraneLeft()
    {
        ClawTransform.DOMoveX(ClawMaxLeftTransform.position.x, 2f);
    }
    public void MoveCraneBottom()
    {
        CraneInstance.transform.DOMoveY(ConveyorBottom.position.y, 2f);
    }
    public void SpawnCrane()
    {
        CraneInstance.SetActive(true);
    }
    public void StartTimer()
    {
        timeStamp = UnityEngine.Time.time;
        // PauseTimer stops the timer through the "crane_timer" key; CheckTimer measures elapsed
        // time from timeStamp instead of counting callbacks.
        TimerController.SubscribeToTimer("crane_timer", 1f, null, CheckTimer);
    }
    void CheckTimer()
    {

        currentTimerValue -= UnityEngine.Time.time - timeStamp;
        // Clamping with the value as its own maximum only floors it at 0. Example: with
        // crane_timer 60 and 15 s left, listeners get 15 and then 0.25 as the percent.
        currentTimerValue = Mathf.Clamp(currentTimerValue, 0, currentTimerValue);
        timeStamp = UnityEngine.Time.time;
        OnCraneTimer.Invoke(currentTimerValue);


        OnCraneTimerPercent.Invoke((currentTimerValue / GameBalance.Instance.crane_timer));

        if (currentTimerValue <= 0)
        {
            // The timeout only fires while the crane is still moving; in Catching the tap has
            // already paused the timer.
            if(CurrentState==CraneState.HoriztonalMovement || CurrentState==CraneState.VerticalMovement)
            {
                if(!hasTimerEnded)
                {
                    hasTimerEnded = true;
                    PauseTimer();
                    HideTimer();
                    OnCraneTimeOut.Invoke();
                }
            }
        }
    }
    public void PauseTimer()
    {
        TimerController.Stop("crane_timer");
    }
    public void HideTimer()
    {
        TimerTransform.DOMoveY(-10f, 2f);
    }
    public void ShowTimer()
    {
        TimerTransform.DOMoveY(timerYposition, 1f);
    }
    public void MovePrizeCatcherToCatch()
    {
        PrizeCatcher.transform.DOMoveY(ClawIndividual.transform.position.y, .5f);
    }
    void MoveCraneToPrizeCatcher()
    {
        // OnCraneOpen fires only once the claw reaches the catcher's x position.
        ClawTransform.transform.DOMoveX(PrizeCatcher.transform.position.x, 2f).OnComplete(() => OnCraneOpen.Invoke());

    }
    public void MoveCranesIntoScene(Action OnComplete)
    {
        var startposition = CraneStartPosition.position.y;
        // The callback is optional and runs when the crane reaches the conveyor bottom after 1 s.
        CraneInstance.transform.DOMoveY(ConveyorBottom.position.y, 1f).OnComplete(() =>
        {
            if(OnComplete != null)
            {
                OnComplete();
            }
        });

    }

    public void MoveCraneOutOfScene()
    {
        CraneInstance.transform.DOMoveY((ConveyorBottom.position.y - 10f), 2f);
        PrizeCatcherImage.DOFade(0f, 1f);
        ItemGroup.DOFade(0f, 1f);
    }


    public void StartCraneMovement()
    {
        // The tween is speed-based, so craze_crane_base_speed is in units per second rather than a
        // duration; the yoyo loop repeats until paused.
        CraneMovementTweeners.Add(CraneInstance.transform.DOMoveY(ConveyorTop.position.y, GameBalance.Instance.craze_crane_base_speed).SetSpeedBased(true).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear));
        OnCraneVerticalMovementStart.Invoke();
    }

    public void OnCraneTapped()
    {
        if (CurrentState == CraneState.VerticalMovement)
        {
            CurrentState = CraneState.HoriztonalMovement;
            // Pauses the vertical tweeners; the toggle in CraneRestartStateMachine resumes them,
            // so the two calls must stay paired.
            TogglePauseOfCrane();
            StartHorizontalTween();
        }
        else if (CurrentState == CraneState.HoriztonalMovement)
        {
            CrazeSpawnItem underNeathItem = GetItemUnderneath();

            CurrentState = CraneState.Catching;
            craneSequence.TogglePause();
            // An empty spot or a successful TryToGetItem starts the normal catch; otherwise the
            // hit event fires instead. A turn is spent either way.
            if (underNeathItem == null || underNeathItem.TryToGetItem())
            {
                CraneStartCatch.Invoke();
            }
            else
            {
                CraneStartCatchHit.Invoke();
            }
            currentTurnCounter--;
            OnCraneCountUpdate.Invoke(currentTurnCounter);
            PauseTimer();
            HideTimer();

        }
        else if (CurrentState == CraneState.Catching)
        {

        }




    }
    /// <summary>
    /// Read-only check used at the catching tap; CraneCheckItems repeats the same overlap test and
    /// also takes the item.
    /// </summary>
    public CrazeSpawnItem GetItemUnderneath()
    {
        RectTransform eachRect;
        foreach (CrazeSpawnItem item in droppedItems)
        {
            eachRect = item.transform as RectTransform;

            if (CatchHitBox.Overlaps(eachRect))
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// Takes the first overlapping prize into the claw and removes it from droppedItems so it
    /// cannot be caught again. The catcher and claw then move toward each other; if nothing
    /// overlaps, it goes straight to CraneEndCatch.
    /// </summary>
    public void CraneCheckItems()
    {
        bool foundItem = false;
        CrazeSpawnItem foundCrazeSpawnItem = null;
        RectTransform eachRect;
        foreach (CrazeSpawnItem item in droppedItems)
        {
            eachRect = item.transform as RectTransform;

            if (CatchHitBox.Overlaps(eachRect))
            {
                // SetParent with false keeps local values, so the world position is set explicitly
                // on the next line.
                item.transform.SetParent(ClawIndividual, false);
                item.transform.position = ClawIndividual.position;
                foundCrazeSpawnItem = item;
                foundItem = true;
                caughtItem = item;
                caughtItem.SetShadow(false);
                break;
            }
        }

        if (foundCrazeSpawnItem != null)
        {
            droppedItems.Remove(foundCrazeSpawnItem);
        }

        if (foundItem)
        {
            MovePrizeCatcherToCatch();
            MoveCraneToPrizeCatcher();
            OnCraneCatch.Invoke();
        }
        else
        {
            EndCraneCatch();
        }
    }
    public void EndCraneCatch()
    {
        CraneEndCatch.Invoke();
    }
    public void CraneRestartStateMachine()
    {
        OnCraneCountUpdate.Invoke(currentTurnCounter);
        // Listeners get the turn count again, and the claw returns over 1 s; the state changes
        // only once that tween completes.
        ClawTransform.DOLocalMove(initialClawLocalPosition, 1f).SetSpeedBased(false).SetEase(Ease.Linear).OnComplete(() =>
        {
            // With no turns left the popup opens in try-again mode, and the crane stays paused in
            // Catching.
            if (currentTurnCounter <= 0)
            {
                UIScreenManager.Instance.Show<CraneGamePopup>().Show(true);
            }
            else
            {
                TogglePauseOfCrane();
                OnCraneVerticalMovementStart.Invoke();
                CurrentState = CraneState.VerticalMovement;
                CraneRestart.Invoke();
            }

        });
    }
    void TogglePauseOfCrane()
    {
        foreach (Tweener eachTween in CraneMovementTweeners)
        {
            if (eachTween != null)
            {
                eachTween.TogglePause();
            }
        }
    }
    void StartHorizontalTween()
    {
        craneSequence = DOTween.Sequence();
        var startPoint = ClawTransform.position;
        // The sweep goes right to ClawMaxRightTransform, then left to ClawMaxLeftTransform, then
        // back to where the tap happened; Restart looping is seamless because the last leg ends at
        // startPoint.
        var middlePoint = new Vector3(ClawMaxRightTransform.position.x, ClawTransform.position.y, ClawTransform.position.z);
        var endPoint = new Vector3(ClawMaxLeftTransform.position.x, ClawTransform.position.y, ClawTransform.position.z);
        // The first leg takes half the x distance in seconds, e.g. 4 units takes 2 s; the other
        // two legs take 1 s each whatever their length.
        float distance = Mathf.Abs(startPoint.x - middlePoint.x);

        craneSequence.Append(ClawTransform.DOMove(middlePoint, distance / 2f).SetEase(Ease.Linear));
        craneSequence.Append(ClawTransform.DOMove(endPoint, 1f).SetEase(Ease.Linear));
        craneSequence.Append(ClawTransform.DOMove(startPoint, 1f).SetEase(Ease.Linear));
        craneSequence.SetLoops(-1, LoopType.Restart);
    }

    public void ShowResultsScreen()
    {
        // Opens the claim popup only when a prize was caught; otherwise nothing happens.
        if (caughtItem != null)
        {
            UIScreenManager.Instance.Show<ClaimPopup>().Show(caughtItem, "crane_collect");
        }
        else
        {
        }
    }
}
