using System;
using System.Collections.Generic;
using DG.Tweening;
using Fentetix;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ExceptionPopup : UIScreenManager.UIScreen
{
    private const string emailTO = "mailto:support@helpdesk.example";
    public DOTweenAnimation MailShakeTween;
    public TextMeshProUGUI ExceptionTextArea;
    private string callstackText;
    /// <summary>
    /// Static, so one report per distinct callstack per app session, shared across popup instances.
    /// </summary>
    private static HashSet<string> callstackHistory = new HashSet<string>();

    public ExceptionPopup() : base()
    {
    }

    /// <summary>
    /// Exceptions can arrive on other threads; only the dedupe runs here, and the UI work is pushed
    /// to the main thread. The HashSet itself is not locked.
    /// </summary>
    public static void CreateExceptionPopup(string callstack)
    {
        if (callstackHistory.Contains(callstack))
        {
            return;
        }
        callstackHistory.Add(callstack);
        UnityMainThreadDispatcher.Instance().Enqueue(() => {
            // Setup runs as the queued modal's callback, since the screen component exists only
            // once the modal is actually shown.
            UIScreenManager.Instance.QueueModal(new UIPopupQueueData("ExceptionPopup", delegate {
                ExceptionPopup screenComponent = UIScreenManager.Instance.GetScreenComponent<ExceptionPopup>();
                if (null != screenComponent)
                {
                    screenComponent.SetupCallstack(callstack);
                }
            }));
        });
    }

    private void Start()
    {
        // Shakes the mail button after 2 s and then every 6 s; OnDestroy cancels it so the repeat
        // does not outlive the object.
        base.InvokeRepeating("RestartButtonShake", 2f, 6f);
    }

    private void RestartButtonShake()
    {
        this.MailShakeTween.DORestart(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        base.CancelInvoke();
    }

    public void SetupCallstack(string callstack)
    {
        this.callstackText = callstack;
        this.ExceptionTextArea.SetText(callstack);
    }

    public void OnEmail()
    {
        string str2 = "CoffeeCraze " + ScriptableSingleton<FentetixCoreData>.Instance.AppVersion + " : ExceptionReport";
        string str = "Exception Report on CC " + ScriptableSingleton<FentetixCoreData>.Instance.AppVersion + "\n\n";
        str = str + this.callstackText + "\n\n";
        str = str + "ID: " + SaveData.Instance.CustomID;
        str = str + "\nPFID: " + SaveData.Instance.playfabID;
        str = str + "\nDevice: " + SystemInfo.deviceModel;
        str = str + "\nOS: " + SystemInfo.operatingSystem;
        str = str + "\nQualityLvl: " + QualitySettings.GetQualityLevel();
        str = str + "\nBat: " + SystemInfo.batteryStatus + " : " + SystemInfo.batteryLevel;
        str = str + "\nProc: " + SystemInfo.processorType + " : " + SystemInfo.processorCount + " : " + SystemInfo.processorFrequency;
        str = str + "\nMem: " + SystemInfo.systemMemorySize;
        str = str + "\nGFXMem: " + SystemInfo.graphicsMemorySize;
        str = str + "\n";
        // EscapeURL encodes spaces as '+', which mail clients show literally in mailto links, so
        // they are swapped for %20.
        str2 = WWW.EscapeURL(str2).Replace("+", "%20");
        str = WWW.EscapeURL(str).Replace("+", "%20");
        string url = "mailto:support@helpdesk.example?subject=" + str2 + "&body=" + str;
        Application.OpenURL(url);
    }
}
