/*
 * Runs the first-time marketing sign: a click starts the marketer controller's task, pauses the
 * sign's shine and plays a sound, and the shine resumes when that task completes. The completion
 * handler is attached only while enabled.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class MarketingManagerUnlockView : MonoBehaviour
{
    [BoxGroup("Layout")]
    public GameObject FTESignRoot;
    [BoxGroup("Layout")]
    public CanvasGroup FTESignCG;
    [BoxGroup("Layout")]
    public GameObject ManagerUnlockOutline;
    public UIEffectFillHelper SignShine;
    public TaskView SignMarketingTaskView;

    void OnEnable()
    {
        GameScreen.Instance.marketerController.task.OnComplete += OnSignMarketingComplete;
    }

    void OnDisable()
    {
        GameScreen.Instance.marketerController.task.OnComplete -= OnSignMarketingComplete;
    }

    public void OnSignClick()
    {
        // Once the shop's cashier is automated, a click only hides the sign.
        if (SaveData.CurrentShop.cashierAutomated == true)
        {
            FTESignRoot.SetActive(false);
            return;
        }
        GameScreen.Instance.marketerController.task.StartTask();
        SignShine.DisableFillTween();
        AudioController.Play("fte_marketing");
    }

    private void OnSignMarketingComplete()
    {
        SignShine.EnableFillTween();
    }
}
