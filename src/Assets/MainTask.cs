/*
 * Fetches the current main task when the object is created and shows it in this panel. Awake hides
 * the panel until data arrives, and the panel is destroyed on a network failure, on empty JSON or
 * when no task remains. After a good response, guide steps may start at maoxianLevel 14 or 15,
 * then initMask fills the panel. Claiming a reward through lqMainTask shows the items and renders
 * the next task from "data".
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class MainTask : MonoBehaviour {

    void Awake () {
        gameObject.SetActive(false);
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm postParams = new WWWForm();

        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getMainTaskList, postParams);
    }

    public void close() {
        Destroy(gameObject);
    }

    void hu_resultHandler(WWW www, JsonData jd)
    {

        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");

            Destroy(gameObject);
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            Destroy(gameObject);
            return;
        }

        // On a server-reported failure the panel stays hidden but is not destroyed.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

            return;
        }
        //如果是新手強制工程
        if (AppGlobal.UM.maoxianLevel == 14 && AppGlobal.UM.newPlayerGuide.zhuXianYinDao)
        {

            AppGlobal.UM.newPlayerGuide.RenWu2Nd();//開啟主線任務 強制工程

        }
        if (AppGlobal.UM.maoxianLevel == 15 && AppGlobal.UM.newPlayerGuide.zhuXianYinDao)
        {

            AppGlobal.UM.newPlayerGuide.RenWu3rd();//開啟主線任務 強制工程

        }
        initMask(jd["taskData"]);


    }
    public void lqMainTask() {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm postParams = new WWWForm();
        hu.resultHandler += lqMainTaskJl_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.lqMainTaskJl, postParams);

    }
    void lqMainTaskJl_resultHandler(WWW www, JsonData jd)
    {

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

        if (jd["state"].ToString() != "1")
        {
            return;
        }
        
        // The reward items are shown before the panel switches to the next task.
        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpData"]);

        initMask(jd["data"]);
       
    }

    /// <summary>
    /// A null taskData means every main task is done, and the panel is destroyed. Otherwise "wp" is
    /// "id*count"; for example, "2001*5" shows the icon for 2001 and "×5".
    /// </summary>
    void initMask(JsonData taskData) {
        if (taskData != null)
        {
            gameObject.SetActive(true);

            string[] wps = taskData["wp"].ToString().Split('*');
            transform.Find("bg/border/jl").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wps[0], true);
            transform.Find("bg/border/ct").GetComponent<Text>().text ="×"+ wps[1];
            Button btn = transform.Find("bg/border").GetComponent<Button>();
            // Listeners are removed before adding, so re-rendering after a claim does not stack
            // click handlers.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                AppGlobal.UM.zhuangBeiDes.openZbInfo(wps[0]);
                
            });

            transform.Find("bg/title").GetComponent<Text>().text = taskData["tName"].ToString();
            transform.Find("bg/cont").GetComponent<Text>().text = taskData["des"].ToString();
            transform.Find("bg/jindu").GetComponent<Text>().text ="進度:"+ taskData["ct"]+"/"+ taskData["needCt"];
            string canLq = taskData["canLq"].ToString();

            Button sumBtn = transform.Find("bg/sumbit").GetComponent<Button>();
            // canLq "1" turns the button into a claim; any other value makes it show the
            // description in a dialog.
            if (canLq == "1")
            {
                sumBtn.transform.GetChild(0).GetComponent<Text>().text = "可領取";

                sumBtn.onClick.RemoveAllListeners();
                sumBtn.onClick.AddListener(lqMainTask);
            }
            else {
                // Copied to a local so the dialog shows this task's text even after later
                // re-renders.
                string des = taskData["des"].ToString();
               
                sumBtn.transform.GetChild(0).GetComponent<Text>().text = "說明";
                sumBtn.onClick.RemoveAllListeners();
                sumBtn.onClick.AddListener(() => {
                    AppGlobal.UM.dialogisOK.openDialog(des, "知道了", "關閉", null, null);
                });
            }

        }
        else
        {
            AppGlobal.UM.messageRect.showMessage("你暫時已經完成了全部主線任務");
            Destroy(gameObject);
        }
    }
}
