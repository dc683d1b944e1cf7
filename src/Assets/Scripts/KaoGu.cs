/*
 * Drives a nine-slot dig grid. On enable it fetches the grid from the server and paints each slot
 * from a code: -1 means dug, 0 means empty, and anything else is an item id shown as its icon. A
 * shuffle animation then plays before digging is allowed. openDaoMu requests a dig, and its reply
 * handler charges maps, marks the slot in isOpened and reveals the result through showWuPin; once
 * every slot is opened, the grid is reloaded. isDaoMu gates digging until goAnim finishes, and
 * pingBi stays active around each animation and pending dig.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;
using System.Collections.Generic;
/// <summary>
/// 考古界面
/// </summary>
public class KaoGu : MonoBehaviour
{

    public Animator anim;
    public bool isDaoMu = false; // 是否可以挖宝 等结果回来才可挖
    public Text daomuMsgTxt;

    public Sprite defaultImg;
    public Sprite openEdImg;
    public Sprite notNullImg;

    public UIUtilManager UM;

    public Text baoTuTxt;
    public  Image[] muImgs;
    /// <summary>
    /// Runs parallel to muImgs. A true entry is a slot that openDaoMu refuses and hideWp leaves
    /// uncovered.
    /// </summary>
    private bool[] isOpened = new bool[9];
    private void OnEnable()
    {
        isDaoMu = false;
        init();
    }

    private void OnDisable()
    {
        // Clears the guide flag when the panel closes, so goAnim won't replay the guide dialogue
        // on a later opening.
        AppGlobal.UM.newPlayerGuide.isKaoGuGoing = false;
    }
    public  void init()
    {
        StartCoroutine("initCon");
    }


    private IEnumerator initCon()
    {
        // Waits one frame before resetting the slots and sending the request.
        yield return null;
        isDaoMu = false;
        // All nine slots return to the covered sprite and unopened state before the server data
        // arrives.
        for (int i = 0; i < 9; i++)
        {
            muImgs[i].overrideSprite = defaultImg;
            isOpened[i] = false;
        }
       
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getDaoMuData, wf);
        baoTuTxt.text = " × 0";
    }


    public Text xinYunTxt;
    private void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            // On a network failure the panel closes itself.
            gameObject.SetActive(false);
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }
        baoTuTxt.text = "×" + jd["BTcount"];
        xinYunTxt.text = "幸運值:" + jd["xinYun"];

        JsonData mu = jd["dmdata"];

        // The reply array is indexed like muImgs, so it must have no more entries than there are
        // slot images. A "0" slot keeps isOpened false; only "-1" marks a slot as opened.
        for (int i = 0; i < mu.Count; i++)
        {
            switch (mu[i].ToString())
            {
                case "-1":  //已被挖取
                    muImgs[i].overrideSprite = openEdImg;
                    isOpened[i] = true;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                case "0":  //空墓
                    muImgs[i].overrideSprite = notNullImg;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                default:
                    muImgs[i].overrideSprite = JhUtils.getWuPiIcon(mu[i].ToString(), false);
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(true);
                    break;
            }
        }
        StartCoroutine(goAnim());
    }



    /// <summary>
    /// Covers every slot not yet dug and hides its item preview. Dug slots keep the sprite they
    /// were given.
    /// </summary>
    public void hideWp()
    {
        for (int i = 0; i < 9; i++)
        {
            if (!isOpened[i])
            {
                muImgs[i].overrideSprite = defaultImg;
                muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }


    public IEnumerator goAnim()
    {
        // pingBi stays active for the whole 1.4 s sequence: a 0.8 s wait, the animator's random
        // trigger, then 0.6 s before digging is enabled.
        AppGlobal.UM.pingBi.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        anim.SetTrigger("random");
        yield return new WaitForSeconds(0.6f);

        isDaoMu = true;
        // This close matters after a reload, whose success path leaves the loading overlay open
        // until this point.
        UM.loding.closeLoding();

        // Only during the guide: shows two lines of dialogue, then registers slot 0's button with
        // the guide.
        if (AppGlobal.UM.newPlayerGuide.isKaoGuGoing)
        {
            List<TalkContentModel> tkms = new List<TalkContentModel>();
            tkms.Add(new TalkContentModel() { nickName = "洛怡", content = "每一處墓地的首次挖掘消耗一張藏寶圖，每多挖掘一次消耗的藏寶圖多增加一張", headId = "141", isLeft = false, Dubbing = "vo_ly38" });
            tkms.Add(new TalkContentModel() { nickName = "洛怡", content = "考古前要研究好有沒有極品寶藏，不要浪費藏寶圖喔！", headId = "141", isLeft = false });
            AppGlobal.UM.TK.startTk(tkms, () =>
            {
                AppGlobal.UM.newPlayerGuide.addEvent(muImgs[0].GetComponent<Button>(), () =>
                {
                    AppGlobal.UM.newPlayerGuide.clearClick(null,true);
                });
            });
        }
        AppGlobal.UM.pingBi.SetActive(false);
    }
    public void reloadDaomu()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += reloadMu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.reloadDaoMu, wf);
    }
    /// <summary>
    /// On success the loading overlay stays open until goAnim closes it. State "2" shows the msg,
    /// opens exchange dialog "19" with init as its callback, and stops.
    /// </summary>
    private void reloadMu_resultHandler(WWW www, JsonData jd)
    {
        if (www.error != null)
        {
            UM.loding.closeLoding();
            gameObject.SetActive(false);
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            UM.loding.closeLoding();
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }
        baoTuTxt.text = " × " + jd["ct"];
        string state = jd["state"].ToString();
        if (state == "2")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            UM.diamondExchangeUICtrl.openDialog("19", () =>
            {
                init();
            }, null);
            UM.loding.closeLoding();

            return;
        }
        daomuMsgTxt.text = jd["msg"].ToString();
        JsonData mu = jd["data"];

        // Removes one unit of item usWpId from local inventory.
        JHDataTools.removeUserWuPin(jd["usWpId"].ToString(), 1);



        for (int i = 0; i < mu.Count; i++)
        {
            switch (mu[i].ToString())
            {
                case "-1":  //已被挖取
                    muImgs[i].overrideSprite = openEdImg;
                    isOpened[i] = true;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                case "0":  //空墓
                    muImgs[i].overrideSprite = notNullImg;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                default:
                    muImgs[i].overrideSprite = JhUtils.getWuPiIcon(mu[i].ToString(), false);
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(true);
                    break;
            }
            // Every slot ends this loop with isOpened false, whatever code it was given.
            isOpened[i] = false;
        }

        StartCoroutine(goAnim());
    }

    private int currentIndex;

    public void openDaoMu(int index)
    {
        if (!isDaoMu)
        {
            return;
        }
        if (isOpened[index])
        {
            return;
        }
        // currentIndex is the slot that the reply handler and showWuPin act on.
        currentIndex = index;
        index++;
        UM.pingBi.SetActive(true);  //打开挖宝 下次可挖宝是到结果回来

        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += openDaoMuResult_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.DaoMuing, wf);
    }
    // 藏宝图挖掘 特效

    public GameObject waEffect;
    /// <summary>
    /// On a network or JSON failure the panel closes, pingBi is released and the guide flag is
    /// cleared. State "3" shows the msg and reruns init. State "1" is a successful dig, and any
    /// other state opens exchange dialog "19".
    /// </summary>
    private void openDaoMuResult_resultHandler(WWW www, JsonData jd)
    {
        if (www.error != null)
        {
            gameObject.SetActive(false);
            UM.pingBi.SetActive(false);   // 关闭挖宝
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            AppGlobal.UM.newPlayerGuide.isKaoGuGoing = false;
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            UM.pingBi.SetActive(false);   // 关闭挖宝
            AppGlobal.UM.newPlayerGuide.isKaoGuGoing = false;
            return;
        }
        string state = jd["state"].ToString();
        if (state == "3")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            this.init();
            UM.pingBi.SetActive(false);   // 关闭挖宝
            AppGlobal.UM.newPlayerGuide.isKaoGuGoing = false;
            return;
        }
        if (state == "1")
        {
            GameObject wa = GameObject.Instantiate(waEffect);
            wa.transform.SetParent(muImgs[currentIndex].transform, false);
            
            xinYunTxt.text = "幸運值:" + jd["xinYun"];

            daomuMsgTxt.text = jd["msg"].ToString();
            baoTuTxt.text = " × " + jd["ct"];
            // needBaoTu, parsed as an int, is the count of item userWpId removed from local
            // inventory.
            JHDataTools.removeUserWuPin(jd["userWpId"].ToString(), int.Parse(jd["needBaoTu"].ToString()));
            isOpened[currentIndex] = true;
            int wid = int.Parse(jd["wpId"].ToString());
            StartCoroutine(showWuPin(wid));
            // A wpId above 0 is an item that is added to inventory; otherwise only the gold text
            // is updated from jinbi.
            if (wid > 0)
            {
                JHDataTools.addUserWuPin(jd["wupin"]);
            }
            else
            {
                UM.jinBi.text = jd["jinbi"].ToString();
            }
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            //判断是藏宝图 不够，展示易物另外不够的消息
            UM.diamondExchangeUICtrl.openDialog("19", () =>
            {
                this.init();
            }, null);
            UM.pingBi.SetActive(false);   // 关闭挖宝
        }
        // If the guide is running, this is where it ends its dig step and moves on, whatever the
        // outcome.
        if (AppGlobal.UM.newPlayerGuide.isKaoGuGoing)
        {
            AppGlobal.UM.newPlayerGuide.isKaoGuGoing = false;
            AppGlobal.UM.newPlayerGuide.KaoGuClick();
        }
    }

    /// <summary>
    /// 展示物品 动画
    /// </summary>
    /// <param name="wid"></param>
    /// <returns></returns>
    private IEnumerator showWuPin(int wid)
    {

        // Waits 0.3 s after the dig effect spawns, then reveals the result. pingBi is released
        // only after a further 0.5 s, so on a successful dig input returns here.
        yield return new WaitForSeconds(0.3f);
        muImgs[currentIndex].transform.GetChild(0).gameObject.SetActive(false);
        //判断类型 展示
        UM.playAudio(UM.audioManager.b_Hint);

        // wid above 0 shows the item icon with its child; 0 shows the empty sprite; -1 shows the
        // dug sprite. Any other value leaves the sprite unchanged.
        if (wid > 0)
        {
            muImgs[currentIndex].overrideSprite = JhUtils.getWuPiIcon(wid + "", false);
            muImgs[currentIndex].transform.GetChild(0).gameObject.SetActive(true);
        }

        if (wid == 0)
        {
            muImgs[currentIndex].overrideSprite = notNullImg;
        }
        if (wid == -1)
        {
            muImgs[currentIndex].overrideSprite = openEdImg;
        }

        yield return new WaitForSeconds(0.5f);
        UM.pingBi.SetActive(false);   // 关闭挖宝

        this.checkOpenAll();
    }



    /// <summary>
    /// 看所有是否都被挖光了
    /// </summary>
    private void checkOpenAll()
    {
        // Returns at the first unopened slot. Only when all nine are true does init reload the
        // grid.
        for (int i = 0; i < 9; i++)
        {
            if (!isOpened[i])
            {
                return;
            }
        }
        //重新初始化界面
        init();
    }


}
