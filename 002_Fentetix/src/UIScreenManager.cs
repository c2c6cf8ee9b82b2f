/*
 * Manages the game's UI screens. Prefabs are loaded by name from Resources, instantiated once and
 * cached in loadedScreens. Show calls the screen's own Show, whose default path runs ShowHidden to
 * put the screen at the front of activeScreens and screenStacks. Index 0 of both lists is the
 * front screen, and HUD screens are shown but never tracked there. Hiding keeps a screen that has
 * a UISubcanvas alive but switched off, and destroys other screens through Remove. Popups queued
 * with QueueModal show one at a time whenever no modal is in front, re-checked after each hide and
 * removal.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIScreenManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the nested UIScreen members reach the manager only through this field.
    /// </summary>
    public static UIScreenManager Instance = null;
    public RectTransform uiRoot;

    // A click blocker that can be activated when a screen doesn't want
    // input to go to any other screen, but still receive input itself
    [SerializeField] GameObject screenBlocker;
    [SerializeField] string[] firstScreens;

    public string screenPrefabLocation = "UI/Screens";
    public RectTransform overLayer;
    public RectTransform[] orientationRescaleTransforms;
    public GameObject landscapeBlocker;
    public RectTransform landscapeModalRoot;
    public GameObject landscapeModalClickblocker;
    public Vector2 landscapeAnchor = new Vector2(0.4f, 1.0f);
    public Vector2 portraitAnchor = Vector2.one;

    /// <summary>
    /// Prefab cache keyed by asset name. loadedScreens holds the live instance per screen name, and
    /// loadedScreenNames keeps those names in load order for ClearStacks to walk.
    /// </summary>
    Dictionary<string, GameObject> loadedPrefabs = new Dictionary<string, GameObject>();
    Dictionary<string, UIScreen> loadedScreens = new Dictionary<string, UIScreen>();
    List<string> loadedScreenNames = new List<string>();
    /// <summary>
    /// ShowHidden keeps activeScreens and screenStacks in step, front first. The stack holds names,
    /// so BackToRoot and BackHidden can walk it by name.
    /// </summary>
    List<UIScreen> activeScreens = new List<UIScreen>();
    List<string> screenStacks = new List<string>();
    /// <summary>
    /// Used as a set: each key and its value are the same source name.
    /// </summary>
    Dictionary<string, string> clickBlockSources = new Dictionary<string, string>();
    Queue<UIPopupQueueData> m_popupQueue = new Queue<UIPopupQueueData>();
    /// <summary>
    /// Set by ClearScreen so that hides made while clearing modals don't pop the next queued popup
    /// in between.
    /// </summary>
    bool m_holdModalQueue = false;

    public UIScreen[] initScreens;

    public delegate void ScreenSwitchMethod(string p_screenName, bool p_isModal);
    public event ScreenSwitchMethod OnScreenChange;

    void Awake()
    {
        Instance = this;
        // Init screens are registered in Awake, before any Start runs, so firstScreens and other
        // callers find them already loaded. A duplicate name throws from Dictionary.Add.
        HandleInitScreens();
    }

    void Start()
    {
        if (firstScreens != null)
        {
            for (int i = 0; i < firstScreens.Length; i++)
            {
                Show(firstScreens[i]);
            }
        }
    }

    void HandleInitScreens()
    {
        for(int i=0; i<initScreens.Length; i++)
        {
            // This only warms the prefab cache; the scene instance itself is what gets registered
            // under its name.
            GetScreenPrefab(initScreens[i].name);
            loadedScreens.Add(initScreens[i].name, initScreens[i]);
            loadedScreenNames.Add(initScreens[i].name);
        }
    }

    void Update()
    {
        // Android back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // With a screen in front, Escape either sends the app home (root screen) or forwards
            // to the front screen's OnBack.
            if (activeScreens.Count > 0)
            {
                //Go to HomeScreen
                if (activeScreens[0].IsRootScreen)
                {
                    Fentetix.Android.SimulateHomeButtonPress();
                }
                else
                {
                    Back();
                }
            }
        }
    }

    GameObject GetScreenPrefab(string screenName)
    {
        // Failed loads are not cached, so a missing prefab is looked up in Resources again on
        // every call.
        if (loadedPrefabs.ContainsKey(screenName))
        {
            return loadedPrefabs[screenName];
        }
        UnityEngine.Object screenObj = Resources.Load(screenPrefabLocation + "/" + screenName);

        if (screenObj == null)
        {
            return null;
        }

        GameObject retObj = screenObj as GameObject;
        loadedPrefabs.Add(retObj.name, retObj);
        return retObj;
    }

    public bool HasActiveNonRootScreen()
    {
        for (int i = 0; i < activeScreens.Count; i++)
        {
            if (activeScreens[i].IsHud ||
                activeScreens[i].IsRootScreen)
            {
                continue;
            }
            return true;
        }
        return false;
    }

     UIScreen GetActiveScreen(string screenName)
    {
        for (int i = 0; i < activeScreens.Count; i++)
        {
            if (activeScreens[i].name == screenName)
            {
                return activeScreens[i];
            }
        }
        return null;
    }

    public UIScreen Show(string screenName)
    {
        // An active screen is not reshown: it only gets OnRegainActive and is returned. A missing
        // prefab or uiRoot yields null.
        if (GetActiveScreen(screenName) != null ||
            GetScreenPrefab(screenName) == null ||
            (uiRoot == null))
        {
            if (GetActiveScreen(screenName) != null)
            {
                GetActiveScreen(screenName).OnRegainActive();
                return GetActiveScreen(screenName);
            }
            return null;
        }

        UIScreen screen;
        // Reuses the cached instance and instantiates a new one only when nothing usable is
        // cached.
        if (!loadedScreens.ContainsKey(screenName))
        {
            screen = LoadScreen(screenName);
        }
        else if (null != loadedScreens[screenName])
        {
            screen = loadedScreens[screenName];
        }
        else
        {
            screen = LoadScreen(screenName);
        }

        if (null == screen)
        {
            return null;
        }

        // The default UIScreen.Show runs ShowHidden, which moves a non-HUD screen to index 0. The
        // previous front screen therefore sits at index 1 when it is told it lost the front.
        screen.Show();

        if (OnScreenChange != null) { OnScreenChange(screenName, screen.IsModal); }

        if (activeScreens.Count > 1)
        {
            activeScreens[1].OnLoseFrontScreen();
        }

        // Start time for the time-on-screen analytics logged in UIScreen.OnDestroy.
        screen.screenTime = Time.time;
        return screen;
    }

    public T Show<T>() where T : UIScreen
    {
        return Show<T>(String.Empty);
    }

    public T Show<T>(string screenName) where T : UIScreen
    {
        if (String.IsNullOrEmpty(screenName))
        {
            // The screen name defaults to the type name. For example, Show<UpgradePopup>() loads
            // "UI/Screens/UpgradePopup" with the default location. The cast below throws if that
            // screen's component is not a T.
            screenName = typeof(T).Name;
        }
        UIScreen result = Show(screenName);
        return (T)result;
    }

    public void DelayShow(string screenName)
    {
        StartCoroutine(DelayShowScreen(screenName));
    }

    IEnumerator DelayShowScreen(string screenName)
    {
        // Defers the show until the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        Show(screenName);
    }

    void ShowHidden(string screenName)
    {
        if (GetScreenPrefab(screenName) == null ||
            (uiRoot == null))
        {
            return;
        }

        // The indexer assumes the screen is already in loadedScreens, which Show ensures before
        // calling the screen's Show.
        UIScreen screen = loadedScreens[screenName];
        // HUD screens skip all stack bookkeeping and are only switched on further down.
        if (!screen.IsHud)
        {
            if (!screen.IsModal)
            {
                // regular screen cover over existing screens
                ClearScreen();
            }

            if (screen.IsRootScreen)
            {
                // switching roots -- clear!
                ClearStacks(screenName);
            }

            // Removing the old entries first keeps each name and screen in the lists once when a
            // screen returns to the front.
            if (screenStacks.Contains(screenName))
            {
                screenStacks.Remove(screenName);
            }
            if (activeScreens.Contains(screen))
            {
                activeScreens.Remove(screen);
            }

            activeScreens.Insert(0, screen);
            screenStacks.Insert(0, screenName);
        }

        screen.gameObject.SetActive(true);

        // Persistent screens never had their GameObject turned off, so re-enabling the subcanvas
        // is what actually makes them visible again.
        UISubcanvas subCanvas = screen.GetComponent<UISubcanvas>();
        if (null != subCanvas)
        {
            subCanvas.SetActiveState(true);
        }

        // Screens with an Animator get their "Intro" trigger on every show.
        if (screen.GetComponent<Animator>() != null)
        {
            screen.GetComponent<Animator>().SetTrigger("Intro");
        }
    }

    UIScreen LoadScreen(string screenName)
    {
        GameObject screenObj = GetScreenPrefab(screenName);

        if (null == screenObj)
        {
            return null;
        }

        GameObject instanceObj = Instantiate(screenObj);

        if (null == instanceObj)
        {
            return null;
        }

        UIScreen screen = instanceObj.GetComponent<UIScreen>();

        if (null == screen)
        {
            return null;
        }

        // 2D screens go under uiRoot, or overLayer when requested; passing false keeps their
        // RectTransform's local layout. Modals are moved last so they draw above their siblings.
        // 3D screens are parented under the manager.
        if (!screen.Is3D)
        {
            Transform uiTransform = uiRoot.transform;
            if(screen.UseOverlayer)
            {
                uiTransform = overLayer;
            }
            instanceObj.GetComponent<RectTransform>().SetParent(uiTransform, false);
            if (screen.IsModal)
            {
                instanceObj.transform.SetAsLastSibling();
            }
        }
        else
        {
            instanceObj.transform.SetParent(transform);
        }

        // Instantiate names the copy with a "(Clone)" suffix. Renaming it to the screen name lets
        // ScreenName and Remove find it under the same key as loadedScreens.
        instanceObj.name = screenName;

        // Every loaded screen starts hidden until ShowHidden switches it on.
        if (screen.IsPersistent)
        {
            // leaves subcanvas enabled, but turns off its content
            UISubcanvas subCanvas = screen.GetComponent<UISubcanvas>();
            if (null != subCanvas)
            {
                subCanvas.SetActiveState(false);
            }
        }
        else
        {
            instanceObj.SetActive(false);
        }

        loadedScreens.Add(screenName, screen);
        loadedScreenNames.Add(screenName);

        return screen;
    }

    public bool ScreenExistsInStack(string screenName)
    {
        // True for any loaded screen, whether or not its name is currently in screenStacks.
        return loadedScreens.ContainsKey(screenName);
    }
    public void Hide(string screenName)
    {
        Hide(screenName, null);
    }

    public void Hide(string screenName, Action hideCallback)
    {
        UIScreen screen = null;

        // Prefers the loaded instance and falls back to an active screen registered under no
        // loaded name.
        if (loadedScreens.ContainsKey(screenName))
        {
            screen = loadedScreens[screenName];
        }
        else
        {
            screen = GetActiveScreen(screenName);
        }

        if (null == screen)
        {
            // couldn't find the screen...
            return;
        }

        // HUD screens were never stacked, so only their visibility is handled.
        if (!screen.IsHud)
        {
            activeScreens.Remove(screen);

            // Drops the hidden screen's own name, wherever it sits in the stack.
            if (screenStacks.Count > 0)
            {
                screenStacks.Remove(screenName);
            }
        }

        // does this screen persist?
        UISubcanvas subCanvas = screen.GetComponent<UISubcanvas>();
        if (null != subCanvas)
        {
            subCanvas.SetActiveState(false);
        }
        else
        {
            // Screens without a UISubcanvas are destroyed, which also drops them from
            // loadedScreens.
            Remove(screen);
        }

        if (hideCallback != null)
        {
            hideCallback();
        }

        // A hide may uncover a non-modal front screen, letting the next queued popup appear.
        ProcessModalQueue();
    }

    public void Back()
    {
        if (activeScreens.Count > 0)
        {
            activeScreens[0].OnBack();
        }
    }

    public void BackToRoot()
    {
        // i stays 0. Each pass hides the front entry, whose default hide path takes its name off
        // screenStacks. The loop ends at the first root screen, which is shown again, or when the
        // stack is empty.
        int i = 0;
        while (screenStacks.Count > i)
        {
            bool isRoot = false;
            bool isModal = false;
            if (loadedScreens.ContainsKey(screenStacks[0]))
            {
                isRoot = loadedScreens[screenStacks[0]].IsRootScreen;
            }

            if (isRoot)
            {
                if (!isModal)
                {
                    Show(screenStacks[0]);
                }
                break;
            }

            UIScreen activeScreen = GetActiveScreen(screenStacks[0]);
            if (null != activeScreen)
            {
                activeScreen.Hide();
            }
            else
            {
                //screen no longer active. clear it from the stacks
                Hide(screenStacks[0]);
            }
        }
    }

    public string GetActiveScreenName()
    {
        if (activeScreens.Count > 0)
        {
            return activeScreens[0].ScreenName;
        }
        return string.Empty;
    }

    /// <summary>
    /// Searches from front to back and returns the first match, so a component on an overlay wins
    /// over the same type further down.
    /// </summary>
    public T GetScreenComponent<T>() where T : Component
    {
        if (activeScreens.Count == 0)
        {
            return null;
        }
        for (int i = 0; i < activeScreens.Count; i++)
        {
            T component = activeScreens[i].gameObject.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        return null;
    }

    public bool HasActiveScreenComponent<T>() where T : Component
    {
        return GetScreenComponent<T>() != null;
    }

    void BackHidden()
    {
        // With one entry or none this does nothing, so the last stacked screen cannot be backed
        // out of.
        if (screenStacks.Count > 1)
        {
            Hide(screenStacks[0], () =>
            {
                // The callback runs after the front screen is gone. A waiting popup takes
                // priority; otherwise the uncovered stack entry is shown again.
                if(m_popupQueue.Count > 0)
                {
                    ProcessModalQueue();
                }else
                {
                    Show(screenStacks[0]);
                }
            });
            
        }
    }

    void ClearStacks(string screenName)
    {
        // Only names are cleared here; ShowHidden stacks the root being shown again right after.
        screenStacks.Clear();

        // get rid of every other root and regular screen out there...
        // needs to look at what is being destroyed, and check the loaded lists
        for (int i = 0; i < loadedScreenNames.Count; i++)
        {
            if (!loadedScreenNames[i].Equals(screenName) &&
                loadedScreens.ContainsKey(loadedScreenNames[i]))
            {
                UIScreen screen = loadedScreens[loadedScreenNames[i]];
                if (!screen.IsHud &&
                    !screen.IsPersistent)
                {
                    // Remove drops the entry from loadedScreens but not from loadedScreenNames.
                    // With --i the same index is checked again, fails ContainsKey, and the loop
                    // moves on.
                    Remove(screen);
                    --i;
                }
            }
        }
    }

    void ClearScreen()
    {
        m_holdModalQueue = true;
        // The finally block lifts the queue hold even if a Hide throws.
        try
        {
            // Hides modals from the front until a non-modal screen is in front or nothing is left.
            while (activeScreens.Count > 0)
            {
                if (!activeScreens[0].IsModal)
                {
                    break;
                }
                if (activeScreens[0].IsModal)
                {
                    activeScreens[0].Hide();
                }
            }
        }
        finally
        {
            m_holdModalQueue = false;
        }
    }

    public void ClearModals()
    {
        if(activeScreens.Count <= 0)
        {
            return;
        }

        bool isModal = activeScreens[0].IsModal;
        // Example: with stack [A, B] and modal A in front, BackHidden hides A and reshows B. The
        // loop stops unless B is also modal.
        while(isModal)
        {
            if (screenStacks.Count > 1)
            {
                BackHidden();
            }
            else
            {
                activeScreens[0].Hide();
            }
            // Stops once no active screen is left.
            isModal = activeScreens.Count > 0 && activeScreens[0].IsModal;
        }
    }

    public void DestroyScreen(string screenName)
    {
        if (ScreenExistsInStack(screenName))
        {
            // Remove already destroys the GameObject and drops the loaded entry.
            UIScreen screen = loadedScreens[screenName];
            Remove(screen);
            Destroy(screen.gameObject);
        }
    }

    // a way for screens to block clicks, but still receive clicks themselves
    public void RegisterClickBlockSource(string clickBlockSource)
    {
        // Registering the same source twice keeps a single entry, so one unregister clears it.
        // Unregistering an unknown source is harmless.
        if (!clickBlockSources.ContainsKey(clickBlockSource))
        {
            clickBlockSources.Add(clickBlockSource, clickBlockSource);
        }
        SetClickBlock();
    }

    public void UnregisterClickBlockSource(string clickBlockSource)
    {
        clickBlockSources.Remove(clickBlockSource);
        SetClickBlock();
    }

    public int ClickBlockSourceCount()
    {
        return clickBlockSources.Count;
    }

    public void QueueModal(UIPopupQueueData p_modal)
    {
        m_popupQueue.Enqueue(p_modal);
        ProcessModalQueue();
    }

    private void ProcessModalQueue()
    {
        // Nothing is shown while ClearScreen holds the queue or while a modal is in front.
        // Otherwise exactly one popup is dequeued per call.
        if(m_popupQueue.Count > 0 && !m_holdModalQueue)
        {
            if (activeScreens.Count > 0 && activeScreens[0].IsModal)
            {
                return;
            }
            else
            {
                // The popup is dequeued before showing, so one that fails to show is dropped. Its
                // success callback runs only if that screen really ended up in front.
                UIPopupQueueData popUpData = m_popupQueue.Dequeue();
                Show(popUpData.screenName);

                if(GetActiveScreenName() == popUpData.screenName)
                {
                    if(popUpData.successCallback != null) popUpData.successCallback();
                }
            }
        }
    }

    void SetClickBlock()
    {
        bool isBlocking = clickBlockSources.Count > 0;
        if (screenBlocker != null)
        {
            screenBlocker.SetActive(isBlocking);
        }
    }

    public void DestroyAllScreens()
    {
        // Unity defers Destroy to the end of the frame, so the key iteration is not disturbed.
        // Each screen's OnDestroy later finds the collections already empty.
        foreach (string key in loadedScreens.Keys)
        {
            Destroy(loadedScreens[key].gameObject);
        }
        loadedScreens.Clear();
        loadedPrefabs.Clear();
        loadedScreenNames.Clear();
        screenStacks.Clear();
        activeScreens.Clear();
        m_popupQueue.Clear();
    }

    void Remove(UIScreen uiScreen)
    {
        // The dictionary entry is dropped only if it is missing or is this very instance, so
        // removing an old object never unregisters a newer screen with the same name.
        if (!loadedScreens.ContainsKey(uiScreen.gameObject.name) ||
            ReferenceEquals(loadedScreens[uiScreen.gameObject.name], uiScreen))
        {
            loadedScreens.Remove(uiScreen.gameObject.name);
            if (screenStacks.Contains(uiScreen.name))
            {
                screenStacks.Remove(uiScreen.name);
            }
        }
        if (activeScreens.Contains(uiScreen))
        {
            activeScreens.Remove(uiScreen);
        }
        if (activeScreens.Count > 0)
        {
            // Whatever is now in front is told that it regained the front.
            activeScreens[0].OnRegainFrontScreen();
        }
        Destroy(uiScreen.gameObject);
        ProcessModalQueue();
    }

    public void HandleSwipe(int direction = 0)
    {
        // Needs at least one active screen, since index 0 throws on an empty list.
        activeScreens[0].HandleTouchSwipe(direction);
    }

    /// <summary>
    /// Base class for every managed screen. The serialized flags are set per prefab and read by the
    /// manager to decide stacking, parenting, initial visibility and whether ClearStacks destroys
    /// the screen.
    /// </summary>
    public abstract class UIScreen : MonoBehaviour
    {
        [SerializeField]
        bool isModal;

        [SerializeField]
        bool isRootScreen;

        [SerializeField]
        bool isHud;

        [SerializeField]
        bool is3D;

        [SerializeField]
        bool isPersistent; // will get set to Deactivated via. UISubcanvas, not activated/deactivated via. SetActive

        [SerializeField]
        bool useOverlayer;

        public float screenTime;

        public string ScreenName { get { return gameObject.name; } }

        public bool IsModal { get { return isModal; } }
        public bool IsRootScreen { get { return isRootScreen; } }
        public bool IsHud { get { return isHud; } }
        public bool Is3D { get { return is3D; } }
        public bool IsPersistent { get { return isPersistent; } }

        public bool UseOverlayer { get { return useOverlayer; } }

        /// <summary>
        /// Unregisters on any destruction, including one started outside the manager, then logs the
        /// seconds since screenTime.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (Instance != null)
            {
                Instance.Remove(this);
            }

            float timeSpent = Time.time - screenTime;

            if (timeSpent > 0) Analytics.LogEvent(AnalyticsEvent.MenuScreenTime, new Dictionary<string, object> { { "content", ScreenName.ToString() }, { "value", (Time.time - screenTime) } });
        }

        public void RemoveSelf()
        {
            if (Instance != null)
            {
                Instance.Remove(this);
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// The default path into ShowHidden, which is where the manager stacks and activates the
        /// screen.
        /// </summary>
        public virtual void Show()
        {
            Instance.ShowHidden(ScreenName);
        }

        public virtual void Hide()
        {
            Instance.Hide(ScreenName);
        }

        public virtual void Hide(Action hideCallback)
        {
            Instance.Hide(ScreenName, hideCallback);
        }

        /// <summary>
        /// The default back behaviour pops this screen off the stack through BackHidden.
        /// </summary>
        public virtual void OnBack()
        {
            Instance.BackHidden();
        }

        public virtual void OnRegainActive()
        {
        }

        public virtual void OnLoseFrontScreen()
        {
        }

        // New front screen that we might want to know when we're not active...
        public virtual void OnRegainFrontScreen()
        {
        }

        // Allows page turning on flipbook screens.
        public virtual void HandleTouchSwipe(int p_direction = 0)
        {

        }
    }
}
