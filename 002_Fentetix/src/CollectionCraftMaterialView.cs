/*
 * Shows how much of one material, MatType, the player holds against what a wearable's current cost
 * requires, as "held/required" text with a checkmark when the requirement is covered. The view
 * hides itself when there is no wearable or cost, or when the requirement is below 1.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Coffee.UIExtensions;

public class CollectionCraftMaterialView : MonoBehaviour
{
	public ResourceType MatType;
	public GameObject emptyRoot;
	public GameObject filledRoot;
	public GameObject iconRoot;
	public GameObject CompleteCheckmark;
	public TextMeshProUGUI AssetCountText;
	public UIShadow blueprintShadow;

	/// <summary>
	/// Prefix for a covered count; the partial prefix below is used otherwise, and the ending
	/// string closes both tags and adds the "/" before the required amount.
	/// </summary>
	private static readonly string craftMatCompleteStr = "<color=#56b66e><b>";
	private static readonly string craftMatPartialStr = "<color=#c14140><b>";
	private static readonly string craftMatEndingStr = "</b></color>/";

	public void SetupView(WearableData wData)
	{
		if (wData != null && wData.cost != null)
		{
			if (wData.GetCurrentMaterialCost(MatType) < 1)
			{
				this.gameObject.SetActive(false);
			}
			else
			{
				this.gameObject.SetActive(true);
				int count = 0;

				// Blueprints are counted per wearable and show that wearable's icon; other
				// materials use the overall material count.
				if (MatType == ResourceType.blueprint)
				{
					count = CraftingController.GetBlueprintCount(wData);
					Image temp = iconRoot.GetComponent<Image>();

					if (null != temp)
					{
						temp.sprite = SpriteDataMapping<WearableIcons>.Instance.GetIcon(wData.name);

						if (wData.name == "kanyeshades")
						{
							if (blueprintShadow != null)
							{
								blueprintShadow.enabled = true;
							}
						}
					}
				}
				else
				{
					count = CraftingController.GetMaterialCount(MatType);
				}

				// For example, 3 held against 5 required gives the partial prefix and no
				// checkmark.
				if (count >= wData.GetCurrentMaterialCost(MatType))
				{
					CompleteCheckmark.SetActive(true);
					AssetCountText.text = craftMatCompleteStr + count.ToString() + craftMatEndingStr + wData.GetCurrentMaterialCost(MatType).ToString();
				}
				else
				{
					AssetCountText.text = craftMatPartialStr + count.ToString() + craftMatEndingStr + wData.GetCurrentMaterialCost(MatType).ToString();
					CompleteCheckmark.SetActive(false);
				}
			}
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
}
