/*
 * Static state shared across the game scripts: server base addresses, the session cookie, signing
 * and encryption keys, the current user and server ids, and the request counter that HttpUtil
 * raises on each post.
 */
using UnityEngine;

public class AppGlobal {
    public readonly static string MAIN_RES_IP = "http://main-res.example/main/";
    public readonly static string RES_IP = "http://res.example/100073/ftmzg/";
    public readonly static string iosWinPakage="com.peltenix.mzgs";

    public static string SERVER_IP;
    /// <summary>
    /// Built from MAIN_RES_IP at type initialization, which works because that field is declared
    /// and set earlier.
    /// </summary>
    public readonly static string MAIN_SERVER_IP = MAIN_RES_IP + "moZhiGuBack/";
    public static string RegAndLoginKey = "YOUR_REG_LOGIN_KEY";

    public static UIUtilManager UM;
    public static string Single = null;
    public static string ErrorInfo = null;
    public static string COOKIE = string.Empty;
    /// <summary>
    /// HttpUtil increments this before every post and appends it to signId, so requests in one
    /// session carry different suffixes.
    /// </summary>
    public static int key = 1;
    public static string MMKey = string.Empty;
    public static string TokenKey = string.Empty;
    /// <summary>
    /// While this is "0", HttpUtil sends no sign field; BlackPlayerList also uses it as a folder
    /// name.
    /// </summary>
    public static string USER_ID = "0";
    public static string serverId="-1";
    public static string usCtime;
    public static string loginTime;
    public static int shouChongLv=0;
    public static string serverName = "未選擇";
    public static string duiWuType = string.Empty;
    //显示公会称号 0:自己的 1:添加好友的
    public static int showAcCode = 0;
    public static bool isDm=true;
}
