using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Fentetix;
using I2.Loc;
using UnityEngine.UI;

public class SceneController : SingletonBehaviour<SceneController>
{
	static string DefaultLoadingSceneName = "LoadingScene";
	static string DefaultMainSceneName = "MainScene";

	//current loading scene to prevent double events
	static string CurrentSceneLoading = string.Empty;
	static string CurrentSceneActive = string.Empty;

	//fires on all scenes started
	public static Action<string> OnSceneStart;
	//fires only when the main scene is started
	public static Action OnMainSceneStart;

	public SceneController() : base(){}

	protected override void Awake()
	{

		// Persists across scene loads so the load coroutine is not destroyed by the Single-mode
		// load it starts.
		DontDestroyOnLoad(gameObject);
		base.Awake();
	}

	//when the app comes to the foreground or is out of view
	void OnApplicationPause(bool pauseState)
	{

		//google app open ads
		if (FentetixCoreData.Instance.EnableAds)
		{
			// Forwards every pause and resume to the ad source when ads are on.
			AdsController.AdSource.HandleApplicationPause(pauseState); //on or off the display of ads
		}
	}

	//load empty scene and then load the given mapsection
	public void LoadScene(string sceneName)
	{

		//sanity check
		if (string.IsNullOrEmpty(sceneName)) {return;}

		//check if we are already loading a scene
		if (!string.IsNullOrEmpty(CurrentSceneLoading)) {
			return;
		}
		//also check if we are trying to load the scene already there
		if (CurrentSceneActive == sceneName) {
			return;
		}

		CurrentSceneLoading = sceneName;
		// Marked active before loading ends, so asking for the same scene again in the meantime is
		// ignored.
		CurrentSceneActive = sceneName;

		// Single mode unloads every other scene.
		AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
		StartCoroutine(loadSceneAsync(operation,sceneName,onSceneLoadComplete));
	}

	IEnumerator loadSceneAsync(AsyncOperation asyncOperation, string sceneName, Action<string> callBack)
	{

		//while loading wait for completion
		while (!asyncOperation.isDone)
		{
			yield return null;
		}

		if (callBack != null) {
			callBack (sceneName);
		}
	}
		
	//called when our loading scene is loaded already
		private void onSceneLoadComplete(string sceneLoaded)
	{
		//reset the value
		CurrentSceneLoading = string.Empty;

		//event for portrait scene det.
		if (OnSceneStart != null){
			OnSceneStart(sceneLoaded);
		}

		//event for main scene being loaded
		if (sceneLoaded == DefaultMainSceneName){
			if (OnMainSceneStart != null) {
				OnMainSceneStart ();
			}
		}
	}

	public void ReloadWithLoadingScene()
	{
		// Sets the value to null rather than empty; IsNullOrEmpty in LoadScene treats both as
		// idle.
		CurrentSceneLoading = null; //reset the value
		CurrentSceneActive = DefaultLoadingSceneName;
		// Synchronous load, so no completion events fire; callers can use
		// InvokeMainSceneLoadEvent.
		SceneManager.LoadScene(DefaultLoadingSceneName, LoadSceneMode.Single);
	}

	public void InvokeMainSceneLoadEvent()
	{
		// Fires the main-scene event before OnSceneStart, the opposite order to
		// onSceneLoadComplete.
		if (OnMainSceneStart != null) {
			OnMainSceneStart ();
		}
		if (OnSceneStart != null) {
			OnSceneStart (DefaultMainSceneName);
		}
	}
}
