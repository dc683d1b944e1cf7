/*
 * Drives the tower-challenge panel. When enabled, it fetches the current floor, prize, best
 * record, remaining attempts and chosen creature from the server and shows them. The player can
 * pick a creature, which is posted encrypted. The player can also start a single challenge, a
 * quick one, or an automatic run of chained challenges, and can claim the accumulated prize. Every
 * request follows one pattern: show the loading overlay, post a form through HttpUtil, close the
 * overlay in the handler, and stop on a transport error, a null body or a state other than "1".
 * After each challenge result and each successful claim, init runs again so the displayed values
 * come fresh from the server.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

/**
 * 千层塔
 */
public class QianChengTa : MonoBehaviour {
    public GameObject autMask;
    public Text infoTxt;
    public Text shengyuTxt;
    public PaiWeiModel modelInfo;
    public Sprite wenhaoIcon;
    /// <summary>
    /// Selection dialog created by modelClick. topMonsterForQianCeng_resultHandler calls noClick on
    /// it, so that handler expects modelClick to have run first.
    /// </summary>
    CoMonSelectUI comSelectUI;
    /// <summary>
    /// Id of the creature picked in the selection dialog. "-1" means nothing is picked, and
    /// enterSelect will not post in that case.
    /// </summary>
    string currentUserMid = "-1";
    /// <summary>
    /// Set by pkGo for every challenge. It is only consulted when no automatic run is active.
    /// </summary>
    bool isKuaiDu;
    bool isAutomaticPk;
    /// <summary>
    /// Counts wins chained in the current automatic run. StopAutomatic resets it to 0.
    /// </summary>
    int automaticTime;
    private void OnEnable()
    {
        init();
        // Resets the scale before starting the endless 1 to 1.04 vertical yoyo. This way a
        // re-enable never starts from a stretched pose left by the tween killed in OnDisable.
        modelInfo.model.rectTransform.localScale = Vector3.one;
        modelInfo.model.rectTransform.DOScaleY(1.04f, 1.4f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_huodong, 1f);
    }
    void OnDisable()
    {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
        // Stops the infinite breathing tween. Without this it would keep running while the panel
        // is hidden.
        modelInfo.model.rectTransform.DOKill();
    }
	
