using System.Collections;
using DG.Tweening;
using Fentetix;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class LoadingScreen : MonoBehaviour
{
    public CanvasGroup fadeGroup;
    public CanvasGroup loadingTextGroup;

    public UnityEvent OnSaveDataLoaded;

    public TextMeshProUGUI PlayerIDTxt;
    public TextMeshProUGUI AppVersionTxt;
    public TextMeshProUGUI BuildNumberTxt;

    private Coroutine m_loadingRoutine;

    //absolutely stops physics from state start to state finish, or else physics events will queue up and freeze the game.
    void Awake()
    {
        // Nothing in this class turns simulation back on.
        Physics.autoSimulation = false;
        Physics2D.autoSimulation = false;
    }

    void Start()
    {

        var loadTween = loadingTextGroup.DOFade(1, 1);
        loadTween.Pause();
        // Loops -1 times as a yoyo, pulsing the text between its current alpha and fully visible
        // every second.
        loadTween.SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCirc).SetId("loadingScreen");
        loadTween.Play();

        AppVersionTxt.text = "Version: " + ScriptableSingleton<FentetixCoreData>.Instance.AppVersion;
        BuildNumberTxt.text = "Build: " + PlatformController.GetAppBuildNumber();

        StartCoroutine(StartLoad());
    }

    IEnumerator StartLoad()
    {
        CanvasController.ResetCanvasDefs();
        CameraController.ResetCameraDefs();
        SpineAssetCache.Instance.ResetAllCache();
        Resources.UnloadUnusedAssets();

        // Waits a frame after resetting canvas, camera and cache state so GameLogic initialises
        // against the cleared state.
        yield return new WaitForEndOfFrame();

        yield return StartCoroutine(GameLogic.Init());

        yield return new WaitForEndOfFrame();

        yield return StartCoroutine(GameLogic.Instance.StartLoadProcess());

        //Wait for save data to be loaded
        while (!GameLogic.saveLoaded)
            yield return null;

        if (!string.IsNullOrEmpty(SaveData.Instance.playfabID))
        {
            PlayerIDTxt.text = "Player ID: " + SaveData.Instance.playfabID;
        }

        //Wait for cloud save to be checked
        while (!GameLogic.cloudSaveChecked)
            yield return null;

        // Set again after the cloud check, since the ID may only be known or may change once cloud
        // save is resolved.
        if (!string.IsNullOrEmpty(SaveData.Instance.playfabID))
        {
            PlayerIDTxt.text = "Player ID: " + SaveData.Instance.playfabID;
        }

        //Load Shop Data
        yield return StartCoroutine(GameLogic.Instance.LoadShopData());

        //Generate cache for all spine assets so they only have to regenerate their sprite renderers, materials etc. when they spawn
        SpineAssetCache.Instance.GenerateSpineCache(CharacterType.Customer.ToString(), CharacterType.Customer);
        SpineAssetCache.Instance.GenerateSpineCache(CharacterType.Employee.ToString(), CharacterType.Employee);

        // Stops the looping loading-text pulse by its id; the tween loops forever and would keep
        // running otherwise.
        DOTween.Kill("loadingScreen");

        // Subscribed before the scene load starts so the main scene's start event can reach
        // GameLogic.
        SceneController.OnMainSceneStart += GameLogic.LoadingSceneComplete;
        SceneController.Instance.LoadScene("MainScene");
        var tweenTime = 0.5f;
        fadeGroup.DOFade(1, tweenTime);
    }
}
