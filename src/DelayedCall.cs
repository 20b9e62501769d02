/*
 * Runs callbacks after a delay in seconds. call queues them in a shared static list, and a
 * DelayedCall component in the scene counts them down in FixedUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCall
{
    public float delay;
    public System.Action<object> func;
    public object param;

    public DCall(float d, System.Action<object> f, object p)
    {
        delay = d;
        func = f;
        param = p;
    }
}

public class DelayedCall : MonoBehaviour
{
    public static List<DCall> calls = new List<DCall>();

    public static void call(float delay, System.Action<object> funcToCall, object param = null)
    {
        calls.Add(new DCall(delay, funcToCall, param));
    }

    void FixedUpdate()
    {
        for (int i = 0; i < calls.Count; i++)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so a 0.1 second delay at a
            // 0.02 step fires after about five steps.
            calls[i].delay -= Time.deltaTime;
            if (calls[i].delay <= 0)
            {
                // A failing callback is caught and logged, so it cannot stop the others or block
                // its own removal.
                try
                {
                    calls[i].func(calls[i].param);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning(e.ToString());
                }

                calls.RemoveAt(i);
                // Stepping back keeps the loop on the item that moved into this index.
                i--;
            }
        }
    }
}
