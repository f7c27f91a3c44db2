// Stand-in for Stan's Assets (Android Native): AN_ProxyPool, static calls into Java classes.
using System;
using UnityEngine;

public abstract class AN_ProxyPool
{
    public static void CallStatic(string className, string methodName, params object[] args)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        try
        {
            new AndroidJavaObject(className).CallStatic(methodName, args);
        }
        catch (Exception ex)
        {
            Debug.LogWarning("AN_ProxyPool.CallStatic " + methodName + ": " + ex.Message);
        }
    }
}
