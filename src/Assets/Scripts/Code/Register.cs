/*
 * Handles the account registration form. submit checks the name and password fields locally, shows
 * a loading overlay and posts the encrypted credentials to the main server. The result handler
 * hides the overlay and shows the server message. On state "1" it saves the entered name and
 * password to PlayerPrefs and swaps from the register panel to the login panel.
 */
using LitJson;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;


public class Register : MonoBehaviour
{
    public InputField uname;
    public InputField pwd1;
    public InputField pwd2;
    public InputField actCode;

    public GameObject loginGm;
    public GameObject RegGm;

    public LoginInit LI;

    public Login lg;

    public void submit()
    {
        // Checks run in order and stop at the first failure, each showing its own message.
        string msg = JhUtils.checkZString(uname.text);
        if (msg != null)
        {
            AppGlobal.UM.messageRect.showMessage(msg);
            return;
        }
        msg = JhUtils.checkZString(pwd1.text);
        if (msg != null)
        {
            AppGlobal.UM.messageRect.showMessage(msg);
            return;
        }

        if (pwd1.text != pwd2.text)
        {
            AppGlobal.UM.messageRect.showMessage("2次密碼輸入不一致");
            return;
        }

        // The name must be 1 to 15 ASCII letters or digits.
        if (!Regex.IsMatch(uname.text, "^[A-Za-z0-9]{1,15}$")){
            AppGlobal.UM.messageRect.showMessage("賬號只能是字母和數字(2-15位)");
            return;
        }
        // In .NET regex, \w also accepts underscore and Unicode letters, so the password may
        // contain them; its length must be 6 to 15.
        if (!Regex.IsMatch(pwd1.text, @"^[\w]{6,15}$"))
        {
            AppGlobal.UM.messageRect.showMessage("密碼只能是字母或數字(6-15位)");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        hu.resultHandler += hu_resultHandler;
        WWWForm form = new WWWForm();
        form.AddField("uname", JHCodeUtil.Encrypt(uname.text, AppGlobal.RegAndLoginKey));
        form.AddField("pwd", JHCodeUtil.Encrypt(pwd1.text, AppGlobal.RegAndLoginKey));
        hu.post(AppGlobal.MAIN_SERVER_IP + ServerAction.xingRegister, form);
    }

    void hu_resultHandler(WWW www, JsonData jd)
    {
        // Closed before any branch, so the overlay also clears on network errors and empty
        // responses.
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() == "1")
        {
            // Stores the plain entered text, not the encrypted form sent to the server.
            PlayerPrefs.SetString("uName", uname.text);
            PlayerPrefs.SetString("pwd", pwd1.text);
            // Login's OnEnable runs after the PlayerPrefs writes, so anything it reads from them
            // sees the new account.
            lg.OnEnable();
            LI.playLodingAudio(false);
            AppGlobal.UM.setActiveForAnim(RegGm, false, 0.0f, true, true);
            AppGlobal.UM.setActiveForAnim(loginGm, true, 0.0f, true, true);
        }
    }

    public void gouMaiCode()
    {
        // Opens an external shop page in the system browser for buying an activation code.
        Application.OpenURL("https://shop.example/item/activation-code");
    }
}
