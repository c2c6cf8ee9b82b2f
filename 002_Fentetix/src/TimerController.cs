/*
 * Runs named repeating timers on one persistent MonoBehaviour and keeps them in a static
 * dictionary. Subscribing gets or creates the entry, adds the callback once and starts a
 * coroutine. That coroutine invokes every subscriber, waits the interval while calling the
 * optional tick action each frame, and repeats until isRunning is cleared. Whichever call creates
 * an entry fixes its interval and time mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TimerController : SingletonBehaviour<TimerController>
{
	//dictionary of running timers
	public class TimerClass
	{
		public List<Action> ListOfActions;
		public Boolean isRunning;
		public Coroutine timerInstance;
		public float interval;
		public bool shouldUseRealSeconds;
		public Action onTickAction;

		/// <summary>
		/// Null is ignored, so a tick action can be replaced here but not cleared.
		/// </summary>
		public void SetOnTick(Action actionToCall){
			if (actionToCall != null) {
				this.onTickAction = actionToCall;
			}
		}
	}
	/// <summary>
	/// Entries are never removed, so a stopped timer keeps its subscribers for RestartTimer.
	/// </summary>
	static Dictionary<string, TimerClass> timers = new Dictionary<string, TimerClass>();

	public TimerController() : base(){
	}

	protected override void Awake ()
	{
		base.Awake ();
		// Keeps the timer coroutines alive across scene loads.
		DontDestroyOnLoad (base.gameObject);
	}

	/// <summary>
	/// This overload creates entries with interval 1 in scaled time, while the interval overloads
	/// default to real seconds. A later call with those defaults for the same name therefore does
	/// not match and is dropped.
	/// </summary>
	public static void SubscribeToTimer(string timerName, Action callback){
		TimerClass timer = _getOrCreateTimer(timerName);

		if(!timer.ListOfActions.Contains(callback))
		{
			timer.ListOfActions.Add(callback);
		}


		if(!timer.isRunning)
		{
			Instance._startTimer(timerName);
		}
	}

	//subscribe to a timer
	public static void SubscribeToTimer(string timerName, float intervalInSeconds, Action intervalCallback, float startDelaySeconds = 0, bool realSeconds = true)
	{
		// A delayed subscription registers only after the wait in _delayAdd ends.
		if (startDelaySeconds == 0) {
			Instance._addStartTimer (timerName, intervalInSeconds, realSeconds, intervalCallback, null);
		} else {
			Instance.StartCoroutine (Instance._delayAdd (timerName, startDelaySeconds, intervalInSeconds, realSeconds, intervalCallback, null));
		}
	}

	public static void SubscribeToTimer(string timerName, float intervalInSeconds, Action intervalCallback, Action onUpdateCallback, float startDelaySeconds = 0, bool realSeconds = true)
	{
		if (startDelaySeconds == 0) {
			Instance._addStartTimer (timerName, intervalInSeconds, realSeconds, intervalCallback, onUpdateCallback);
		} else {
			Instance.StartCoroutine (Instance._delayAdd (timerName, startDelaySeconds, intervalInSeconds, realSeconds, intervalCallback, onUpdateCallback));
		}		
	}

	//is the timer running?
	public static bool IsRunning(string timerName){
		if (timers.ContainsKey(timerName)) {
			return timers [timerName].isRunning;
		}
		return false;
	}

	//stops the timer
	public static void Stop(string timerName){
		Instance._stopTimer(timerName);
	}

	public static void RestartTimer(string timerName){
		Instance._startTimer(timerName);
	}

	//unsubscribe to a timer
	public static void UnsubscribeToTimer(string timerName, Action callback)
	{
		if (timers.ContainsKey(timerName)) {
			timers[timerName].ListOfActions.Remove(callback);
		}

	}

	/// <summary>
	/// Stop halts the timer for every subscriber, not only for this callback.
	/// </summary>
	public static void StopAndUnsubscribe(string timerName, Action callback)
	{
		Stop (timerName);
		UnsubscribeToTimer (timerName, callback);
	}

	IEnumerator _delayAdd(string timerName, float delayInterval, float interval, bool realSeconds, Action callback, Action onTickCallback){
		
		if (!realSeconds) {
			yield return StartCoroutine (CoroutineUtil.WaitforSecondsEnumerator (delayInterval));
		} else {
			yield return StartCoroutine (CoroutineUtil.WaitForRealSecondsEnumerator (delayInterval));
		}

		_addStartTimer (timerName, interval, realSeconds, callback, onTickCallback);
	}

	void _addStartTimer(string timerName, float interval, bool realSeconds, Action intervalCallback, Action onUpdateCallback){
		TimerClass timer = _getOrCreateTimer (timerName, interval, realSeconds);
		//uh oh, we have two timers with the same name, ignore if interval / useRealSeconds doesnt match
		if (timer.interval != interval || timer.shouldUseRealSeconds != realSeconds) {
			return;
		}

		//set other stuff onto this template if needed
		if (onUpdateCallback != null) {
			timer.SetOnTick (onUpdateCallback);
		}

		SubscribeToTimer (timerName, intervalCallback);
		_getOrCreateTimer(timerName);
	}

	//gets or creates a timer with the given parameters (need to provide default ones upon creation)
	static TimerClass _getOrCreateTimer(string timerName, float interval = 1f, bool realSeconds = false){
		if(!timers.ContainsKey(timerName))
		{
			TimerClass timer = new TimerClass();
			timer.ListOfActions = new List<Action>();
			timer.interval = interval; 
			timer.shouldUseRealSeconds = realSeconds;
			timers.Add(timerName, timer);
			return timer;
		}

		return timers[timerName];
	}

	//starts the provided timer
	void _startTimer(string timerName)
	{
		if(timers.ContainsKey(timerName))
		{
			if(!timers[timerName].isRunning)
			{
				TimerClass timer = timers[timerName];
				timer.isRunning = true;
				// The handle is kept so _stopTimer can stop this coroutine.
				timer.timerInstance = StartCoroutine(_timerCallbackManager(timerName));
			}
		}
		//problem, no timer with that name exists
		else {
		}
	}

	void _stopTimer(string timerName){
		if (timers.ContainsKey (timerName)) {
			TimerClass timer = timers [timerName];
			// Clearing the flag lets _startTimer start the timer again and makes IsRunning report
			// false.
			timer.isRunning = false;
			if (timer.timerInstance != null) {
				StopCoroutine (timer.timerInstance);
			}
		}
	}

	//calls the functions in the dictionary in a loop
	IEnumerator _timerCallbackManager(string timerName)
	{
		// Subscribers run before each wait, so with interval 2 and timeScale 1 they fire about 0,
		// 2 and 4 seconds after starting.
		while(timers[timerName].isRunning)
		{
			if (timers.ContainsKey (timerName)) {
				for (int i = 0; i < timers [timerName].ListOfActions.Count; i++) {
					if (timers [timerName].ListOfActions [i] != null) {
						timers [timerName].ListOfActions [i].Invoke ();
					}
				}
				float interval = timers [timerName].interval;
				if (timers [timerName].shouldUseRealSeconds) {
					yield return StartCoroutine (_waitForRealSecondsEnumerator (interval, timers[timerName]));
				} else {
					yield return StartCoroutine (_waitforSecondsEnumerator (interval, timers[timerName]));
				}
			}
		}
		yield break;
	}

	//wait for unscaled time.
	IEnumerator _waitForRealSecondsEnumerator(float time, TimerClass timerStruct){
		float start = Time.realtimeSinceStartup;
		// Unscaled wait: a time of 3 lasts 3 real seconds at any Time.timeScale.
		while (Time.realtimeSinceStartup < start + time) {
			if (timerStruct.onTickAction != null) {
				timerStruct.onTickAction.Invoke ();
			}
			yield return null;
		}
	}
	//wait for time.
	IEnumerator _waitforSecondsEnumerator(float time, TimerClass timerStruct){
		float start = Time.realtimeSinceStartup;
		// Scaled wait measured in real time: a time of 2 at timeScale 0.5 lasts 4 real seconds,
		// and timeScale is reread each frame.
		while (Time.realtimeSinceStartup < start + time / Time.timeScale) {
			if (timerStruct.onTickAction != null) {
				timerStruct.onTickAction.Invoke ();
			}
			yield return null;
		}
	}
}
