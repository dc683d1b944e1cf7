/*
 * Bridges login, payment and exit calls to the Android activity through Unity's Java interop; each
 * Android-only entry point logs and returns early on other platforms. Call looks up the current
 * activity on the UnityPlayer class and invokes a Java method by name with the given arguments.
 */
using UnityEngine;

public class JhSDKUtils
{
    public static readonly string loginUrl = "index.php/sdk/cynetia/Cynetia/login";

    public static string channel = "cynetia";
    public static readonly string pakage = "com.cynetia.bsyjh";
    public static bool openQuDoLogin = true;

    public static void init()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("非安卓");
            return;
        }
    }

    /// <summary>
    /// 是否补单中
    /// </summary>
    public static bool budan()
    {
        return false;
    }
    //这是设置角色信息
    public static void doSetData(string t)
    {
    }
    public static bool openAppPay = false;
    public static Login lg = null;
    public static void payOrder(string orderId, string price, string goodsName,string goodsDesc)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("非安卓");
            return;
        }
        
        // Arguments go in this order: server id, price, user id, nickname text, level text, order
        // id and VIP level as a string; the Java "pay" method must accept this count and these
        // types, or AndroidJavaObject.Call fails at run time.
        Call("pay", AppGlobal.serverId, price, AppGlobal.USER_ID, AppGlobal.UM.nickName.text, AppGlobal.UM.level.text, orderId, AppGlobal.UM.vipLevel.ToString());
    }

    public static void showlogin()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("非安卓");
            return;
        }
        Call("doLogin", AppGlobal.serverId);
    }
    public static void loginOut()
    {
        // Unlike the other entry points, this one has no platform check and reloads the scene
        // named "main" on every platform.
        UnityEngine.SceneManagement.SceneManager.LoadScene("main");
    }
    public static void doSetRoleData()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("非安卓");
            return;
        }
    }
    public static void exit()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("非安卓");
            return;
        }
        Application.Quit();
    }
    private static void Call(string msg, params object[] args)
    {
        // The using blocks dispose both Java handles once the call returns.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call(msg, args);
            }
        }
    }
}
