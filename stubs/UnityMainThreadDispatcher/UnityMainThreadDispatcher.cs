// Stand-in for UnityMainThreadDispatcher (global): queues work from any thread and runs it in its Update on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static readonly object gate = new object();
    private static readonly Queue<Action> queue = new Queue<Action>();
    private static UnityMainThreadDispatcher instance;

    public static UnityMainThreadDispatcher Instance()
    {
        lock (gate)
        {
            // Creates a persistent dispatcher when none exists; the widely used
            // UnityMainThreadDispatcher script throws instead until one has been added to the
            // scene.
            if (instance == null)
            {
                var go = new GameObject("UnityMainThreadDispatcher");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<UnityMainThreadDispatcher>();
            }
            return instance;
        }
    }

    public void Enqueue(Action action)
    {
        lock (gate)
        {
            queue.Enqueue(action);
        }
    }

    private void Awake()
    {
        lock (gate)
        {
            if (instance == null)
            {
                instance = this;
            }
        }
    }

    private void Update()
    {
        Action[] work;
        lock (gate)
        {
            work = queue.ToArray();
            queue.Clear();
        }
        foreach (var action in work)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    private void OnDestroy()
    {
        lock (gate)
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
