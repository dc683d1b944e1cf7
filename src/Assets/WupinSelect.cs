/*
 * Runs a slide-in panel that lists the player's unassigned items of one category, 12 per page, and
 * shows the two equipment slots and one gene slot of the monster picked in MonsterSelect. Opening
 * the panel fills zhuangbeiList from UserInfoJH.userWupinList, and MakeUIUpdate draws the current
 * page. Clicking a grid item or an equipped slot opens a detail dialog whose action is stored in
 * DialogZbType. zhuangbeiZb then sends an equip, unequip or learn-skill request. The result
 * handlers write the server's updated monster back into UserInfoJH, move the item between the list
 * and the monster, and redraw both views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WupinSelect : MonoBehaviour
{

    public Text pageTxt;
    public Image zb1;
    public Image zb2;
    public Image zbjy;
    public Sprite defaultWupinSp;
    public MonsterSelect monsterSelect;
    public UIUtilManager UM;
    public Transform wupinParent;
    private RectTransform RT;
    private Button bgClose;
    public Text PanelName;
    /// <summary>
    /// Category being listed: 0 equipment, 1 gene, 3 Pangu stone; the result handlers use it to
    /// decide whether a returned item belongs in the current list.
    /// </summary>
    public int currentType;
    private int allPage = 1;
    private int currentPage = 1;
    List<Button> mosList = new List<Button>();
    /// <summary>
    /// uWpId of the item drawn in each of the 12 grid slots, or empty for a blank slot.
    /// </summary>
    private string[] wupinIds = new string[12];
    /// <summary>
    /// Items shown in the grid, with none assigned to a monster (guaiWuId "0"); grid slot i on page
    /// p maps to index (p-1)*12+i.
    /// </summary>
    private List<WupinData> zhuangbeiList = new List<WupinData>();
    /// <summary>
    /// Item ids of the selected monster in the order gene, first equipment, second equipment. This
    /// order differs from zbOverIds.
    /// </summary>
    public String[] zbnums=new String[3];
    public GameObject zhuangBeiDialog;
    string currentWuPinId = "0";
    public Text zbname;
    public Text zbType;
    public Text zbDes;
    public Text zbShuxing;
    public Text zbPinZhiTxt;
    public Text dialogSuTxt;
    public Image Zbicon;
    /// <summary>
    /// Action for the dialog's button: 1 equip, 2 unequip, 3 learn skill.
    /// </summary>
    private int DialogZbType = 1;
    /// <summary>
    /// List index of the last clicked grid item; hu_resultHandler removes that entry after a
    /// successful equip.
    /// </summary>
    private int currentListId;
    /// <summary>
    /// uWpId of the selected monster's first equipment, second equipment and gene, indexed like the
    /// slots passed to zhuangbeiUP.
    /// </summary>
    private string[] zbOverIds = new string[3];
    void Awake()
    {
        RT = GetComponent<RectTransform>();
        bgClose = transform.Find("BG/ZhuangBeiClose").GetComponent<Button>();
        // MakeUIUpdate touches slots 0 to 11, so wupinParent needs at least 12 button children.
        for (int i = 0; i < wupinParent.childCount; i++)
        {
            mosList.Add(wupinParent.GetChild(i).GetComponent<Button>());
        }
    }

	private void initPanGuShi()
	{
		currentType = 3;
		zhuangbeiList.Clear ();
		foreach (WupinData wpd in UserInfoJH.userWupinList.Values) 
		{
			// Only unassigned items whose type is "盤古石" are listed.
			if(wpd.guaiWuId=="0"&&wpd.type=="盤古石")
			{
				zhuangbeiList.Add (wpd);
			}
		}
		MakeUIUpdate ();
	}

    /// <summary>
    /// Type 0 collects items of type "裝備" and type 1 items of type "基因", all unassigned; any other
    /// type leaves the list empty. Only the equipment list is kept sorted by level.
    /// </summary>
    private void initZhuangbeiWupin(int type)
    {
        currentType = type;
        zhuangbeiList.Clear();
        foreach (WupinData wpd in UserInfoJH.userWupinList.Values)
        {
            if (type == 0&&wpd.guaiWuId=="0" && wpd.type == "裝備")
            {
                zhuangbeiList.Add(wpd);
                SortingLevel(zhuangbeiList);
            }
            if (type == 1 &&wpd.guaiWuId=="0"&& wpd.type == "基因")
            {
                zhuangbeiList.Add(wpd);
            }
        }
        MakeUIUpdate(); 
    }
    public void OpenZhuangbeiPanel(int type)
    {
        OpenAnim();
        currentPage = 1;
        initZhuangbeiWupin(type);
        if (type == 1)
            PanelName.text = "基  因";
        else
            PanelName.text = "裝  備";
    }
    public void OpenPanGuShi()
    {
        OpenAnim();
        currentPage = 1;
        initPanGuShi();
        PanelName.text = "盤古石";
    }

    /// <summary>
    /// Bubble sort by wpLevel, highest first. Levels [1,3,2] become [3,2,1]. Items with equal
    /// levels keep their order because only a strictly lower level is swapped.
    /// </summary>
    private void SortingLevel(List<WupinData> wpData)
    {
        int count = wpData.Count;
        for (int j = 0; j < count; j++)
        {
            for (int i = 0; i < count - 1 - j; i++)
            {
                if (wpData[i].wpLevel < wpData[i + 1].wpLevel)
                {
                    var temp = wpData[i + 1];
                    wpData[i + 1] = wpData[i];
                    wpData[i] = temp;
                }
            }
        }
    }

    void OpenAnim()
    {
        gameObject.SetActive(true);
        // Starts off-screen at x -330 every time, so a repeat open replays the slide from the same
        // place.
        RT.anchoredPosition = new Vector3(-330, 0, 0);
        // Stops any running open or close tween without jumping it to its end, so a pending close
        // can't deactivate the panel after this open.
        RT.DOKill(false);
        RT.DOAnchorPosX(275, 0.1f).OnComplete(() =>
        {
            // The background close listener is added only once the slide has finished, so a click
            // during the slide does nothing.
            bgClose.onClick.AddListener(CloseAnim);
        });
    }

    public void CloseAnim()
    {
        if (!gameObject.activeSelf)
            return;
        // Listeners are removed first, so further background clicks can't restart the close tween.
        bgClose.onClick.RemoveAllListeners();
        RT.DOKill(false);
        RT.DOAnchorPosX(-330, 0.1f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
    void OnDisable()
    {
        // Runs whatever listeners the background button has at this moment. The list is then
        // emptied, so the next open rebuilds it.
        bgClose.onClick.Invoke();
        zhuangbeiList.Clear();
    }
    /// <summary>
    /// Scans every owned item assigned to guaiwuId. A gene fills the gene slot, the first equipment
    /// fills zb1 and the second fills zb2. Any further equipment is ignored, and with several genes
    /// the last one scanned stays. "0" matches nothing, so passing it just clears the three slots.
    /// </summary>
    public void selectMonsterToZBChange(string guaiwuId)
    {
        zb1.overrideSprite = null;
        zb2.overrideSprite = null;
        zbjy.overrideSprite = null;
        int zbNum = 1;
        zbOverIds[0] = null;
        zbOverIds[1] = null;
        zbOverIds[2] = null;
        zbnums[0] = string.Empty;
        zbnums[1] = string.Empty;
        zbnums[2] = string.Empty;
        foreach (WupinData wpd in UserInfoJH.userWupinList.Values)
        {
            if (wpd.guaiWuId==guaiwuId&&guaiwuId!="0")
            {
                Sprite sp = JhUtils.getWuPiIcon(wpd.wpId,false);
                if (wpd.type == "基因")
                {
                    zbnums[0] = wpd.wpId;
                    zbjy.overrideSprite = sp;
                    zbOverIds[2] = wpd.uWpId;
                    continue;
                }
                if (zbNum == 1 && wpd.type == "裝備")
                {
                    zbnums[1] = wpd.wpId;
                    zb1.overrideSprite = sp;
                    zbNum = 2;
                    zbOverIds[0] = wpd.uWpId;
                    continue;
                }
                if (zbNum == 2 && wpd.type == "裝備")
                {
                    zbnums[2] = wpd.wpId;
                    zbOverIds[1] = wpd.uWpId;
                    zb2.overrideSprite = sp;
                }
            }
        }
    }
	private void MakeUIUpdate()
	{
		// Page count is Count/12, raised to 1 when that is 0 and increased by one when there is a
		// remainder over 12. 25 items give 2+1=3 pages, 12 items give 1, and 5 items give 1.
		allPage=zhuangbeiList.Count/12;
		if(allPage<1)
		{
			allPage=1;
			currentPage=1;
		}
		if(zhuangbeiList.Count%12!=0&&zhuangbeiList.Count>12)
			allPage=allPage+1;
		if(currentPage>allPage)
			currentPage=allPage;
		pageTxt.text=currentPage+"/"+allPage;
		int statIndex = (currentPage - 1) * 12;
		int indexS=0;
		// Each of the 12 slots is reset before filling, so slots past the end of the list show the
		// default sprite, an empty name and no count. Page 2 of 25 items draws list indices 12 to
		// 23.
		for (int i = statIndex; i < statIndex + 12; i++, indexS++)
		{
			mosList [indexS].image.sprite = defaultWupinSp;
			mosList [indexS].transform.Find ("name").GetComponent<Text> ().text = string.Empty;
            Text numTxt = mosList[indexS].transform.Find("num").GetComponent<Text>();
            numTxt.gameObject.SetActive(false);
			wupinIds [indexS] = string.Empty;
			Debug.Log (zhuangbeiList.Count + "--" + currentPage + "--" + currentType + "--" + i + "--" + indexS);
			if (i < zhuangbeiList.Count) 
			{
				wupinIds [indexS] = zhuangbeiList [i].uWpId;
				Sprite sp = JhUtils.getWuPiIcon (zhuangbeiList [i].wpId,false);
				mosList [indexS].image.sprite = sp;
				mosList [indexS].transform.Find ("name").GetComponent<Text> ().text = zhuangbeiList [i].name;
                // The stack count is shown only for stacks larger than one.
                if (zhuangbeiList[i].count > 1)
                {
                    numTxt.gameObject.SetActive(true);
                    numTxt.text = zhuangbeiList[i].count.ToString();
                }
			}
		}
	}

    public void nextPage()
    {
        if (allPage == 0)
        {
            return;
        }
        // Clamped to the last page; MakeUIUpdate redraws and rewrites the same page label.
        currentPage++;
        if (currentPage > allPage)
            currentPage = allPage;
        pageTxt.text = currentPage + "/" + allPage;
        MakeUIUpdate();
    }
    public void upPage()
    {
        if (allPage == 0)
        {
            return;
        }
        // Clamped at page 1.
        currentPage--;
        if (currentPage == 0)
            currentPage = 1;
        pageTxt.text = currentPage + "/" + allPage;
        MakeUIUpdate();
    }

    public void zhuangBeiClickItem(int index)
    {
        Debug.Log(index);
        if (wupinIds[index] == null || wupinIds[index] == string.Empty)
        {
            Debug.Log("空");
            return;
        }
        // Converts the slot on this page to a list index. Page 2, slot 3 gives 12+3=15.
        int currentlistId = (currentPage - 1) * 12;
        currentListId = currentlistId + index;
        WupinData wdd = zhuangbeiList[currentListId];
        currentWuPinId = wdd.uWpId;
        Sprite sp = mosList[index].image.sprite;
        // Pangu stones open in learn mode; all other grid items open in equip mode.
        if(wdd.type=="盤古石")
            showWuPinDialog(wdd, sp, 3);
        else
            showWuPinDialog(wdd, sp, 1);
    }

    void showWuPinDialog(WupinData wdd, Sprite sp, int type)
    {
        // Stored for zhuangbeiZb, which reads it to pick the request.
        DialogZbType = type;
        zbShuxing.gameObject.SetActive(true);
        if (type == 1)
            dialogSuTxt.text = "裝備";
        if (type == 2)
            dialogSuTxt.text = "卸下";
		if(type==3)
			dialogSuTxt.text="學習";
        zbname.text = wdd.name;
        zbType.text = "類型:" + wdd.type;
        zbPinZhiTxt.text = JhDataInfo.getZhuangBeiPinJi(wdd.wpLevel);
        zbDes.text = wdd.description;
        Zbicon.sprite = sp;
        string shucuxing = JHDataTools.getZhuangBeiShuXing(wdd);
        zbShuxing.text = shucuxing;
        if (wdd.type == "盤古石")
        {
            // For Pangu stones the second '|' field of skils is the skill id. "-1" means there is
            // no skill to describe; any other value must be a key of UserInfoJH.Skills.
            string skid = wdd.skils.Split('|')[1];
            if (skid != "-1")
                zbShuxing.text = zbShuxing.text+"<color=#CCF6FFFF>(" + UserInfoJH.Skills[skid].zhongzu + ")</color>\n" + UserInfoJH.Skills[skid].description;
        }
        // If the dialog is already open it is only refilled, not shown again.
        if (!zhuangBeiDialog.activeSelf)
                AppGlobal.UM.showGmScritp.showGM(zhuangBeiDialog);
        
    }

    public void zhuangbeiUP(int index)
    {
        // A null entry means that slot is empty on the selected monster.
        if (zbOverIds[index] == null)
        {
            Debug.Log("沒有裝備");
            return;
        }
        string id = zbOverIds[index];
        currentWuPinId = id;
        WupinData wpd = UserInfoJH.userWupinList[id];
        Sprite sp = null;
        // index 0 and 1 are the equipment slots and 2 is the gene slot, matching zbOverIds.
        switch (index)
        {
            case 0:
                sp = zb1.overrideSprite;
                break;
            case 1:
                sp = zb2.overrideSprite;
                break;
            case 2:
                sp = zbjy.overrideSprite;
                break;
        }
        showWuPinDialog(wpd, sp, 2);
    }
    
    public void zhuangbeiZb()
    {
        // The dialog closes before the monster check, so it also closes when no monster is chosen.
        zhuangBeiDialog.SetActive(false);
        if (MonsterSelect.currentUserMosId == string.Empty)
        {
            UM.messageRect.showMessage("你還沒有選擇左邊的生物噢");
            return;
        }
        if (DialogZbType == 1)
        {
            UM.loding.showLoding();
            HttpUtil hu = new HttpUtil();
            WWWForm wfm = new WWWForm();
            wfm.AddField("guaiId", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
            wfm.AddField("zbId", JHCodeUtil.Encrypt(currentWuPinId, AppGlobal.MMKey));
            hu.resultHandler += hu_resultHandler;
            hu.post(AppGlobal.SERVER_IP + ServerAction.zhuangbei, wfm);
        }
        if (DialogZbType == 2)
        {
            UM.loding.showLoding();
            HttpUtil hu = new HttpUtil();
            WWWForm wfm = new WWWForm();
            wfm.AddField("zbId", JHCodeUtil.Encrypt(currentWuPinId, AppGlobal.MMKey));
            hu.resultHandler += hu_resultHandlerOut;
            hu.post(AppGlobal.SERVER_IP + ServerAction.zhuangBeiUp, wfm);
        }
		if(DialogZbType==3)
		{
			// Learning is confirmed first; studySkill runs only on the confirm button.
			UM.dialogisOK.openDialog ("學習技能有可能替換其他技能,最高可以學習到5個,是否確定學習該技能", "確定", "取消", studySkill, null);
		}
    }

	void studySkill()
	{
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil();
		WWWForm wfm = new WWWForm();
		wfm.AddField("uwpId", JHCodeUtil.Encrypt(currentWuPinId, AppGlobal.MMKey));
		wfm.AddField("gwId", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
		hu.resultHandler +=studySk_result;
		hu.post(AppGlobal.SERVER_IP + ServerAction.studySk, wfm);
	}

	/// <summary>
	/// State "2" is a refusal carrying a message. stId is the learned skill, and ywId is the
	/// forgotten one, or "0" when nothing was forgotten. Both are read before state "1" is checked.
	/// </summary>
	void studySk_result (WWW www, LitJson.JsonData jd)
	{
		UM.loding.closeLoding();
		if(www.error!=null)
		{
			UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null)
		{
			Debug.Log("json空的");
			return;
		}
		if (jd["state"].ToString() =="2") 
		{
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		string stId = jd ["stId"].ToString ();
		string ywId = jd ["ywId"].ToString ();
		if (jd["state"].ToString() == "1")
		{
			string gName = UserInfoJH.userMonsters [MonsterSelect.currentUserMosId].name;
			if (ywId == "0") 
			{
				UM.messageRect.showMessage ("恭喜你,你的"+gName+"聰慧的學會了"+UserInfoJH.Skills [stId].name);
			} 
			else 
			{
				UM.messageRect.showMessage ("恭喜你,你的"+gName+"學會了"+UserInfoJH.Skills[stId].name+",但卻遺忘了"+UserInfoJH.Skills[ywId].name);
			}
			// The server's monster record replaces the local one, and one unit of the stone is
			// removed before the Pangu-stone list is rebuilt.
			Monsters mon = JHDataTools.getMonster (jd ["newMos"] [0]);
			UserInfoJH.userMonsters [MonsterSelect.currentUserMosId] = mon;
			monsterSelect.moSelect (MonsterSelect.currentUserMosId);
			JHDataTools.removeUserWuPin (currentWuPinId, 1);
			initPanGuShi ();
			monsterSelect.lockGm.SetActive (false);
			monsterSelect.ShowMonJiNeng ();
		}
	}

    private void hu_resultHandlerOut(WWW www, LitJson.JsonData jd)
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
        // On success the item is marked unassigned and goes back into the grid only if the open
        // category matches its type. Equipment is re-sorted so level order holds. The grid and the
        // monster's slots are then redrawn.
        if (jd["state"].ToString() == "1")
        {
            UM.messageRect.showMessage("操作成功");
            Monsters mbean = JHDataTools.getMonster(jd["mos"][0]);
            UserInfoJH.userMonsters[mbean.userMoId] = mbean;
            monsterSelect.moSelect(MonsterSelect.currentUserMosId);

            WupinData wdd = UserInfoJH.userWupinList[currentWuPinId];
            wdd.guaiWuId = "0";
            if (currentType == 1 && wdd.type == "基因")
            {
                zhuangbeiList.Add(wdd);
            }
            if (currentType == 0 && wdd.type == "裝備")
            {
                zhuangbeiList.Add(wdd);
                SortingLevel(zhuangbeiList);
            }
            MakeUIUpdate();
            selectMonsterToZBChange(MonsterSelect.currentUserMosId);
        }
        else
        {
            UM.messageRect.showMessage("卸下失敗");
        }
    }

    void hu_resultHandler(WWW www, LitJson.JsonData jd)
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
        // The server message is shown for success and failure alike.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            Monsters mbean = JHDataTools.getMonster(jd["mos"][0]);
            UserInfoJH.userMonsters[mbean.userMoId] = mbean;
            monsterSelect.moSelect(MonsterSelect.currentUserMosId);

            // Assigning the item to the monster also keeps it out of the rebuilt list, because
            // initZhuangbeiWupin keeps only items with guaiWuId "0".
            UserInfoJH.userWupinList[currentWuPinId].guaiWuId = MonsterSelect.currentUserMosId;
            zhuangbeiList.RemoveAt(currentListId);
            initZhuangbeiWupin(currentType);
            MakeUIUpdate();
            selectMonsterToZBChange(MonsterSelect.currentUserMosId);
        }
    }
    public void CloseZBDialog()
    {
        // Closing goes through the UI manager's closeGM instead of direct deactivation.
        AppGlobal.UM.closeGmScritp.closeGM(zhuangBeiDialog);
    }
}
