using UnityEngine;
using UnityEngine.UI;

public class UISimpleAnimationHelper : MonoBehaviour
{
    public enum PlayMode
    {
        Forward,
        Reverse
    }

    public enum PlayStatus
    {
        Playing,
        NotPlaying,
    }


    /// <summary>
    /// Link to Image that holds the sprits you watn to animate
    /// </summary>
    [Tooltip("Link to Image that holds the sprits you watn to animate")]
    public Image img;

    /// <summary>
    /// The sprites you want to animate in order of animation
    /// </summary>
    [Tooltip("The sprites you want to animate in order of animation")]
    public Sprite[] spritesToAnimate;

    /// <summary>
    /// The rate you want the script to move between images
    /// </summary>
    [Tooltip("The rate you want the script to move between images")]
    public float animRate;

    /// <summary>
    /// This will play the anim back and forth.  So, instead of 1-N, 1-N, repeat, it will 1-N, N-1, 1-N etc.
    /// </summary>
    [Tooltip("This will play the anim back and forth. So, instead of 1-N, 1-N, repeat, it will 1-N, N-1, 1-N etc.")]
    public bool playAnimBackAndForth;

    /// <summary>
    /// This will play the anim on the object when it spawns if true.
    /// </summary>
    [Tooltip("This will play the anim on the object when it spawns if true.")]
    public bool playOnStart = true;


    /// <summary>
    /// Starts at -1 so the first forward tick shows index 0.
    /// </summary>
    protected int m_lastIndex = -1;
    protected bool m_playInReverse;

    protected PlayMode m_playMode;
    protected PlayStatus m_playStatus = PlayStatus.NotPlaying;


    private void Start()
    {
        if (playOnStart)
        {
            BeginAnim();
        }
    }


    protected void ShowNextSprite()
    {
        // With fewer than two sprites the image is never changed.
        if (spritesToAnimate.Length < 2)
        {
            return;
        }


        if (m_playMode == PlayMode.Forward)
        {
            m_lastIndex++;
        }
        else
        {
            m_lastIndex--;
        }



        // In back-and-forth mode, reaching the end steps back to the second-to-last sprite so the
        // last one is not shown twice. With 4 sprites the indices run 0,1,2,3,2,1,0,1,…
        if (m_lastIndex >= spritesToAnimate.Length)
        {
            if (playAnimBackAndForth)
            {
                m_lastIndex = spritesToAnimate.Length - 2;
                m_playMode = PlayMode.Reverse;
            }
            else
            {
                m_lastIndex = 0;
            }
        }
        else if (m_lastIndex < 0)
        {
            // Falling below 0 only happens in reverse mode; it restarts forward at index 1 so
            // index 0 is not repeated.
            m_playMode = PlayMode.Forward;
            m_lastIndex = 1;
        }

        img.sprite = spritesToAnimate[m_lastIndex];
    }

    public void BeginAnim()
    {
        if (PlayStatus.NotPlaying == m_playStatus)
        {
            // InvokeRepeating with zero delay shows the first sprite at once and then one every
            // animRate seconds. The status check prevents stacking a second repeat.
            CancelInvoke();
            InvokeRepeating("ShowNextSprite", 0, animRate);
            m_playStatus = PlayStatus.Playing;
        }
    }

    public void EndAnim()
    {
        if (PlayStatus.Playing == m_playStatus)
        {
            // Stopping resets the image to the first sprite.
            if (spritesToAnimate.Length > 0)
            {
                img.sprite = spritesToAnimate[0];
            }
        
            CancelInvoke();

            m_playStatus = PlayStatus.NotPlaying;
        }
    }
}
