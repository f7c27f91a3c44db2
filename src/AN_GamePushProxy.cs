/*
 * Forwards game calls to static methods of one native receiver class, named by CLASS_NAME, through
 * the proxy pools, and receives one push message back. Void calls go through CallActivityFunction,
 * and value calls go through CallActivityReultFunction with the expected return type. Each passes
 * the method name and an argument array. The type codes for the record and countdown methods are
 * the PushType values that LocalPushManager casts to int.
 */
using UnityEngine;

public class AN_GamePushProxy : MonoBehaviour {

	private const string CLASS_NAME ="com.valradex.bubblepandarescue.GamePushReceiver";




	private static void CallActivityFunction(string methodName, params object[] args) {
		AN_ProxyPool.CallStatic(CLASS_NAME, methodName, args);
	}

	private static RetType CallActivityReultFunction<RetType>(string methodName, params object[] args) {
		return AN_ExtpandProxyPool.CallRetStatic<RetType>(CLASS_NAME, methodName, args);
	}

    public static long GetRecordTime(int type)
    {
        return CallActivityReultFunction<long>("GetRecordTime", new object[] { type });
    }

    public static int GetHealthCount()
    {
        return CallActivityReultFunction<int>("GetHealthCount", new object[] { });
    }

    // health id 这个ID是服务器用来计算的血量的唯一标识符 
    public static void AddHealth(int id)
    {
        CallActivityFunction("AddHealth", new object[] { id });
    }

    public static void AllowGameQuit(bool quit)
    {
        CallActivityFunction("AllowGameQuit", new object[] { quit });
    }

    // health id 这个ID是服务器用来计算的血量的唯一标识符 
    public static void ConsumeHealth(int id)
    {
        CallActivityFunction("ConsumeHealth", new object[] { id });
    }

    //0 恢复血量倒计时 1 免费抽奖倒计时
    public static long GetCountdownTime(int type)
    {
        return CallActivityReultFunction<long>("GetCountdownTime", new object[] { type });
    }

    //0 初始化、恢复血量倒计时 1 免费抽奖倒计时
    public static void StartCountdown(int type)
    {
        CallActivityFunction("StartCountdown", new object[] { type });
    }

    //清除血量倒计时记录
    public static void CleanHealthPushRecordTime()
    {
        CallActivityFunction("CleanHealthPushRecordTime",new object[] {});
    }

    /// <summary>
    /// Parses the message string as an int and saves it under FROM_PUSH_LANCHER_KEY in PlayerPrefs.
    /// int.Parse throws on text that isn't a whole number, and nothing is saved in that case.
    /// </summary>
    public void onPushNotifyCallback(string msg)
    {
        int netFlag = int.Parse(msg);
        Debug.Log("onPushNotifyCallback:==============>"+netFlag);
        PlayerPrefs.SetInt(PlayerPropertyKey.FROM_PUSH_LANCHER_KEY, netFlag);
       
    }

    //isMoney（true）为付费玩家，（false）为非付费玩家
    public static void RemarkIsMoneyPlayer(bool isMoney)
    {
        // The native method is called RecordIsMoneyPlayer, which differs from this wrapper's name.
        CallActivityFunction("RecordIsMoneyPlayer", new object[] {isMoney});
    }

    public static void SetConsumeLevel(int level)  //1,2,3,4
    {
        CallActivityFunction("SetConsumeLevel", new object[]{level});
    }

    public static int GetConsumeLevel()
    {
        int result = CallActivityReultFunction<int>("GetConsumeLevel", new object[] { }); 
        // A non-positive native result becomes 1, so 0 gives 1 and 3 stays 3. Callers always see a
        // level of at least 1.
        return result>0?result:1;
    }

    public static bool HaveDiscountInfo()
    {
        return CallActivityReultFunction<bool>("HaveDiscountInfo", new object[] { });
    }

    public static bool IsConnectToNet()
    {
        return CallActivityReultFunction<bool>("IsConnectToNet", new object[] { });
    }

} 
