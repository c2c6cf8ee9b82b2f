/// <summary>
/// Runs one task that pauses during the craze and, when it finishes, restarts only while the
/// assigned shop has an automated cashier.
/// </summary>
public class MarketerController : BaseController
{
    private TaskModel m_task = new TaskModel();

    private ShopData m_parentShop;

    private bool m_isCraze; // should be handled by base controller, but it isn't

    public MarketerController()
    {
        this.m_task.OnComplete += OnTaskFinish;
    }

    public TaskModel task
    {
        get
        {
            return this.m_task;
        }
    }

    public void AssignShop(ShopData parentShop)
    {
        this.m_parentShop = parentShop;
    }

    public override void Update(float p_time)
    {
        base.Update(p_time);

        if (!m_isCraze)
        {
            // During the craze the task is not updated, so its progress is held, not reset.
            this.m_task.Update(p_time);
        }
    }

    public override void EnterCoffeeCraze()
    {
        base.EnterCoffeeCraze();
        m_isCraze = true;
    }

    public override void ExitCoffeeCraze()
    {
        base.ExitCoffeeCraze();
        m_isCraze = false;
    }

    private void OnTaskFinish()
    {
        // Without an assigned shop, the task stays stopped once it finishes.
        if (this.m_parentShop != null && this.m_parentShop.cashierAutomated)
        {
            this.m_task.StartTask();
        }
    }
}
