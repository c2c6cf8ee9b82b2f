/*
 * Lets code subscribe to OnLoginEvent, which PFAuthController raises after each successful PlayFab
 * login.
 */
using System;
using PlayFab.ClientModels;
using UnityEngine;
using Fentetix;

public static class LoginController
{
    public static Action OnLoginEvent;

    public static void SignalOnLoginEvent()
    {
        if (OnLoginEvent != null) OnLoginEvent();
    }
}
