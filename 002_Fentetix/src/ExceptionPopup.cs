/*
 * Shows an error's call stack in a modal and lets the player mail it to support.
 * CreateExceptionPopup hands the queueing of the modal to the main-thread dispatcher, so the UI
 * work runs on Unity's main thread. When the modal opens, its callback passes the stack to
 * SetupCallstack, which stores it for OnEmail. OnEmail builds a subject and a body with the app
 * version, player IDs and device details, URL-escapes both and opens them as a mail link.
 */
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
    /// Static, so each distinct call stack text queues at most one popup while the set lives;
    /// repeats return before anything is queued.
    /// </summary>
    private static HashSet<string> callstackHistory = new HashSet<string>();

    public ExceptionPopup() : base()
    {
    }

    public static void CreateExceptionPopup(string callstack)
    {
        if (callstackHistory.Contains(callstack))
        {
            return;
        }
        callstackHistory.Add(callstack);
        UnityMainThreadDispatcher.Instance().Enqueue(() => {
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
        // The mail button shake first restarts 2 s after Start and then every 6 s.
        base.InvokeRepeating("RestartButtonShake", 2f, 6f);
    }

    private void RestartButtonShake()
    {
        this.MailShakeTween.DORestart(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Cancels the repeating shake invoke together with the base cleanup.
        base.CancelInvoke();
    }

    public void SetupCallstack(string callstack)
    {
        this.callstackText = callstack;
        this.ExceptionTextArea.SetText(callstack);
    }

    public void OnEmail()
    {
        string subject = "CoffeeCraze " + ScriptableSingleton<FentetixCoreData>.Instance.AppVersion + " : ExceptionReport";
        string body = "Exception Report on CC " + ScriptableSingleton<FentetixCoreData>.Instance.AppVersion + "\n\n";
        body = body + this.callstackText + "\n\n";
        body = body + "ID: " + SaveData.Instance.CustomID;
        body = body + "\nPFID: " + SaveData.Instance.playfabID;
        body = body + "\nDevice: " + SystemInfo.deviceModel;
        body = body + "\nOS: " + SystemInfo.operatingSystem;
        body = body + "\nQualityLvl: " + QualitySettings.GetQualityLevel();
        body = body + "\nBat: " + SystemInfo.batteryStatus + " : " + SystemInfo.batteryLevel;
        body = body + "\nProc: " + SystemInfo.processorType + " : " + SystemInfo.processorCount + " : " + SystemInfo.processorFrequency;
        body = body + "\nMem: " + SystemInfo.systemMemorySize;
        body = body + "\nGFXMem: " + SystemInfo.graphicsMemorySize;
        body = body + "\n";
        // EscapeURL turns spaces into '+', which would show as literal plus signs in a mail link,
        // so each is changed to %20; a real plus was already escaped as %2B and is left alone.
        subject = WWW.EscapeURL(subject).Replace("+", "%20");
        body = WWW.EscapeURL(body).Replace("+", "%20");
        string url = "mailto:support@helpdesk.example?subject=" + subject + "&body=" + body;
        Application.OpenURL(url);
    }
}
