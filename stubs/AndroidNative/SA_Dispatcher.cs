// Stand-in for Stan's Assets (Android Native): native answers, delivered on the main thread in the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class SA_Dispatcher
{
    static List<Action> queue = new List<Action>();

    static SA_Dispatcher()
    {
        StandIn.FrameHook += dt => RunDue();
        StandIn.ResetHook += () => queue.Clear();
    }

    /// <summary>Runs the action in the next frame, as a native callback would arrive.</summary>
    internal static void Post(Action action)
    {
        queue.Add(action);
    }

    /// <summary>Unity's UnitySendMessage: calls the method on the named GameObject with one string.</summary>
    internal static void UnitySendMessage(string objectName, string methodName, string message)
    {
        Post(() =>
        {
            var go = GameObject.Find(objectName);
            if (go == null)
            {
                Debug.LogWarning("UnitySendMessage: no GameObject named " + objectName + " for " + methodName);
                return;
            }
            go.SendMessage(methodName, message);
        });
    }

    static void RunDue()
    {
        if (queue.Count == 0)
        {
            return;
        }
        var due = queue;
        queue = new List<Action>();
        foreach (var action in due)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }
}
