/*
 * Runs the arena screen. On enable it checks adventure progress, resumes the idle animations,
 * switches music and requests ranking info. The reply fills up to five opponent slots, and their
 * head buttons start a challenge. A challenge posts the chosen uid. On success it updates the
 * remaining count and the result panel, hands the battle data to PC.startPK, and reloads the
 * rankings when the fight ends. The sequences built in Awake are shared by OnEnable and OnDisable,
 * which play and pause them. direnNickName carries the clicked opponent's name through to the
 * battle reply.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;

public class JinJiChang : MonoBehaviour
{
    /// <summary>
    /// Exactly five slots. Reply record i fills slot i.
    /// </summary>
    private JinjiModel[] Direns;
    public Transform tiaoZhanParent;
    public AudioClip audioJingjiChang;
    public UIUtilManager UM;
    public PKControl PC;
    public GameObject isFirstGM;
    public Text nickName;
    private List<Sequence> seqss = new List<Sequence>();
    private int TzCount;
    public bool haveYinDao = false;
    public Text pkCount;
    public Text paiMingTxt;
    private string direnNickName = string.Empty;
    void Awake()
    {
        Direns = new JinjiModel[5];
        for (int i = 0; i < 5; i++)
        {
            // Children are stored in reverse order: child 0 goes to slot 4 and child 4 to slot 0.
            // tiaoZhanParent needs at least five children, or GetChild throws.
            Direns[4-i] = tiaoZhanParent.GetChild(i).GetComponent<JinjiModel>();
            Direns[4-i].gameObject.SetActive(false);
            //呼吸
            animAdle(Direns[4 - i].headBt.image.rectTransform);
        }
    }
    public void openShop(){
        JiFenShop jifenShop=Resources.Load<JiFenShop>("dialog/jiFenShop");
        JiFenShop jifenShopGM=Instantiate<JiFenShop>(jifenShop);
        jifenShopGM.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
        jifenShopGM.initShop();
    }
    public void animAdle(RectTransform img)
    {
        Sequence mySequence = DOTween.Sequence();
        // The random duration keeps the heads from breathing in step. One full cycle takes twice
        // this time, for example 1.2s for 0.6.
        float randomTime = UnityEngine.Random.Range(0.3f, 0.8f);
        mySequence.Append(img.DOScale(new Vector3(1, 0.98f, 1), randomTime));
        mySequence.Append(img.DOScale(new Vector3(1, 1, 1), randomTime));
        // -1 loops forever. The sequence only stops when OnDisable pauses it.
        mySequence.SetLoops(-1);
        mySequence.Insert(1, null);
        // Kept so that OnEnable and OnDisable can resume and pause every breathing loop.
        seqss.Add(mySequence);
    }

    void OnDisable()
    {
        UM.playBackMusic(UM.audioManager.bg_Default, 0.5f);
        //暂停动画
        for (int i = 0; i < seqss.Count; i++)
        {
            seqss[i].Pause();
        }
    }

    void OnEnable()
    {
        // Turning itself off inside OnEnable also triggers OnDisable, which restores the default
        // music.
        if (UM.maoxianLevel < 18)
        {
            UM.messageRect.showMessage("冒險通過18關后開啟競技場！");
            gameObject.SetActive(false);
            return;
        }
        //开始动画
        for (int i = 0; i < seqss.Count; i++)
        {
            seqss[i].Play();
        }
        nickName.text = UM.nickName.text;
        UM.playBackMusic(audioJingjiChang, 1);
        UM.loding.showLoding();
        loadPaiMing();
    }

    /// <summary>
    /// 加载排名
    /// </summary>
    private void loadPaiMing()
    {
        UM.loding.showLoding();
        HttpUtil h = new HttpUtil();
        WWWForm w = new WWWForm();
        h.resultHandler += new HttpUtil.ResultEvent(hu_resultHandler);
        h.post(AppGlobal.SERVER_IP + ServerAction.getJinJiChangInfo, w);
    }

    void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            // On a failed request the arena panel is closed.
            UM.setActiveForAnim(this.gameObject, false, 0f, true, true);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            UM.setActiveForAnim(this.gameObject, false, 0f, true, true);
            return;
        }
        JsonData datas = jd["data"];
        // Every slot is hidden first, so slots beyond the reply's count stay off. Three opponents
        // leave slots 3 and 4 hidden.
        for (int i = 0; i < Direns.Length; i++)
        {
            Direns[i].gameObject.SetActive(false);
        }
        // Stored as an int because goPK_resultHandler decrements it locally after each fight.
        TzCount = int.Parse(jd["pkCount"].ToString());
        pkCount.text = "本日剩余挑戰次數：" + TzCount;

        paiMingTxt.text = "當前排名\n<size=50><color=#FFE300FF>" + jd["paiMin"].ToString() + "</color></size>";

        if (jd["paiMin"].ToString() == "1")
        {
            isFirstGM.SetActive(true);
        }
        else
        {
            isFirstGM.SetActive(false);
        }
        // With no opponent data, only the count, rank and first-place marker are updated.
        if (datas == null)
        {
            return;
        }
        for (int i = 0; i < datas.Count; i++)
        {
            // This reply arrives on every enable and after every fight. Without clearing, the
            // clicks would stack listeners and start several challenges.
            Direns[i].headBt.onClick.RemoveAllListeners();
            string bid = datas[i]["uid"].ToString();
            string sex = "0";
            // headGid is "model&colour". "12&3" gives model "12" and colour "3". A value without
            // '&' keeps sex "0", which clears the material.
            string[] ss = datas[i]["headGid"].ToString().Split('&');
            if (ss.Length > 1)
            {
                sex = ss[1];
            }
            Direns[i].headBt.image.overrideSprite = JhUtils.getMonseterModel(ss[0]);
            if (sex != "0")
            {
                JhDataInfo.setByColor(sex, (Direns[i].headBt.image));
            }else{
                Direns[i].headBt.image.material = null;
            }
            Direns[i].headBt.image.SetNativeSize();
            // Copied into locals declared in the loop so each click handler captures its own
            // opponent.
            string tempNickName = datas[i]["nickName"].ToString();
            Direns[i].nameTxt.text = tempNickName;
            Direns[i].shiWuLian.text = datas[i]["level"].ToString();
            Direns[i].paiMing.text = "<size=30>排名:</size>" + datas[i]["paiMin"].ToString();
            // The last slot gets an extra label on its rank text.
            if (i == 4)
            {
                Direns[i].paiMing.text += "(越級)";
            }
            Direns[i].gameObject.SetActive(true);
            Direns[i].headBt.onClick.AddListener(() =>
            {
                direnNickName = tempNickName;
                goPK(bid);
            });
        }
        //进入竞技场显示引导选择对手
        if (datas.Count > 0 && UM.maoxianLevel == 19 && haveYinDao)
        {
            haveYinDao = false;
            List<TalkContentModel> talk = new List<TalkContentModel>();
            talk.Add(new TalkContentModel() { nickName = "洛怡", content = "在競技場你可以挑戰其他玩家的陣容，挑戰勝利會有大量經驗和魔票獎勵，失敗也有部分經驗和金幣", headId = "141", isLeft = false });
            talk.Add(new TalkContentModel() { nickName = "洛怡", content = "每日<color=yellow>21點</color>結算排名，發放獎勵。排名越前獎勵越豐厚", headId = "141", isLeft = false });
            talk.Add(new TalkContentModel() { nickName = "洛怡", content = "接下來我們挑戰一下其他支配者", headId = "141", isLeft = false });
            AppGlobal.UM.TK.startTk(talk, new Talk.mHandle(() =>
              {
                  UnityEngine.Events.UnityAction ev = null;
                  // ev is declared first so the lambda can pass itself to clearClick.
                  ev = () =>
                  {
                      AppGlobal.UM.newPlayerGuide.clearClick(ev, false);
                  };
                  AppGlobal.UM.newPlayerGuide.addEvent2(Direns[0].headBt, ev, 0.13f);
              }));
        }
    }
    //开始挑战
    void goPK(string bid)
    {
        PC.currentMaoXianLv = -1;
        UM.loding.showLoding();
        HttpUtil h = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("bid", JHCodeUtil.Encrypt(bid, AppGlobal.MMKey));
        h.resultHandler += new HttpUtil.ResultEvent(goPK_resultHandler);
        h.post(AppGlobal.SERVER_IP + ServerAction.jinJiChangPk, w);

    }

    void goPK_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        // When the server refuses, its message is shown and no challenge count is spent.
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // The blocking layer is removed again one second later by IeShowPaiMing.
        UM.pingBi.SetActive(true);
        // This is a local estimate clamped at zero. The next loadPaiMing replaces it with the
        // server's count.
        TzCount--;
        if (TzCount < 0)
        {
            TzCount = 0;
        }
        pkCount.text = "本日剩余挑戰次數：" + TzCount;
        // The player's name comes first and the opponent's second.
        string[] farmNames = new string[] { UM.nickName.text, direnNickName };
        PC.JL.gameObject.SetActive(true);
        PC.updateMonExp(jd["newMos"]);
        UM.jinBi.text = jd["usJinBi"].ToString();
        PC.JL.expTxt.text = "經驗+" + jd["exp"].ToString();
        PC.JL.jinbiTxt.text = "魔票+" + jd["jf"].ToString();
        // When the fight ends, the rankings are reloaded, which refills the slots and the counts.
        PC.startPK(jd, farmNames, () =>
        {//结束回调，竞技场刷新排名并关闭战斗界面
            loadPaiMing();
        },-1,0,UM.audioManager.bg_jingJiChang);
        StartCoroutine(IeShowPaiMing());
    }

    /// <summary>
    /// 1秒后关闭屏蔽ui
    /// </summary>
    /// <returns></returns>
    private IEnumerator IeShowPaiMing()
    {
        yield return new WaitForSeconds(1f);
        UM.pingBi.SetActive(false);
    }



    /// <summary>
    /// 布阵
    /// </summary>
    /// <param name="t"></param>
    public void showDefendUI(Transform t)
    {
        AppGlobal.UM.setParent(t);
        AppGlobal.UM.instenceGm("dialog/defendUI");
        UM.playBtClickAudio("click");
    }
}
