/*
 * Handles the screen shown after a monster is created. The creation sound plays while the screen
 * is enabled, and the audio source stops when it is disabled. xianjiMos asks for confirmation
 * before goXianJi posts the encrypted currentUserMosId. On success, the handler updates the user's
 * data, hides this screen, closes CM, and closes and re-initialises FZ.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class CreateMoResult : MonoBehaviour
{
    public UIUtilManager UM;
    public AudioClip createAudio;
	/// <summary>
	/// This static id must be set before goXianJi runs; if it is null, only an error message is
	/// shown.
	/// </summary>
	public static string currentUserMosId;

    public CreateMoester CM;
    public FanZhi FZ;
    void OnEnable()
    {
        UM.playAudio(createAudio, false);
    }
    void OnDisable()
    {
        // This stops whatever UM.audioSource is playing, not only createAudio.
        UM.audioSource.Stop();
    }
	/// <summary>
	/// 献祭生物
	/// </summary>
	public void xianjiMos()
	{
        AppGlobal.UM.dialogisOK.openDialog("確定獻祭生物？", "獻祭", "取消", goXianJi, null);
	}
    /// <summary>
    /// 献祭生物
    /// </summary>
    void goXianJi()
    {
        if (currentUserMosId == null)
        {
            UM.messageRect.showMessage("錯誤");
            return;
        }
        UM.loding.showLoding();

        HttpUtil xinjiHttp = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("userMid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        xinjiHttp.resultHandler += new HttpUtil.ResultEvent(xinjiHttp_resultHandler);
        xinjiHttp.post(AppGlobal.SERVER_IP + ServerAction.xianjiMos, wf);
    }
    /// <summary>
    /// 献祭生物回调
    /// </summary>
    /// <param name="www"></param>
    /// <param name="jd"></param>
    void xinjiHttp_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        else
        {
            if (jd == null)
                Debug.Log("json空的");
            else
            {
                // The server message is shown for both success and failure states.
                UM.messageRect.showMessage(jd["msg"].ToString());
                if (jd["state"].ToString() == "1")
                {
                    AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi, false);
                    // On success the proficiency data is replaced and the monster is removed from
                    // userMonsters using the id the server returns.
                    UserInfoJH.ShuLianDus = jd["shulianArr"];
                    UserInfoJH.userMonsters.Remove(jd["userMid"].ToString());

                    this.gameObject.SetActive(false);
                    CM.closing();
                    
                    // FZ is closed and then initialised again, in that order.
                    FZ.Closeing();
                    FZ.init();
                }
            }
        }

    }
}
