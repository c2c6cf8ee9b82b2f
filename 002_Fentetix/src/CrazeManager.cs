/*
 * Runs the craze event. StartCoffeeCraze either restarts an existing crane event, or sets up the
 * game screen, spawns the crane event object and starts the timer and crane movement once the
 * cranes have moved in. remainingTime is set from the base duration and can be extended.
 * EndCoffeeCraze raises OnCrazeEnd, restores the normal menu and screen, clears the active flag
 * and drops the crane object, so the next start spawns a new one. Catches are counted in
 * numPeopleCaught, which is copied into CrazeEventEndResultInstance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

public class CrazeManager : SingletonBehaviour<CrazeManager>
{
    //
    //INSPECTOR REFERENCES
    //
    public UnityEvent OnCrazeReady;        // Pre-Craze
    public UnityEvent OnCrazeEnd;
    public GameObject CrazeEventGameObject;    
    public GameObject ScoreboardPrefab;
    public GameObject CrazeConveyorPrefab;
    public GameObject[] PowerUpPrefabs;


    //
    //PRIVATE REFERENCES
    //
    private GameObject eventInstance;
    private GameObject ScoreboardInstance;
    private CraneEventScript craneEventScript;
    private float chargeUpIntervalSeconds = 1f;
    public float ChargeUpPercent;
    public float SecondsRemain;
    public OutfitParameter ZombieOutfitParameter;
    public List<OutfitParameterReagentMapping> ReagentOutfits = new List<OutfitParameterReagentMapping>();
    public List<Transform> AllCrazeCharacters = new List<Transform>();
    public GameObject PowerUpEffectPrefab;
    /// <summary>
    /// Filled in Start from PowerUpPrefabs and keyed by each prefab's power-up type. Two prefabs of
    /// the same type make Add throw.
    /// </summary>
    private Dictionary<PowerUp, GameObject> PowerUpGameObjectDictionary = new Dictionary<PowerUp, GameObject>();

    private Coroutine m_timerRoutine;
    private Coroutine m_waveCountdownRoutine;

    private bool b_crazeEventActive;

    public CrazeEventEndResult CrazeEventEndResultInstance = new CrazeEventEndResult();

    private int currentCharactersCaughtForPowerUp;

    private int _peopleCaught;
    public int numPeopleCaught
    {
        get { return _peopleCaught; }
        set {
            _peopleCaught = value;
            CrazeEventEndResultInstance.PeopleCaught = _peopleCaught;
        }
    }

    /// <summary>
    /// Can go negative: with a target of 20 and 23 caught it gives -3.
    /// </summary>
    public int RemainingCatches => GameBalance.Instance.craze_num_ppl_to_catch - numPeopleCaught;

    private int currentWaveCurrentSpawned = 0;

    private Coroutine m_blinkImageRoutine;

    public float remainingTime {get; private set;}

    private void Start()
    {
        if (PowerUpPrefabs != null) {
            foreach(var item in PowerUpPrefabs) {
                // Each prefab is expected to carry a PowerUpScript so that its type can be read.
                var powerUp = item.GetComponent<PowerUpScript>();
                PowerUpGameObjectDictionary.Add(powerUp.PowerUpType, item);
            }
        }
    }

    public void SpawnPowerUpEffect(PowerUp powerUpToSpawn) {
        var newBanner = Instantiate(PowerUpEffectPrefab, UIScreenManager.Instance.overLayer);
        var banner = newBanner.GetComponent<BannerScript>();
        banner.CurrentPowerUp = powerUpToSpawn;
        // The banner is destroyed 5 seconds after it spawns.
        Destroy(newBanner, 5f);
    }

    public static event Action<OnCatchPayload> OnCatch;
    public struct OnCatchPayload
    {
        public ResourceType resourceType;
        public Vector3 worldPosition;
    }
    
    public bool IsCrazeEventActive()
    {
        return b_crazeEventActive;
    }

    public void StartCoffeeCraze()
    {
        b_crazeEventActive = true;
        // An existing crane script means the event object is still present, so it is reinitialized
        // and its state machine restarted instead of spawning again. The timer is not reset in
        // this branch.
        if (craneEventScript != null)
        {
            craneEventScript.InitEvent();
            craneEventScript.CraneRestartStateMachine();
        }
        else
        {
            var gameScreen = GameScreen.Instance;
            gameScreen.SetupCoffeeCraze();
            MainGUI.ShowMenu(MainGUIConfig.Header);
            SpawnCranes();
            // The timer and crane movement start only in this callback, once the cranes are in
            // place.
            craneEventScript.MoveCranesIntoScene(() => { StartTimerAndMovement(); });
        }
    }

    public void ButtonPressTutorial()
    {
        StartTimerAndMovement();
    }

    private void StartTimerAndMovement() {
        RecordsController.IncrementRecord(CoffeeRecord.CrazeEventsPlayed);
        // Each start resets the time to the base duration, discarding any extension added by
        // IncreaseCrazeEvent.
        remainingTime = GameBalance.Instance.craze_base_event_duration;
        craneEventScript.StartCraneMovement();
    }

    public void IncreaseCrazeEvent(float secondsToAdd)
    {
        remainingTime += secondsToAdd;
    }

    public void EndCoffeeCraze()
    {
        OnCrazeEnd.Invoke();
        StartCoroutine(endCoffeeCraze());
    }

    private IEnumerator endCoffeeCraze()
    {
        craneEventScript.EndEvent();
        UIScreenManager.Instance.GetScreenComponent<RootScreen>().ClearOverride();
        MainGUI.ShowMenu(MainGUIConfig.NormalConfig);
        
        var gameScreen = GameScreen.Instance;
        if (null != gameScreen) {
            gameScreen.EndCoffeeCraze();
        }
        
        b_crazeEventActive = false;
        // The crane object is destroyed after 3 seconds, but the reference is cleared at once, so
        // a following StartCoffeeCraze takes the spawning branch.
        Destroy(craneEventScript.transform.gameObject, 3f);
        craneEventScript = null;
        // The music track is chosen by the last shop id followed by _music.
        AudioController.PlayMusic(SaveData.Instance.lastShopID + "_music");
        yield return null;
    }

    private IEnumerator DoCoffeeCraze() {
        float lastTime = Time.time;
        while(true) {
            // Subtracts the Time.time elapsed since the last frame, so the countdown follows
            // scaled game time.
            float delta = Time.time - lastTime;
            remainingTime -= delta;

            lastTime = Time.time;
            if (remainingTime <= 0) {
                EndCoffeeCraze();
                // Stops the routine held in m_timerRoutine, which must be this routine for the
                // loop to end.
                StopCoroutine(m_timerRoutine);
                m_timerRoutine = null;
            }

            yield return null;
        }
    }

    private void SpawnScoreBoard()
    {
        ScoreboardInstance = Instantiate(ScoreboardPrefab, UIScreenManager.Instance.overLayer);
        // Starts the scoreboard 100 units higher, then tweens it to a y of 0 over one second.
        ScoreboardInstance.transform.position = new Vector3(ScoreboardInstance.transform.position.x, ScoreboardInstance.transform.position.y +100f, ScoreboardInstance.transform.position.z);
        ScoreboardInstance.transform.DOMoveY(0, 1f, false);
    }

    private void SpawnCranes()
    {
        GameScreen gameScreen = GameScreen.Instance;
        eventInstance = Instantiate(CrazeEventGameObject, CanvasController.CanvasDefinitions[CanvasController.CanvasType.Craze].transform);
        craneEventScript = eventInstance.GetComponent<CraneEventScript>();
        craneEventScript.SpawnCrane();
    }

    public int numMaterialsCaught;

    public class CrazeEventEndResult
    {
        /// <summary>
        /// Reset by Clear, and also written by the numPeopleCaught setter.
        /// </summary>
        public int PeopleCaught = 0;
        public Dictionary<ResourceType, int> ResourceTypeResults = new Dictionary<ResourceType, int>();

        public void Clear()
        {
            PeopleCaught = 0;
            ResourceTypeResults.Clear();
        }
    }
}
