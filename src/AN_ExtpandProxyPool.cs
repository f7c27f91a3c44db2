/*
 * Calls static Java methods that return a value, keeping one AndroidJavaObject per class name in a
 * shared static dictionary so later calls reuse it. Off Android it returns default(RetType) at
 * once, and if the call throws it logs a warning and returns that same default.
 */
using UnityEngine;

using System.Collections.Generic;

public abstract class AN_ExtpandProxyPool : AN_ProxyPool
{
    /// <summary>
    /// 获得算法里面static对象，静态变量
    /// </summary>
    static Dictionary<string, AndroidJavaObject> objPool = new Dictionary<string, AndroidJavaObject>();
	public static RetType CallRetStatic<RetType>(string className, string methodName, params object[] args)
	{
		RetType retObj = default(RetType);
		if(Application.platform != RuntimePlatform.Android)
		{
			return retObj;
		}
		
		try
		{
			AndroidJavaObject obj;
			if(objPool.ContainsKey(className)){
				obj = objPool[className];
			}else{
				obj = new AndroidJavaObject(className);
				objPool.Add(className, obj);
			}
			
			return obj.CallStatic<RetType>(methodName, args);
		}
		catch(System.Exception ex)
		{
			Debug.LogWarning("CallRetStatic:============>" + ex.Message);
		}
		
		return retObj;
	}
}
