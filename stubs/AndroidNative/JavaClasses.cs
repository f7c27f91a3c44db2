// Stand-in for the game's Java side: routes a static call to the C# stand-in of the Java class that has the method.
using System;

internal static class JavaClasses
{
    internal static object CallStatic(string className, string methodName, object[] args)
    {
        object result;
        if (GamePushReceiver.TryCall(methodName, args, out result) || UnityAdvertisement.TryCall(methodName, args, out result))
        {
            return result;
        }
        throw new InvalidOperationException("java.lang.NoSuchMethodError: no static method " + methodName + " in class " + className);
    }

    internal static int Int(object[] args)
    {
        return Convert.ToInt32(args[0]);
    }

    internal static bool Bool(object[] args)
    {
        return Convert.ToBoolean(args[0]);
    }
}
