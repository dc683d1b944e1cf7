/*
 * A Unity panel runs the two extraction modes, jiYin and zhuangBei, each as a single pull or a
 * ten-pull, against the server. OnEnable checks the player level, slides the panels in and asks
 * the server for the counters that fill the free-pull titles and the guaranteed-drop texts.
 * Open1Extract and Open10ExtractOk store the chosen mode in currentType, post it encrypted, and
 * send the reply to chouQuJiYin_resultHandler. That handler picks an animation coroutine by
 * currentType and leaves expWpData for Close1 or Close10, which reset the effects and pass that
 * data to AppGlobal.UM.wuPinJLDig.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System;
using DG.Tweening;

public class Extract : MonoBehaviour {

    public GameObject jiYinModel;
    public GameObject zhuangBeiModel;
    public GameObject effect1;
    public GameObject effect2;
    public GameObject info;
    public Button ok;
    public Transform imageGroup;
    /// <summary>
    /// Static, so every instance shares it. Awake fills it with imageGroup's children in order, and
    /// Start10Effect reads the first ten entries as the target positions of the ten result items.
    /// </summary>
    private static Transform[] Image10List = new Transform[10];
    public Transform itemGroup;
    public GameObject effect3;
    public GameObject effect4;
    public GameObject modelJiYinPre;
    public GameObject modelZhuangBeiPre;
    private Sequence sq;
    public GameObject cxtractGm;
    private Button jiYinBt;
    private Button zhuangBeiBt;
    public Text zbCt;
    public Text jyCt;
    /// <summary>
    /// Set before each request and read when the reply arrives to choose the result branch, so it
    /// must keep its value until the response is handled.
    /// </summary>
    private string currentType = string.Empty;
    private RectTransform jiYinPanel;
    private RectTransform zhuangBeiPanel;
    private RectTransform inBg;
    public Text title1;
    public Text title2;
    void Awake()
    {
        zhuangBeiBt = transform.Find("firstLayer/zhuangBei/fightBtn").GetComponent<Button>();
        zhuangBeiBt.onClick.AddListener(delegate()
        {
            AppGlobal.UM.DestoryTipsHas(title2.transform);
        });
        jiYinBt = transform.Find("firstLayer/jiYin/fightBtn").GetComponent<Button>();
        jiYinBt.onClick.AddListener(delegate()
        {
            AppGlobal.UM.DestoryTipsHas(title1.transform);
        });
        jiYinPanel = transform.Find("firstLayer/jiYin").GetComponent<RectTransform>();
        zhuangBeiPanel = transform.Find("firstLayer/zhuangBei").GetComponent<RectTransform>();
        inBg = transform.Find("firstLayer/Bg").GetComponent<RectTransform>();
        // Assumes imageGroup has no more children than the ten slots of Image10List.
        for (int a = 0; a < imageGroup.childCount; a++)
        {
            Image10List[a] = imageGroup.GetChild(a);
        }
    }
    void OnEnable()
    {
        // The level is parsed from the UI text. Below 17 a message is shown and the object is
        // destroyed, and the return keeps the info request from being sent, because Destroy only
        // takes effect at the end of the frame.
        if (int.Parse(AppGlobal.UM.level.text) < 17)
        {
            AppGlobal.UM.messageRect.showMessage("提取功能需要食物鏈達到17級才能開啟，快去提報食物鏈吧！");
            Destroy(gameObject);
            return;
        }
        AppGlobal.UM.playBtClickAudio("click");
        AppGlobal.UM.loding.showLoding();
        HttpUtil hutil = new HttpUtil();
        WWWForm form = new WWWForm();
        hutil.resultHandler += getChouQuInfo_resultHandler;
        hutil.post(AppGlobal.SERVER_IP + ServerAction.getChouQuInfo, form);

        // The two panels and the background start at y 766 and slide to 0 over 0.7s. The same
        // slide replays whenever OnEnable is called again after a single pull.
        zhuangBeiPanel.localPosition = new Vector3(zhuangBeiPanel.localPosition.x, 766, 0);
        zhuangBeiPanel.DOLocalMoveY(0, 0.7f);
        jiYinPanel.localPosition = new Vector3(jiYinPanel.localPosition.x, 766, 0);
        jiYinPanel.DOLocalMoveY(0, 0.7f);
        inBg.localPosition = new Vector3(inBg.localPosition.x, 766, 0);
        inBg.DOLocalMoveY(0, 0.7f);
    }
    void getChouQuInfo_resultHandler(WWW www, JsonData jd)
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
        // In this handler, state "2" ends silently and leaves the titles and counters unchanged.
        if (jd["state"].ToString() == "2")
        {
            return;
        }
        // The server value is compared with 24. For example, jy = 20 gives the title "4" followed
        // by the hours text, while 24 or more shows the free text and attaches a tips badge, which
        // the button listeners from Awake remove.
        int jiYinCt = int.Parse(jd["data"]["jy"].ToString());
        if (jiYinCt >= 24)
        {
            title1.text = "本次免費";
            AppGlobal.UM.ShowTipsHas(title1.transform, new Vector3(65, -54, 0), Vector3.one);
        }
        else
        {
            title1.text = (24 - jiYinCt) + "小時后免費";
        }
        int shuCt = int.Parse(jd["data"]["zb"].ToString());
        if (shuCt >= 24)
        {
            title2.text = "本次免費";
            AppGlobal.UM.ShowTipsHas(title2.transform, new Vector3(65, -54, 0), Vector3.one);
        }
        else
        {
            title2.text = (24 - shuCt) + "小時后免費";
        }
        int zbCtC = int.Parse(jd["data"]["zbCt"].ToString());
        int jyCtC = int.Parse(jd["data"]["jyCt"].ToString());
        // The server counts are turned into pulls remaining out of 11. For example, zbCt = 7 gives
        // 4, so the text reads "再提取4次…". A count of 10 or more gives 1 or less and selects the
        // red, larger highlighted line.
        zbCtC = 11 - zbCtC;
        jyCtC = 11 - jyCtC;
        if (zbCtC <= 1)
        {
            zbCt.text = "<size=30><color=red>本次提取至少獲得S級裝備</color></size>";
        }
        else
        {
            zbCt.text = "再提取" + zbCtC + "次至少獲得S級裝備";
        }
        if (jyCtC <= 1)
        {
            jyCt.text = "<size=30><color=red>本次提取必得稀有基因</color></size>";
        }
        else
        {
            jyCt.text = "再提取" + jyCtC + "次必得稀有基因";
        }

        // The flag is cleared after jiyinChouQuOver so the guide step runs only the first time
        // this info arrives.
        if (AppGlobal.UM.newPlayerGuide.firstTiQu)
        {
            AppGlobal.UM.newPlayerGuide.jiyinChouQuOver();
            AppGlobal.UM.newPlayerGuide.firstTiQu = false;
        }
    }
    public void Open1Extract(bool isJiYinExtract)
    {
        if (isJiYinExtract)
        {
            currentType = "jiYin1";
        }
        else
        {
            currentType = "zhuangBei1";
        }

        AppGlobal.UM.loding.showLoding();
        HttpUtil hutil = new HttpUtil();
        WWWForm form = new WWWForm();
        hutil.resultHandler += chouQuJiYin_resultHandler;
        // The mode string is encrypted with AppGlobal.MMKey before being posted. Single and ten
        // pulls use the same server action and differ only in this field.
        form.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));
        hutil.post(AppGlobal.SERVER_IP + ServerAction.chouQuJiYin, form);
        // The ok button's old listeners are removed so that only Close1 runs when it is pressed.
        ok.onClick.RemoveAllListeners();
        ok.onClick.AddListener(Close1);
        AppGlobal.UM.playAudio(audioXiaJiang, false);
    }

    public AudioClip audioXiaJiang;
    public AudioClip audioBao;
    public AudioClip audioOk;

    void chouQuJiYin_resultHandler(WWW www, JsonData jd)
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
        // State "2" shows the server message and a dialog whose callback opens the "chongzhi"
        // window under Window/dialog.
        if (jd["state"].ToString() == "2")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            AppGlobal.UM.dialogisOK.openDialog("鑽石不足，是否前往儲值？", "儲值", "放棄", delegate()
            {
                AppGlobal.UM.setActiveForAnim(GameObject.Find("Window/dialog").transform.Find("chongzhi").gameObject, true);
            }, null);
            return;
        }
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            // With maoxianLevel 1, a guide event is attached to this panel's close button, found
            // by the path of the cloned panel.
            if (AppGlobal.UM.maoxianLevel == 1)
            {
                AppGlobal.UM.newPlayerGuide.addEvent2(GameObject.Find("Window/dialog/jiYinTiQu(Clone)/firstLayer/close").GetComponent<Button>(), AppGlobal.UM.newPlayerGuide.mapClick);
            }
            return;
        }
        // On success the overlay is shown, the diamond text is replaced with the server value, the
        // items in "wps" are added through JHDataTools, and expWpData is kept until Close1 or
        // Close10 shows it.
        cxtractGm.SetActive(true);
        AppGlobal.UM.zuanShi.text = jd["zuanShi"].ToString();
        JHDataTools.addUserWuPins(jd["wps"]);
        expWpData = jd["expWpData"];
        switch (currentType)
        {
            case "jiYin1":
                // A single pull uses only the first element of "wps". The jiYin model gets its
                // sprite from "gwIdJh" and the zhuangBei model gets its sprite from "wupinId".
                SetModelSize(jiYinModel, jd["wps"][0]["gwIdJh"].ToString());
                StartCoroutine(Start1Effect(jiYinModel));
                resultTitleTxt.text = "恭喜你獲得了 - <color=#00FF0CFF>" + jd["wps"][0]["name"].ToString() + "</color> 基因";
                resultShuXingTxt.text = JHDataTools.getZhuangBeiShuXing(JHDataTools.getWuPinObj(jd["wps"][0]));
                // OnEnable is run again to refresh the free-pull titles and counters after the
                // pull. It also repeats the level check, the click sound and the panel slide.
                OnEnable();
                break;
            case "zhuangBei1":
                GetZhuangBei(zhuangBeiModel, jd["wps"][0]["wupinId"].ToString());
                StartCoroutine(Start1Effect(zhuangBeiModel));
                // The "wpLevel" number is converted to a grade label by
                // JhDataInfo.getZhuangBeiPinJi and placed in red text.
                resultTitleTxt.text = "恭喜你獲得了<color=red>" + JhDataInfo.getZhuangBeiPinJi(int.Parse(jd["wps"][0]["wpLevel"].ToString())) + "</color>級裝備 - <color=#00FF0CFF>" + jd["wps"][0]["name"].ToString() + "</color>";
                resultShuXingTxt.text = JHDataTools.getZhuangBeiShuXing(JHDataTools.getWuPinObj(jd["wps"][0]));
                OnEnable();
                break;
            case "jiYin10":
                
                cxtractGm.SetActive(true);
                StartCoroutine(Start10Effect(true, jd["wps"]));
                // The Close1 listener added when the ten-pull request was sent is replaced here,
                // so ok closes through Close10 and clears the ten instantiated items.
                ok.onClick.RemoveAllListeners();
                ok.onClick.AddListener(Close10);
                break;
            case "zhuangBei10":
                cxtractGm.SetActive(true);
                StartCoroutine(Start10Effect(false, jd["wps"]));
                ok.onClick.RemoveAllListeners();
                ok.onClick.AddListener(Close10);
                break;
        }
    }
    public Text resultTitleTxt;
    public Text resultShuXingTxt;
    JsonData expWpData;
    public void Open10Extract(bool isJiYinExtract)
    {
        // The delegate runs Open10ExtractOk with the same flag, so nothing is sent until the
        // dialog's action is chosen.
        AppGlobal.UM.dialogisOK.openDialog("是否確定連續10次提取？", "提取十次", "取消", delegate()
        {
            Open10ExtractOk(isJiYinExtract);
        }, null);
    }
    void Open10ExtractOk(bool isJiYinExtract)
    {
        if (isJiYinExtract)
        {
            currentType = "jiYin10";
        }
        else
        {
            currentType = "zhuangBei10";
        }

        AppGlobal.UM.loding.showLoding();
        HttpUtil hutil = new HttpUtil();
        WWWForm form = new WWWForm();
        hutil.resultHandler += chouQuJiYin_resultHandler;
        form.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));
        hutil.post(AppGlobal.SERVER_IP + ServerAction.chouQuJiYin, form);

        ok.onClick.RemoveAllListeners();
        ok.onClick.AddListener(Close1);
        AppGlobal.UM.playAudio(audioXiaJiang, false);
    }
    IEnumerator Start1Effect(GameObject resultModel)
    {
        effect1.SetActive(true);
        // Both the model image and its first child start fully transparent, so nothing shows
        // during the 2s lead-in effect.
        resultModel.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        resultModel.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0);
        yield return new WaitForSeconds(2f);
        effect2.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        AppGlobal.UM.playAudio(audioBao, false);
        resultModel.SetActive(true);
        // zhuangBei1 only fades both images in over 0.6s. Every other mode plays a burst: the
        // child appears at alpha 0.2 and scale 0.4, the model grows from 0.5 to 1.7 scale, then it
        // settles at 1.4 while fading out as the child fades in to full size.
        if (currentType != "zhuangBei1")
        {
            resultModel.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.2f);
            resultModel.transform.GetChild(0).localScale = Vector3.one * 0.4f;
            resultModel.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);

            yield return new WaitForSeconds(0.5f);
            resultModel.transform.localScale = Vector3.one * 0.5f;
            resultModel.transform.DOScale(1.7f, 1.0f);
            resultModel.GetComponent<Image>().color = new Color(1, 1, 1, 0.2f);
            resultModel.GetComponent<Image>().DOFade(0.8f, 1);

            yield return new WaitForSeconds(1);
            resultModel.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            resultModel.GetComponent<Image>().DOFade(0, 0.5f).SetEase(Ease.OutSine);
            resultModel.transform.DOScale(1.4f, 0.5f).SetEase(Ease.OutSine);

            resultModel.transform.GetChild(0).GetComponent<Image>().DOFade(1, 0.4f);
            resultModel.transform.GetChild(0).DOScale(1f, 0.6f);
        }
        else
        {
            resultModel.GetComponent<Image>().DOFade(1, 0.6f);
            resultModel.transform.GetChild(0).GetComponent<Image>().DOFade(1f, 0.6f);
        }

        // An endless yoyo between the current y and -50 every 2s. Close1 stops it with DOKill and
        // resets the position to y -100.
        resultModel.transform.DOLocalMoveY(-50, 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

        // Timeline: the info panel and ok button appear about 4.1s after the start for the burst
        // and about 2.6s for zhuangBei1.
        yield return new WaitForSeconds(0.5f);
        info.SetActive(true);
        ok.gameObject.SetActive(true);
        AppGlobal.UM.playAudio(audioOk, false);
    }
    IEnumerator Start10Effect(bool isJiYin, JsonData wpData)
    {
        effect1.SetActive(true);
        effect3.SetActive(true);
        yield return new WaitForSeconds(2f);
        effect4.SetActive(true);

        yield return new WaitForSeconds(0.15f);
        // Exactly ten entries of wpData are read, so the reply must hold at least ten items.
        for (int a = 0; a < 10; a++)
        {
            GameObject modelGo = null;
            Text name = null;
            if (isJiYin)
            {
                modelGo = Instantiate(jiYinModel);
                name = modelGo.transform.Find("zname").GetComponent<Text>();
                name.text = wpData[a]["name"].ToString();
                SetModelSize(modelGo, wpData[a]["gwIdJh"].ToString());
            }
            else
            {
                modelGo = Instantiate(zhuangBeiModel);
                name = modelGo.transform.Find("zname").GetComponent<Text>();
                name.text = wpData[a]["name"].ToString();
                GetZhuangBei(modelGo, wpData[a]["wupinId"].ToString());
            }
            modelGo.transform.SetParent(itemGroup, false);
            modelGo.transform.localPosition = new Vector3(0, -140, 0);
            // t copies the loop index for the completion delegate. modelGo and name are declared
            // inside the loop, so each delegate gets its own item.
            int t = a;
            // Each item rises from y -140 to 10 above its slot in 0.3s and then drops onto the
            // slot in 0.2s. Over the same 0.5s it moves to the slot's x.
            modelGo.transform.DOLocalMoveY(Image10List[a].localPosition.y + 10, 0.3f).OnComplete(
               delegate ()
               {
                   modelGo.transform.DOLocalMoveY(Image10List[t].localPosition.y, 0.2f).SetEase(Ease.InSine);
               });
            modelGo.transform.DOLocalMoveX(Image10List[a].localPosition.x, 0.5f).OnComplete(
               delegate () {
                   // When the x move ends, the item bobs 9 units down and back with a random 1.2
                   // to 1.8s period, so the ten items move out of step, and its name appears.
                   modelGo.transform.DOLocalMoveY(modelGo.transform.localPosition.y - 9, UnityEngine.Random.Range(1.2f, 1.8f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
                   name.gameObject.SetActive(true);
               });
            modelGo.SetActive(true);
            // Items start 0.18s apart, so the ok button appears about 2 + 0.15 + 10 × 0.18 + 0.4 =
            // 4.35s after the effect starts.
            yield return new WaitForSeconds(0.18f);
        }


        yield return new WaitForSeconds(0.4f);
        ok.gameObject.SetActive(true);
        AppGlobal.UM.playAudio(audioOk, false);
    }
    public void Close1()
    {
        cxtractGm.SetActive(false);
        info.SetActive(false);
        ok.gameObject.SetActive(false);
        jiYinModel.SetActive(false);
        zhuangBeiModel.SetActive(false);
        // DOKill stops the endless bob. Scale and color are reset because Start1Effect left the
        // jiYin model at 1.4 scale and faded out.
        jiYinModel.transform.DOKill();
        jiYinModel.transform.localScale = Vector3.one;
        jiYinModel.GetComponent<Image>().color = Color.white;
        zhuangBeiModel.transform.DOKill();
        effect1.SetActive(false);
        effect2.SetActive(false);
        jiYinModel.transform.localPosition = new Vector3(0, -100f, 0);
        zhuangBeiModel.transform.localPosition = new Vector3(0, -100f, 0);
        ok.onClick.RemoveAllListeners();
        // The data kept from the last reply is passed to wuPinJLDig after the effects are hidden.
        AppGlobal.UM.wuPinJLDig.showWuPin(expWpData);
    }
    void Close10()
    {
        cxtractGm.SetActive(false);
        ok.gameObject.SetActive(false);
        ok.onClick.RemoveAllListeners();
        effect1.SetActive(false);
        effect2.SetActive(false);
        effect3.SetActive(false);
        effect4.SetActive(false);
        // Destroys the first ten children of itemGroup, which are the items Start10Effect
        // instantiated.
        for (int a = 0; a < 10; a++)
        {
            Destroy(itemGroup.GetChild(a).gameObject);
        }
        ok.onClick.RemoveAllListeners();
        AppGlobal.UM.wuPinJLDig.showWuPin(expWpData);
    }
    void SetModelSize(GameObject model,string modelNum)
    {
        Image img = model.GetComponent<Image>();
        // The sprite is shown at native size and then scaled to 90%. For example, a 200×300 sprite
        // becomes 180×270.
        img.overrideSprite = JhUtils.getMonseterModel(modelNum);
        img.SetNativeSize();
        img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * 0.9f, img.rectTransform.sizeDelta.y * 0.9f);
    }
    void GetZhuangBei(GameObject model, string modelNum)
    {
        Image img = model.GetComponent<Image>();
        // Unlike SetModelSize, this keeps the Image's current size and swaps only the sprite.
        img.overrideSprite= JhUtils.getWuPiIcon(modelNum);  
    }

    public void exit()
    {
        // Removes the tips badge from the main window's tiqu entry and sets the "jYResult"
        // red-point value to "0" before destroying the panel through destroyGm.
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window/ScenceWinowMain/itemScroll/tiqu").transform);
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("jYResult", "0");
        AppGlobal.UM.destroyGm(gameObject);
    }
    public void openZbTuJian()
    {
        // The prefab is loaded from Resources and parented under Window/dialog with
        // worldPositionStays false, so it keeps its own local layout.
        GameObject zb = Instantiate(Resources.Load<GameObject>("dialog/EquipsHandBook"));
        zb.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
    }

}
