using UnityEngine;

/// <summary>
/// Craze power-up banner; shows the child object of the power-up it announces. CrazeManager
/// destroys it after a few seconds.
/// </summary>
public class BannerScript : MonoBehaviour
{
    /// <summary>
    /// One entry per PowerUp value, in enum order.
    /// </summary>
    public GameObject[] powerUpRoots = new GameObject[0];

    private PowerUp m_currentPowerUp;

    public PowerUp CurrentPowerUp
    {
        get { return m_currentPowerUp; }
        set
        {
            m_currentPowerUp = value;
            for (int i = 0; i < powerUpRoots.Length; i++)
            {
                if (powerUpRoots[i] != null)
                {
                    powerUpRoots[i].SetActive(i == (int)value);
                }
            }
        }
    }
}
