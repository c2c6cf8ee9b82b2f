/*
 * Panel for choosing a wearable for one outfit slot. Awake takes the authored anchors as the
 * left-side placement and mirrors them for the right side. ShowView places the panel by slot, sets
 * the slot icon and name, loads the owned items for that slot into the scroll list, and slides and
 * fades the parts in. CloseView turns off input and fades the panel out. EquipViewOpen and
 * CurrentSlot record the open state for other code.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DresserEquipView : MonoBehaviour
{
    [BoxGroup("Layout")]
    public CanvasGroup rootCG;
    [BoxGroup("Layout")]
    public CanvasGroup backgroundDismissCG;
    [BoxGroup("Layout")]
    public GameObject noItemsInfo;
    [BoxGroup("Layout")]
    public RectTransform rootRect;
    [BoxGroup("Layout")]
    public RectTransform equipDismissBtnRect;
    [BoxGroup("Layout")]
    public RectTransform equipBtnRect;
    [BoxGroup("Layout")]
    public Image slotIcon;
    [BoxGroup("Layout")]
    public Image equipBtnDisabledTint;
    [BoxGroup("Layout")]
    public TextMeshProUGUI slotName;

    [BoxGroup("Ref")]
    public EquipScrollController scollController;
    [BoxGroup("Ref")]
    public Sprite[] slotSprites;

    public bool EquipViewOpen;

    public Slot CurrentSlot;

    private Vector2 leftMinAnchors;
    private Vector2 leftMaxAnchors;
    private Vector2 rightMinAnchors;
    private Vector2 rightMaxAnchors;

    void Awake()
    {
        rootCG.blocksRaycasts = backgroundDismissCG.blocksRaycasts = false;
        rootCG.alpha = 0;

        leftMinAnchors = rootRect.anchorMin;
        leftMaxAnchors = rootRect.anchorMax;
        // Mirrors across the centre: anchors 0.05 to 0.45 on x become 0.55 to 0.95, and y is kept.
        rightMinAnchors = new Vector2(1.0f - leftMaxAnchors.x, leftMinAnchors.y);
        rightMaxAnchors = new Vector2(1.0f - leftMinAnchors.x, leftMaxAnchors.y);
    }

    public void CloseView()
    {
        rootCG.blocksRaycasts = backgroundDismissCG.blocksRaycasts = false;
        EquipViewOpen = false;

        rootCG.DOFade(0, 0.25f);
    }

    public void ShowView(Slot s)
    {
        // Head and leg use the left anchors, torso and foot the right; any other slot keeps
        // whatever anchors were set last.
        if (s == Slot.head || s == Slot.leg)
        {
            rootRect.anchorMin = leftMinAnchors;
            rootRect.anchorMax = leftMaxAnchors;
        }
        else if (s == Slot.torso || s == Slot.foot)
        {
            rootRect.anchorMin = rightMinAnchors;
            rootRect.anchorMax = rightMaxAnchors;
        }

        // slotSprites must be ordered by the Slot enum's integer values.
        slotIcon.sprite = slotSprites[(int)s];
        slotName.text = s.ToString();
        equipBtnDisabledTint.enabled = true;

        scollController.SetData(WearableManager.Instance.ownedSlotDataLists[s]);
        // Reads the list that SetData has just assigned, so the empty-state note matches the owned
        // items.
        noItemsInfo.SetActive(scollController._data.Count < 1);

        rootCG.blocksRaycasts = backgroundDismissCG.blocksRaycasts = true;
        rootCG.alpha = 0;

        // Each part starts a little below its place and slides up, with delays of 0, 0.1 and
        // 0.15s.
        rootRect.anchoredPosition = new Vector2(0, -30);
        equipDismissBtnRect.anchoredPosition = new Vector2(0, -5);
        equipBtnRect.anchoredPosition = new Vector2(0, -5);
        rootRect.DOAnchorPos(Vector2.zero, 0.25f);
        equipDismissBtnRect.DOAnchorPos(Vector2.zero, 0.25f).SetDelay(0.1f);
        equipBtnRect.DOAnchorPos(Vector2.zero, 0.25f).SetDelay(0.15f);

        rootCG.DOFade(1, 0.4f);

        CurrentSlot = s;
        EquipViewOpen = true;

    }
}
