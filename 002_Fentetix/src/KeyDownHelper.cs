/*
 * Each frame, invokes the UnityEvent of every listed entry whose key went down during that frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class KeyDownHelper : MonoBehaviour
{
    [System.Serializable]
    public struct KeyDownEvent
    {
        public KeyCode KeyPress;
        public UnityEvent UnityEventToInvoke;
    }

    public List<KeyDownEvent> KeyDownEvents = new List<KeyDownEvent>();

    private void Update()
    {
        // Entries that share a key all fire, in list order.
        foreach (KeyDownEvent item in KeyDownEvents)
        {
            if (Input.GetKeyDown(item.KeyPress))
            {
                item.UnityEventToInvoke.Invoke();
            }
        }
    }
}
