/*
 * Shows a task's progress bar, hidden unless the task is in progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskView : MonoBehaviour
{
    public CanvasGroup progressBarCG;
    public Image fillBar;

    TaskModel m_data;

    public void AssignModel(TaskModel p_model)
    {
        m_data = p_model;
        UpdateView();
    }

    public void UpdateView()
    {
        // There is no null check, so AssignModel must run first.
        if (m_data.taskState != TaskState.InProgress)
        {
            progressBarCG.alpha = 0;
            return;
        }

        progressBarCG.alpha = 1;

        fillBar.fillAmount = m_data.progressPercent;
    }
}
