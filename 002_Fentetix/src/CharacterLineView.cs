using System;
using System.Collections.Generic;
using DG.Tweening;
using M8;
using UnityEngine;

/// <summary>
/// A queue of characters: a counter's customers, or the lobby line waiting for coffee. Place 0, the
/// front, sits at this object's origin and each later place is offset further along
/// lineDirection. It reports when a new character reaches the front and when one has left.
/// </summary>
public class CharacterLineView : MonoBehaviour
{
    public event Action<CharacterView> OnReachFrontOfLine;
    /// <summary>
    /// Raised once the character has left the line; a listener may take it over (another line),
    /// otherwise a released character goes back to the pool.
    /// </summary>
    public event Action<CharacterView> OnExitLine;

    /// <summary>
    /// Distance between two places in the line.
    /// </summary>
    public float offset = 50f;
    /// <summary>
    /// From the front toward the back, in this object's anchored space.
    /// </summary>
    public Vector2 lineDirection = Vector2.right;
    /// <summary>
    /// Where a character walks to when it leaves, in this object's anchored space.
    /// </summary>
    public Vector2 exitPosition = new Vector2(0f, -150f);
    public float walkSpeed = 100f;
    public float stepSeconds = 0.3f;

    List<CharacterView> m_lineCharacters = new List<CharacterView>();
    CharacterView m_announcedFront;

    public int NumLineCharacters
    {
        get { return m_lineCharacters.Count; }
    }

    /// <summary>
    /// Spawns a new customer just behind the last place and queues it; MoveLineCharacters brings it
    /// forward.
    /// </summary>
    public void AddCharacterToLine()
    {
        CharacterView cv = CharacterManager.GetCustomer(null, transform);
        SetPlace(cv, GetPlacePosition(m_lineCharacters.Count + 1));
        AddCharacterToLine(cv);
    }

    /// <summary>
    /// Queues a character at the back, keeping where it stands until the line moves.
    /// </summary>
    public void AddCharacterToLine(CharacterView cv)
    {
        if (cv == null || m_lineCharacters.Contains(cv))
        {
            return;
        }

        if (cv.transform.parent != transform)
        {
            cv.transform.SetParent(transform, true);
        }
        m_lineCharacters.Add(cv);
    }

    /// <summary>
    /// Sends every character to its place: walking at walkSpeed when walk is set, otherwise a
    /// stepSeconds step, overshooting a little when bounceMovement is set.
    /// </summary>
    public void MoveLineCharacters(bool bounceMovement, bool walk = false)
    {
        for (int i = 0; i < m_lineCharacters.Count; i++)
        {
            CharacterView cv = m_lineCharacters[i];
            if (cv == null)
            {
                continue;
            }

            Vector2 target = GetPlacePosition(i);
            if ((GetPlace(cv) - target).sqrMagnitude < 0.25f)
            {
                OnReachPlace(cv);
                continue;
            }

            Tweener move = walk
                ? cv.MoveToAnchoredPosition(target, walkSpeed, true, () => OnReachPlace(cv))
                : cv.MoveToAnchoredPosition(target, stepSeconds, false, () => OnReachPlace(cv));
            if (bounceMovement)
            {
                move.SetEase(Ease.OutBack);
            }
        }
    }

    public CharacterView GetFirstCharacterInLine()
    {
        return m_lineCharacters.Count > 0 ? m_lineCharacters[0] : null;
    }

    /// <summary>
    /// Takes the front character out of the line (it stays where it is) and walks the rest up.
    /// </summary>
    public void RemoveFirstCharacterInLine()
    {
        if (m_lineCharacters.Count == 0)
        {
            return;
        }

        m_lineCharacters.RemoveAt(0);
        m_announcedFront = null;
        MoveLineCharacters(false, true);
    }

    /// <summary>
    /// Lets a character leave: with walkOut it first walks to exitPosition. OnExitLine is raised
    /// when it is gone; with release it then goes back to the pool unless a listener moved it
    /// elsewhere.
    /// </summary>
    public void ExitLineCharacter(CharacterView cv, bool walkOut = true, bool release = true)
    {
        if (cv == null)
        {
            return;
        }

        m_lineCharacters.Remove(cv);
        if (m_announcedFront == cv)
        {
            m_announcedFront = null;
        }

        if (walkOut)
        {
            cv.MoveToAnchoredPosition(exitPosition, walkSpeed, true, () => FinishExit(cv, release));
        }
        else
        {
            FinishExit(cv, release);
        }
    }

    void FinishExit(CharacterView cv, bool release)
    {
        if (OnExitLine != null)
        {
            OnExitLine(cv);
        }

        if (release && cv != null && cv.transform.parent == transform)
        {
            PoolController.ReleaseAuto(cv.transform);
        }
    }

    /// <summary>
    /// Only a character that is first when it arrives is reported, and only once while it stays
    /// first.
    /// </summary>
    void OnReachPlace(CharacterView cv)
    {
        if (m_lineCharacters.Count == 0 || m_lineCharacters[0] != cv || m_announcedFront == cv)
        {
            return;
        }

        m_announcedFront = cv;
        if (OnReachFrontOfLine != null)
        {
            OnReachFrontOfLine(cv);
        }
    }

    Vector2 GetPlacePosition(int place)
    {
        return lineDirection.normalized * offset * place;
    }

    static Vector2 GetPlace(CharacterView cv)
    {
        RectTransform rt = cv.transform as RectTransform;
        return rt != null ? rt.anchoredPosition : (Vector2)cv.transform.localPosition;
    }

    static void SetPlace(CharacterView cv, Vector2 place)
    {
        RectTransform rt = cv.transform as RectTransform;
        if (rt != null)
        {
            rt.anchoredPosition = place;
        }
        else
        {
            cv.transform.localPosition = place;
        }
    }
}
