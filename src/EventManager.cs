using System;
using System.Collections.Generic;

/// <summary>
/// String-keyed event bus. Handlers added under a name all run, in the order added, when that
/// name is sent.
/// </summary>
public static class EventManager
{
    private static Dictionary<string, Action> eventDict = new Dictionary<string, Action>();

    public static void Add(string eventName, Action callback)
    {
        Action action;
        eventDict.TryGetValue(eventName, out action);
        eventDict[eventName] = action + callback;
    }

    /// <summary>
    /// A name nobody listens to is ignored.
    /// </summary>
    public static void Send(string eventName)
    {
        Action action;
        if (eventDict.TryGetValue(eventName, out action) && action != null)
        {
            action();
        }
    }
}
