/*
 * Applies a SimpleButtonOptions set to a button: its sprite, colors, localization term and click
 * callback.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SimpleButtonOptions
{
	public Sprite buttonSprite;
	public Color buttonColor = Color.white;

	public Color textColor = Color.white;
	public string localizeString = "POPUPS/REACT_OK";

	public Action callback;
	public bool doClosePopup = true;
}

public class UISimpleButton : MonoBehaviour
{
	public Image buttonImage;
	public TextMeshProUGUI mainText;
	public Localize textLoc;

	public Button button;

	public void ApplyOptions(SimpleButtonOptions options)
	{
		if (options == null)
			return;

		// A null sprite keeps the current one, but the colors and term are always overwritten.
		if (null != options.buttonSprite)
		{
			buttonImage.sprite = options.buttonSprite;
		}

		buttonImage.color = options.buttonColor;
		mainText.color = options.textColor;
		textLoc.SetTerm(options.localizeString);

		// Clearing the listeners first means that reapplying options replaces the previous
		// callback instead of adding another.
		button.onClick.RemoveAllListeners();
		if (options.callback != null)
		{
			button.onClick.AddListener(() => { options.callback(); });
		}
	}
}
