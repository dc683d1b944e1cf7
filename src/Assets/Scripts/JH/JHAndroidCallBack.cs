/*
 * Handles messages from the native Android side. It shows text through the shared message panel,
 * turns a JSON login payload into an encrypted form POST whose reply goes to the SDK login
 * handler, and reloads the "main" scene on logout.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;
using LitJson;

public class JHAndroidCallBack : MonoBehaviour
{
    public JHAndroidCallBack ()
    {
    }
    
    
    public void showMeg (string msg)
    {
        AppGlobal.UM.messageRect.showMessage (msg);
    }

    void loginCall (string jsonStr)
    {
        Debug.Log ("loginCall received");
        // The payload must carry "uid" and "token". Each is encrypted with the same registration
        // key. The device id is prefixed with "Su|" before it is encrypted.
        JsonData jd = JHJsonUtils.getJson (jsonStr);
        string uid = JHJsonUtils.optionString (jd, "uid");
        string token = JHJsonUtils.optionString (jd, "token");
        
        // The loading indicator is shown before the request is sent. The result handler is
        // attached before post, so the reply is delivered to it.
        AppGlobal.UM.loding.showLoding ();
        HttpUtil h = new HttpUtil ();
        WWWForm form = new WWWForm ();
        form.AddField ("uid", JHCodeUtil.Encrypt (uid, AppGlobal.RegAndLoginKey));
        form.AddField ("token", JHCodeUtil.Encrypt (token, AppGlobal.RegAndLoginKey));
        form.AddField ("deviceUnique", JHCodeUtil.Encrypt ("Su|" + SystemInfo.deviceUniqueIdentifier, AppGlobal.RegAndLoginKey));
        h.resultHandler += new HttpUtil.ResultEvent (JhSDKUtils.lg.login_resultHandler);
        h.post (AppGlobal.SERVER_IP + JhSDKUtils.loginUrl, form);
    }

    void loginOutCall ()
    {
        SceneManager.LoadScene ("main");
    }
}