	void init()
	{
		AppGlobal.UM.loding.showLoding ();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm frm = new WWWForm();
		httpUtil.resultHandler += getQianChengInfo_resultHandler;
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getQianChengInfo, frm);
	}
	void getQianChengInfo_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if(www.error != null)//判断返回值是否为空 为空则服务器没响应
		{
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			// Deactivating the panel triggers OnDisable, which restores the default background
			// music.
			gameObject.SetActive(false);
			return;
		}
		if(jd == null)//解析处理，判断是否有该键值对
		{
			Debug.Log("json空的");
			gameObject.SetActive(false);
			return;
		}
		
		//根据服务返回值做处理，防止错误返回值
		if(jd["state"].ToString() == "1")
		{
			// A state-1 reply must carry lv, god, maxLv, count and mid. The mid value selects the
			// creature shown in the portrait.
			infoTxt.text = "當前關卡:"+ jd["lv"]+"\n當前獎金:"+jd["god"]+"\n最高記錄:"+jd["maxLv"];
            shengyuTxt.text = "今日剩余次數:" + jd["count"];
            initP(jd["mid"].ToString(), modelInfo);
		}else
		{
			gameObject.SetActive(false);
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		}
		
	}

    void initP(string mid, PaiWeiModel pai)
    {
        // Only ids found in the local UserInfoJH.userMonsters map get a name, sprite, level and
        // score. Any other id, including "-1", only swaps in the question-mark sprite and leaves
        // the other fields as they were.
        if (UserInfoJH.userMonsters.ContainsKey(mid))
        {
            Monsters mo = UserInfoJH.userMonsters[mid];
            pai.moName.text = mo.name;
            pai.model.overrideSprite = JhUtils.getMonseterModel(mo.mid);
            pai.model.SetNativeSize();
            pai.tips.gameObject.SetActive(false);
            // When isBY is "1", JhDataInfo.setByColor tints the model. Otherwise the material is
            // cleared so a tint from a previously shown creature does not linger.
            if (mo.isBY == "1")
            {
                JhDataInfo.setByColor(mo.byColor, pai.model);
            }
            else {
                pai.model.material = null;
            }
            pai.lv.text = "等級:" + mo.level +" 評分:" + mo.pingJia;
        }
        else {
            pai.model.overrideSprite = wenhaoIcon;
        }
    }

    public void modelClick()
    {
        // Clears the previous choice, so closing the dialog without choosing leaves "-1".
        currentUserMid = "-1";
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform,false);
        comSelectUI.showComSelectUI(enterSelect, modelSelectClose, "選擇生物", "-1");
    }
    public void modelSelectClose()
    {
        currentUserMid = "-1";
    }

    public void enterSelect(string id)
    {
        currentUserMid = id;

        if (currentUserMid == "-1") {
            AppGlobal.UM.messageRect.showMessage("您還未選擇出戰生物！");
            return;
        }

        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm frm = new WWWForm();

        // The creature id is encrypted with AppGlobal.MMKey before it is posted.
        frm.AddField("userMid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));

        httpUtil.resultHandler += topMonsterForQianCeng_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.topMonsterForQianCeng, frm);
    }

    void topMonsterForQianCeng_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)//判断返回值是否为空 为空则服务器没响应
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)//解析处理，判断是否有该键值对
        {
            Debug.Log("json空的");
            return;
        }

        //根据服务返回值做处理，防止错误返回值
        if (jd["state"].ToString() == "1")
        {
            // The portrait only changes once the server has accepted the choice.
            initP(currentUserMid, modelInfo);
            comSelectUI.noClick();
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }

    }

    public void AutomaticPk()
    {
        // int.Parse throws if the level label does not hold a plain integer.
        if (int.Parse(AppGlobal.UM.level.text) < 30)
        {
            AppGlobal.UM.messageRect.showMessage("要使用自動挑戰需要食物鏈30級");
            return;
        }
        // The mask stays up for the whole run and is only lowered by StopAutomatic.
        isAutomaticPk = true;
        autMask.SetActive(true);
        AutomaticPkClick();
    }

    void AutomaticPkClick()
    {
        pkGo(false);
    }

    public void pkGo(bool isKuaiSu)
    {
        // Stored because the result handler has to know which mode started the request.
        isKuaiDu = isKuaiSu;
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm frm = new WWWForm();
        httpUtil.resultHandler += qianCengPk_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.qianCengPk, frm);
    }

    void qianCengPk_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)//判断返回值是否为空 为空则服务器没响应
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            StopAutomatic();
            return;
        }

        if (jd == null)//解析处理，判断是否有该键值对
        {
            Debug.Log("json空的");
            StopAutomatic();
            return;
        }
        if (jd ["state"].ToString () != "1") {
            AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
            StopAutomatic();
            return;
        }
        string[] names={AppGlobal.UM.nickName.text,"千層塔Lv"+ jd["lv"] };

		AppGlobal.UM.PC.currentMaoXianLv=1;
        string shengli = jd["shengli"].ToString();
        // On a win, the reward panel shows the prize. If wpData is present, the item is added to
        // the local inventory and displayed; otherwise the item slot is hidden.
        if (shengli == "1")
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "經驗+0";
            AppGlobal.UM.PC.JL.jinbiTxt.text = "獎金+" + jd["god"];
            JsonData wp = jd["wpData"];
            if (wp == null)
            {
                AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
            }
            else if (wp != null)
            {
                JHDataTools.addUserWuPin(wp);
                AppGlobal.UM.PC.JL.setWp(wp["wupinId"].ToString(), wp["name"].ToString(), wp["wpCount"].ToString());
            }
        }
        // Automatic mode is checked before quick mode, and AutomaticPkClick always passes false
        // for the quick flag.
        if (isAutomaticPk) {
            // A loss ends the run. The dialog's callbacks either replay the fight through startPK
            // or claim the prize through getJiangLi.
            if (shengli != "1")
            {
                AppGlobal.UM.dialogisOK.openDialog("很遺憾,您在本層挑戰失敗，獎金減半，請領取獎勵吧！", "觀看錄像", "領取", () =>
                {
                    AppGlobal.UM.PC.startPK(jd, names, () =>
                    {
                        if (shengli != "1")
                        {
                            AppGlobal.UM.dialogisOK.openDialog("很遺憾,您本次挑戰失敗，獎金減半，請領取獎勵吧！", "領取", "取消", getJiangLi, getJiangLi);
                        }
                        init();
                    }, -1, 0, AppGlobal.UM.audioManager.bg_huodong);
                }, getJiangLi);
                StopAutomatic();
            }
            else {
                string tsContent = "挑戰成功！獎金+" + jd["god"];
                if(jd["wpData"] != null) {
                    tsContent += ";" + jd["wpData"]["name"] + "×" + jd["wpData"]["wpCount"];
                }
                AppGlobal.UM.messageRect.showMessage(tsContent);
                // automaticTime starts at 0 and is tested before it is incremented. Wins 1 to 9
                // each schedule the next challenge 0.35 s later, and the tenth win stops the run,
                // so a run makes at most ten challenges.
                if (automaticTime >= 9) {
                    StopAutomatic();
                }
                else{
                    automaticTime++;
                    Invoke("AutomaticPkClick", 0.35f);
                }
            }
            // Refreshes floor and prize after every automatic result, even while the next
            // challenge is already scheduled.
            init();
        } else if (isKuaiDu)
        {
            if (shengli != "1")
            {
                AppGlobal.UM.dialogisOK.openDialog("很遺憾,您本次挑戰失敗，獎金減半，請領取獎勵吧！", "觀看錄像", "領取", () =>
                {
                    AppGlobal.UM.PC.startPK(jd, names, () =>
                    {
                        if (shengli != "1")
                        {
                            AppGlobal.UM.dialogisOK.openDialog("很遺憾,您本次挑戰失敗，獎金減半，請領取獎勵吧！", "領取", "取消", getJiangLi, getJiangLi);
                        }
                        init();
                    }, -1, 0, AppGlobal.UM.audioManager.bg_huodong);
                }, getJiangLi);
            }
            else {
                string tsContent = "挑戰成功！獎金+" + jd["god"];
                if (jd["wpData"] != null)
                {
                    tsContent += ";" + jd["wpData"]["name"] + "×" + jd["wpData"]["wpCount"];
                }
                AppGlobal.UM.dialogisOK.openDialog(tsContent, "確定", "關閉", null, null);
            }
            init();
        } else{
            // Normal mode always plays the fight through startPK. Its completion callback offers
            // the claim after a loss and then refreshes with init.
            AppGlobal.UM.PC.startPK(jd, names, () =>
            {
                if (shengli != "1")
                {
                    AppGlobal.UM.dialogisOK.openDialog("很遺憾,您本次挑戰失敗，獎金減半，請領取獎勵吧！", "領取", "取消", getJiangLi, getJiangLi);
                }
                init();
            }, -1, 0, AppGlobal.UM.audioManager.bg_huodong);
        }
    }

    /// <summary>
    /// Ends an automatic run by clearing the flag and counter, lowering the mask and cancelling any
    /// pending AutomaticPkClick.
    /// </summary>
    void StopAutomatic()
    {
        isAutomaticPk = false;
        automaticTime = 0;
        autMask.SetActive(false);
        CancelInvoke("AutomaticPkClick");
    }

    /// <summary>
    /// Asks for confirmation before claiming; the cancel choice passes no callback.
    /// </summary>
    public void jiangliClick()
    {
        AppGlobal.UM.dialogisOK.openDialog("確定領取獎勵嗎？", "領取", "取消", getJiangLi, null);
    }

    public void getJiangLi()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm frm = new WWWForm();
        httpUtil.resultHandler += getJiangLi_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getQianCengJiangLi, frm);
    }

    void getJiangLi_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)//判断返回值是否为空 为空则服务器没响应
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)//解析处理，判断是否有该键值对
        {
            Debug.Log("json空的");
            return;
        }
        // The server message is shown whether the claim succeeded or not.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1") {
            return;
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god,false);
        // The coin total is taken from the reply rather than computed locally, and init then
        // refreshes the panel.
        AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
        init();
    }

}
