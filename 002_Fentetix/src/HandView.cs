/*
 * Moves a hand UI element up and down between station levels as its controller moves or returns,
 * and tilts its inner view when the controller's state changes. AssignData must be called first:
 * it stores the controller, draws once and subscribes to state changes, and Update then redraws
 * every frame. Held character views are kept oldest first: attaching parents a view to the attach
 * point, and detaching hands back the oldest. The hand image and drone are hidden while the craze
 * event is active.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HandView : MonoBehaviour
{
    public RectTransform selfRectTransform;
    public RectTransform characterAttachPoint;
    public RectTransform viewRectTransform;
    public float startOffset;
    public float  stationOffset;
    public float stationDistance = 165;

    public Image handImage;

    public GameObject DroneGameObject;

    public CanvasGroup fadeGroup;
    
    HandController m_data;
    
    System.Collections.Generic.List<CharacterView> m_heldCharacters = new System.Collections.Generic.List<CharacterView>();

    public void AssignData(HandController p_data)
    {
        m_data = p_data;

        UpdateView();

        // Each call adds another handler and does not remove one added earlier.
        m_data.OnStateChange += OnStateChange;
    }

    public void UpdateView()
    {
        if (m_data == null) return;

        handImage.enabled = !CrazeManager.Instance.IsCrazeEventActive();
        DroneGameObject.SetActive(!CrazeManager.Instance.IsCrazeEventActive());
        switch (m_data.state)
        {
            case HandState.Moving:
            case HandState.Returning:
                // Levels are shifted by one, so level 0 sits one station above the base and
                // stationOffset applies only when the shifted level is at least 1.
                int currLevel = m_data.currentLevel + 1;
                int targetLevel = m_data.targetLevel + 1;
                float currentY = ((float) currLevel * stationDistance) + (currLevel >= 1 ? stationOffset : 0);
                float targetY = ((float) targetLevel * stationDistance) + (targetLevel >= 1 ? stationOffset : 0);

                // With stationDistance 165, stationOffset 0, current level 1, target level 3 and
                // progress 0.5, the y values are 330 and 660 and the result is 495 plus
                // startOffset.
                float resultY = Mathf.Lerp(currentY, targetY, m_data.task.progressPercent) + startOffset;

                Vector3 vector = selfRectTransform.anchoredPosition3D;
                vector.y = resultY;
                selfRectTransform.anchoredPosition3D = vector;
                break;

            case HandState.Unloading:
                break;
        }
    }

    void Update()
    {
        UpdateView();

        if(m_data != null && m_data.state == HandState.Idle)
        {
            const float speed = 4f;
            const float amplitute = 0.001f;

            // Adds a small sine step to the current world position each frame instead of setting a
            // fixed offset from a base.
            Vector3 currentPosition = transform.position;
            gameObject.transform.position = new Vector3(currentPosition.x,
                currentPosition.y + amplitute * Mathf.Sin(speed *Time.time), currentPosition.z);
        }
    }

    public void AttachCharacter(CharacterView p_cv)
    {
        if (null == p_cv)
        {
            return;
        }

        m_heldCharacters.Add(p_cv);
        p_cv.AttachToTransform(characterAttachPoint);
    }

    /// <summary>
    /// Returns the oldest held view, or null if none are held; the view is not reparented here.
    /// </summary>
    public CharacterView DetachCharacter()
    {
        if(m_heldCharacters.Count > 0)
        {
            var current = m_heldCharacters[0];
            m_heldCharacters.RemoveAt(0);
            return current;
        }

        return null;
    }

    public int AttachedCharacterCount
    {
        get
        {
            return m_heldCharacters.Count;
        }
    }

    void OnStateChange()
    {
        if (m_data == null) return;

        // Returning tilts the view 90 degrees about z and Idle turns it back, each over 2.3
        // seconds with an elastic ease; other states start no tween.
        switch (m_data.state)
        {
            case HandState.Returning:
                viewRectTransform.DOLocalRotate(new Vector3(0, 0, 90), 2.3f).SetEase(Ease.OutElastic); ;
                break;
            case HandState.Idle:
                viewRectTransform.DOLocalRotate(Vector3.zero, 2.3f).SetEase(Ease.OutElastic); ;
                break;
        }
    }
}
