// Stand-in for the iTween tweening library: ValueTo jumps to the end value and sends the update and complete messages at once.
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween
{
    public enum EaseType
    {
        easeInOutCubic
    }

    /// <summary>
    /// A trailing argument without a value is dropped here; iTween's own Hash logs an error and
    /// returns null when the count is odd.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Send(args["onupdatetarget"] as GameObject ?? target, args["onupdate"] as string, args["to"]);
        Send(args["oncompletetarget"] as GameObject ?? target, args["oncomplete"] as string, args["oncompleteparams"]);
    }

    static void Send(GameObject target, string method, object value)
    {
        if (method == null)
        {
            return;
        }
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (info != null)
            {
                info.Invoke(behaviour, info.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }
}
