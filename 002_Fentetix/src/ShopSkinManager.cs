/*
 * Holds the current shop skin and raises OnSkinChange whenever it is set. The skin is set either
 * directly or, by name, after an asynchronous Resources load under SKIN_PATH.
 */
using System;
using UnityEngine;

public static class ShopSkinManager
{
	public const string SKIN_PATH = "ScriptableObject/ShopSkinData/";

	public static event System.Action<ShopSkinData> OnSkinChange;

	public static ShopSkinData currSkin { get; private set; }

	public static void _SetSkinString(string s, System.Action callback = null) {
		var rr = Resources.LoadAsync<ShopSkinData>(SKIN_PATH + s);
		rr.completed += (UnityEngine.AsyncOperation obj) => {
			_SetCurrSkin(rr.asset as ShopSkinData);
			
			// The callback runs only after the OnSkinChange listeners have seen the new skin.
			if (callback != null) callback();
		};
	}

	public static void _SetCurrSkin(ShopSkinData data)
	{
		currSkin = data;

		if(OnSkinChange != null)
		{
			OnSkinChange(currSkin);
		}
	}
}
