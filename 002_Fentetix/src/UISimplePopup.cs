/*
 * Opens a localized message popup with as many buttons as the options ask for, up to the number
 * the prefab holds. Each Spawn overload builds a SimplePopupOptions, shows the popup screen and
 * passes the options to ApplyOptions, which sets the texts, icon, close controls, buttons and
 * opening sound. The static TransitionOut looks up the shown instance and starts its transition
 * helper. It is also attached as the listener for buttons that should close the popup.
 */
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISimplePopup : UIScreenManager.UIScreen
{
	public class SimplePopupOptions
	{
		public bool enableClose;

		public string titleTerm;

		public string descTerm;

		public string openSFX;

		public Sprite iconSprite;

		public SimpleButtonOptions[] buttonOptions;
	}

	public Localize titleLoc;

	public Localize descriptionLoc;

	public Image icon;

	public UISimpleButton[] buttons;

	public Button backgroundDismissButton;

	public GameObject closeButton;

	public TransitionHelper helper;

	/// <summary>
	/// The shortcut overloads give a single button carrying the callback and no close controls.
	/// </summary>
	public static UISimplePopup Spawn(string p_titleTerm, string p_descTerm, Action p_callback, string p_openSFX = "open_menu")
	{
		SimplePopupOptions options = new SimplePopupOptions
		{
			titleTerm = p_titleTerm,
			descTerm = p_descTerm,
			openSFX = p_openSFX,
			buttonOptions = new SimpleButtonOptions[1]
			{
				new SimpleButtonOptions
				{
					callback = p_callback
				}
			}
		};
		return Spawn(options);
	}

	public static UISimplePopup Spawn(string p_titleTerm, string p_descTerm, Sprite p_icon, Action p_callback, string p_openSFX = "open_menu")
	{
		SimplePopupOptions options = new SimplePopupOptions
		{
			titleTerm = p_titleTerm,
			descTerm = p_descTerm,
			iconSprite = p_icon,
			openSFX = p_openSFX,
			buttonOptions = new SimpleButtonOptions[1]
			{
				new SimpleButtonOptions
				{
					callback = p_callback
				}
			}
		};
		return Spawn(options);
	}

	public static UISimplePopup Spawn(SimplePopupOptions options)
	{
		UISimplePopup uISimplePopup = SpawnPopup();
		uISimplePopup.ApplyOptions(options);
		return uISimplePopup;
	}

	public static void TransitionOut()
	{
		UISimplePopup screenComponent = UIScreenManager.Instance.GetScreenComponent<UISimplePopup>();
		if (null != screenComponent)
		{
			screenComponent.helper.TransitionOut();
		}
	}

	public void ApplyOptions(SimplePopupOptions options)
	{
		titleLoc.SetTerm(options.titleTerm);
		descriptionLoc.SetTerm(options.descTerm);
		// A null sprite hides the icon object.
		if (null == options.iconSprite)
		{
			icon.gameObject.SetActive(false);
		}
		else
		{
			icon.sprite = options.iconSprite;
		}
		// Close controls are only switched on here; with enableClose false they keep their prefab
		// state.
		if (options.enableClose)
		{
			backgroundDismissButton.interactable = true;
			closeButton.SetActive(true);
		}
		// Without button options, the first button becomes a plain close button: its listeners are
		// cleared, TransitionOut is added and the other buttons are hidden.
		if (options.buttonOptions == null || options.buttonOptions.Length == 0)
		{
			buttons[0].gameObject.SetActive(true);
			buttons[0].button.onClick.RemoveAllListeners();
			buttons[0].button.onClick.AddListener(TransitionOut);
			for (int i = 1; i < buttons.Length; i++)
			{
				buttons[i].gameObject.SetActive(false);
			}
		}
		else
		{
			for (int j = 0; j < options.buttonOptions.Length; j++)
			{
				// Options beyond the number of buttons are ignored. Example: three options and two
				// buttons show both buttons and drop the third option.
				if (j < buttons.Length)
				{
					buttons[j].gameObject.SetActive(true);
					buttons[j].ApplyOptions(options.buttonOptions[j]);
					if (options.buttonOptions[j].doClosePopup)
					{
						buttons[j].button.onClick.AddListener(TransitionOut);
					}
				}
			}
			// Buttons past the option count are hidden; with more options than buttons this loop
			// does not run.
			for (int k = options.buttonOptions.Length; k < buttons.Length; k++)
			{
				buttons[k].gameObject.SetActive(false);
			}
		}
		// A null or empty openSFX plays no sound; the shortcut overloads default to "open_menu".
		if (!string.IsNullOrEmpty(options.openSFX))
		{
			AudioController.Play(options.openSFX);
		}
	}

	private static UISimplePopup SpawnPopup()
	{
		return UIScreenManager.Instance.Show<UISimplePopup>("SimplePopup");
	}
}
