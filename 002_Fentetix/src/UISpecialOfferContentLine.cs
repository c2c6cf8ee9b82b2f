/*
 * Holds references to the icon, count and description of one special-offer row.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISpecialOfferContentLine : MonoBehaviour
{
	public Image icon;
	public TextMeshProUGUI countText;
	public TextMeshProUGUI descriptionText;
}
