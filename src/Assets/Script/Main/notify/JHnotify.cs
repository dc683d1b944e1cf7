/*
 * Runs a ticker of notifications. addMes queues a message after a delay, putting red-envelope
 * messages ahead of plain ones. goMes shows the front message for four seconds, drops it and
 * restarts itself until the queue is empty, then hides the bar. A red-envelope message shows a
 * button whose click posts a claim request and, on success, opens a reward dialog and updates the
 * diamond count.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class JHnotify : MonoBehaviour
{
    List<NotifyInfo> mess = new List<NotifyInfo>();
    public Text notIfyTxt;
    /// <summary>
    /// True while a goMes chain runs, so addMes does not start a second chain while one is running.
    /// </summary>
    private bool isGo;
    public UIUtilManager UM;
    public Button hongBaoBt;

    private  class NotifyInfo
    {
        public string msgNf { get; set; }
        public string hongBaoIdNf { get; set; }
     
    }
 

    public IEnumerator addMes(string msg,string wait,string hongbaoId)
    {
        int wait2 = int.Parse(wait);
        yield return new WaitForSeconds(wait2);
        this.gameObject.SetActive(true);
        NotifyInfo nf = new NotifyInfo {
            msgNf = msg,
            hongBaoIdNf = hongbaoId
        };

        // An id other than "0" marks a red envelope, which jumps to the front of the queue.
        if(hongbaoId!="0")
        {
            Debug.Log("插隊");
            mess.Insert(0,nf);
        }else{
            mess.Add(nf);
        }
       
        if (!isGo)
        {
            // Started on UM rather than on this object, which addMes has just activated and goMes
            // later deactivates.
            AppGlobal.UM.StartCoroutine(goMes());
        }
    }

    public IEnumerator goMes()
    {
        isGo = true;
        if (mess.Count > 0)
        {
            UM.setActiveForAnim(this.gameObject, true, 0,false,false);
            notIfyTxt.text = mess[0].msgNf;
        
            hongBaoBt.onClick.RemoveAllListeners();
            // Copied before RemoveAt so the listener keeps this message's envelope id.
            string hbId = mess[0].hongBaoIdNf;
            if(mess[0].hongBaoIdNf!="0")
            {       
                hongBaoBt.gameObject.SetActive(true);   
                
                hongBaoBt.onClick.AddListener(()=>{
                    hongBaoBt.gameObject.SetActive(false);   
                    regHongBaoClick(hbId);
                });
            }else{
                 hongBaoBt.gameObject.SetActive(false);   
            }
            mess.RemoveAt(0);
            yield return new WaitForSeconds(4);
            // Each step starts a new coroutine instead of looping, and the empty-queue branch ends
            // the chain.
            AppGlobal.UM.StartCoroutine(goMes());


        }
        else
        {
            UM.setActiveForAnim(this.gameObject, false, 0,false,true);
            isGo = false;
            hongBaoBt.onClick.RemoveAllListeners();
        }
    }



    void regHongBaoClick(string hbId)
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm fd = new WWWForm();
        fd.AddField("hbId", JHCodeUtil.Encrypt(hbId, AppGlobal.MMKey));
        hu.resultHandler += getHongBao_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getHongBao, fd);
    }

    void getHongBao_resultHandler(WWW www,JsonData jd)
    {
         UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");// That's not a valid `json`
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
        var hongBao  = Instantiate(Resources.Load<HongBaoJh>("dialog/hongBao"));
        hongBao.transform.SetParent(GameObject.Find("Window").transform,false);
        hongBao.textHb.text = jd["msg"].ToString();
        // Shows the awarded amount, then replaces the diamond display with the server's total.
        hongBao.zuanShiTxt.text ="×"+ jd["adZuanShi"].ToString();
        
        AppGlobal.UM.zuanShi.text =jd["zuanshi"].ToString();
    }

 
}
