/*
 * Drives a shop panel that shows two kinds of list: item categories from getShopList, and a paged
 * monster market from getShopMonList. Each request builds a WWWForm whose fields are encrypted
 * with AppGlobal.MMKey, posts it through a new HttpUtil and shows the loading indicator. The reply
 * goes to a matching handler, which closes the indicator, rebuilds the children of itemContent
 * from the "data" array and adds a click listener to each row. Shared fields such as
 * currentShopType, isZuanshi, currentId, currentUserMid and the remembered row Text references
 * carry context from a list load to the later buy request and its reply. Monster purchases pass
 * through a confirmation dialog before anything is posted.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
	/// <summary>
	/// Set by hu_resultHandler when the loaded list is "zuanshi". It decides which price field a
	/// row shows, which buy endpoint goumai posts to and which balance goumai_resultHandler
	/// updates.
	/// </summary>
	private bool isZuanshi;
	/// <summary>
	/// One-shot flag set by showShop and read by the next OnEnable to choose the first tab;
	/// OnEnable clears it straight away.
	/// </summary>
	private bool openZuanshi;
	private int currentPage;

	public UIUtilManager UM;
	/// <summary>
	/// Row count of the last monster page; nextPage compares it with 20 to decide whether to wrap.
	/// </summary>
	private int lostMoItemCount;
	public GameObject saiXuanGm;
	public Text saiXuanTagTxt;
	public GameObject canPaiMaiLqGm;
	public ShopMonsterInfo SMI;
    public string currentUserMid;

	public GameObject title1;
	public GameObject title2;
	public Transform leftItems;

	public ShopItemData shopItem;
	public Transform itemContent;

	public GameObject infoPage;
	public Image itImg;
	public Text itName;
	public Text itPice;
	public Text itDesc;

	/// <summary>
	/// wpid of the item whose detail page was opened last; goumai sends it as "id".
	/// </summary>
	public string currentId;

	/// <summary>
	/// Checked together with the adventure level after a list loads, so each guide step fires once;
	/// it is cleared when a step fires.
	/// </summary>
	public bool isSecendXiBao;

	public GameObject isJinBiIcon;
	public GameObject isZuanShiIcon;

	public InputField wpCountTxt;

	/// <summary>
	/// Text objects of the last clicked item row, kept so goumai_resultHandler can rewrite that row
	/// with the price the server returns.
	/// </summary>
	Text currentZhangfuTxt;
	Text currentChushouTxt;
	Text currentGouMaiTxt;

	public GameObject chongZhiGm;

	public Text pgTagTxt;
	public GameObject pgTitleShowObj;
	public GameObject pgSaiXuanObj;

    /// <summary>
    /// Runs on every activation. It loads "zuanshi" only if showShop(true) came first, then clears
    /// openZuanshi, so a later plain activation opens "daoju".
    /// </summary>
    void OnEnable()
	{
		init();
		AppGlobal.UM.playBtClickAudio("click");
		select(openZuanshi ? "zuanshi" : "daoju");
		openZuanshi = false;
	} 
    //随机旗帜动画 
    void RotateFlage(RectTransform rt,int times){ 
        float z;
        if (times == 1) {
            z = UnityEngine.Random.Range(5f, 20f);
            times = 2;
        } else {
            z = UnityEngine.Random.Range(0f, 15f);
            times = 1;
        }
        rt.DOLocalRotate(new Vector3(0, z, UnityEngine.Random.Range(-10f, 10f)), UnityEngine.Random.Range(0.7f, 1.5f)).SetEase(Ease.InOutSine).OnComplete(() => {
            RotateFlage(rt, times);
        });
    }
	public void init()
	{
		isZuanshi = false;
	}

	/// <summary>
	/// select, called from OnEnable, overwrites currentShopType, so the tab that actually opens
	/// depends on openZuanshi. setActiveForAnim activates the object, and that triggers OnEnable.
	/// </summary>
	public void showShop(bool isZuanshi)
	{
		if (isZuanshi)
		{
			currentShopType = "zuanshi";
		}else{
			currentShopType = "daoju";
		}

		openZuanshi = isZuanshi;
		UM.setActiveForAnim(this.gameObject, true, 0f, false, true);
	}
	/// <summary>
	/// When the previous page held fewer than 20 rows, this returns to page 0 and shows a message.
	/// Example: page 2 returned 13 rows, so nextPage reloads page 0 instead of page 3.
	/// </summary>
	public void nextPage()
	{
		currentPage++;
		if (lostMoItemCount < 20)
		{
			currentPage = 0;
			UM.messageRect.showMessage("已經沒有更多了");
		}
		monsterClick(currentPage);
	}

	/// <summary>
	/// The request is sent before the switch runs. monsterClick therefore writes the label using
	/// the previous crrentType, and the switch then replaces it with the bare new name. Codes
	/// outside 0–15 keep the text monsterClick wrote, and crrentType takes that text, page suffix
	/// included.
	/// </summary>
	public void saiXuan(int type)
	{
		saiXuanGm.SetActive(false);
		orderByType = type;
		//2:评价 3:评价 4:价格 5:价格 6:等级 7:等级
		monsterClick(0);
		switch (type)
		{
			case 0:
				saiXuanTagTxt.text="我的";
				break;

			case 1:
				saiXuanTagTxt.text ="異形";
				break;
				
			case 2:
				saiXuanTagTxt.text="評分↓";
				break;
				
			case 3:
				saiXuanTagTxt.text="評分↑";
				break;
				
			case 4:
				saiXuanTagTxt.text="價格↓";
				break;
				
			case 5:
				saiXuanTagTxt.text="價格↑";
				break;
				
			case 6:
				saiXuanTagTxt.text="等級↓";
				break;
				
			case 7:
				saiXuanTagTxt.text="等級↑";
				break;
				
			case 8:
				saiXuanTagTxt.text = "全種族";
				break;
				
			case 9:
				saiXuanTagTxt.text="龍族";
				break;
				
			case 10:
				saiXuanTagTxt.text="娜迦";
				break;
				
			case 11:
				saiXuanTagTxt.text="獸族";
				break;
				
			case 12:
				saiXuanTagTxt.text="精靈";
				break;
				
			case 13:
				saiXuanTagTxt.text="亡靈";
				break;
				
			case 14:
				saiXuanTagTxt.text="巨巖";
				break;
                
            case 15:
                saiXuanTagTxt.text = "普通";
                break;
		}

		crrentType = saiXuanTagTxt.text;
	}

	/// <summary>
	/// Switches the header to the monster market and loads all races (code 8) from page 0.
	/// </summary>
	public void monsterItemClick()
	{
		title1.SetActive(false);
		title2.SetActive(true);
		//monster点击的是全种族
		saiXuan(8);
	}

	/// <summary>
	/// Label prefix for monster pages. saiXuan updates it only after its request has been sent.
	/// </summary>
	string crrentType = "全種族";

	/// <summary>
	/// The label shows the page counted from 1, so page 0 reads "全種族(1)". The reply goes to
	/// huMo_resultHandler.
	/// </summary>
	public void monsterClick(int page)
	{
		pgTitleShowObj.SetActive(false);
		UM.playBtClickAudio("click");
		currentPage = page;
		saiXuanTagTxt.text = crrentType + "(" + (currentPage+1) + ")";
		
		UM.loding.showLoding();
		HttpUtil huMo = new HttpUtil();
		WWWForm wwwForm = new WWWForm();

		wwwForm.AddField("page", JHCodeUtil.Encrypt(currentPage.ToString(),AppGlobal.MMKey));
		wwwForm.AddField("orderByType", JHCodeUtil.Encrypt(orderByType.ToString(), AppGlobal.MMKey));
		huMo.resultHandler += huMo_resultHandler;
		huMo.post(AppGlobal.SERVER_IP + ServerAction.getShopMonList, wwwForm);
	}

	/// <summary>
	/// The default 8 matches the initial "全種族" label.
	/// </summary>
	private int orderByType = 8;

	/// <summary>
	/// On a network error or null JSON it returns with only the loader closed. Destroy takes effect
	/// at the end of the frame, so itemContent stays hidden while the new rows are built and is
	/// shown again with the animation.
	/// </summary>
	void huMo_resultHandler(WWW www, JsonData jd)
	{
		UM.loding.closeLoding();
		if (www.error != null)
		{
			UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}

		if (jd == null)
		{UnityEngine.Debug.Log("json空的");return;}

		if (jd["canPaiMaiLq"].ToString().Equals("1"))
		{
			canPaiMaiLqGm.SetActive(true);
		}else{
			canPaiMaiLqGm.SetActive(false);
		}

		for (int i = 0; i < itemContent.childCount; i++)
		{
			GameObject.Destroy(itemContent.GetChild(i).gameObject);
		}

		currentShopType = "monster";

		JsonData datas = jd["data"];
		itemContent.gameObject.SetActive(false);
		// Kept for nextPage. A page with zero rows resets to page 0 and shows a message.
		lostMoItemCount = datas.Count;
		if (lostMoItemCount == 0)
		{
			currentPage = 0;
			UM.messageRect.showMessage("已經沒有更多了");
		}
		for (int i = 0; i < datas.Count; i++)
		{
			JsonData da = datas[i];
			ShopItemData shopMoItem = GameObject.Instantiate(shopItem);
			shopMoItem.transform.SetParent(itemContent, false);

			Text name = shopMoItem.nameTxt;
			Text goumai = shopMoItem.goumai;
			Text chushou = shopMoItem.maichu;
			// pingJia is parsed as a float and turned into rating text by JhDataInfo.getPingJia.
			shopMoItem.zhangfu.text = JhDataInfo.getPingJia(Single.Parse(da["pingJia"].ToString()));
			Image wupin = shopMoItem.wupinIcon;

			string userMid = da["userMid"].ToString();

			Sprite sp = JhUtils.getMonseterIcon(da["mid"].ToString());
			wupin.overrideSprite = sp;
			// A byColor of "0" clears the material back to the default; any other value is passed
			// to setByColor.
			if (!da["byColor"].ToString().Equals("0"))
			{
				JhDataInfo.setByColor(da["byColor"].ToString(),wupin);
			}else{
				wupin.material = null;
			}

			string price = da["price"].ToString();
			goumai.text = price;
			string level = string.Empty;
			// A level above zero adds a blue arrow after the name; level 3 gives name + "↑3".
			if (int.Parse(da["level"].ToString()) > 0)
			{
				level = "<color=#00ABFFFF>↑"+da["level"]+"</color>";
			}
			name.text = da["name"].ToString()+level;
			chushou.text = da["nickName"].ToString();
			// Rows whose uid is "-2" show the seller name in yellow.
			if (da["uid"].ToString().Equals("-2")) {
				chushou.text = "<color=yellow>"+chushou.text+"</color>";
			}

			// userMid is declared inside the loop, so each listener keeps its own row's value. A
			// click records it for goGouMaiMonster and loads the details through SMI.
			shopMoItem.bt.onClick.AddListener(()=> {
                currentUserMid = userMid;
                SMI.getMonsterInfo(userMid);
			});
		}

		UM.setActiveForAnim(itemContent.gameObject, true, 0f, false, true);
	}

	private string currentShopType = string.Empty;

	/// <summary>
	/// Loads one item category. "gushu" also sends gstype 7 and resets the race label to match;
	/// PGSaiXuan later resends with the chosen code.
	/// </summary>
	public void select(string type)
	{
		UM.playBtClickAudio("click");
		canPaiMaiLqGm.SetActive(false);

		title2.SetActive(false);
		title1.SetActive(true);

		isJinBiIcon.SetActive(false);
		pgTitleShowObj.SetActive(false);
		currentShopType = type;

		UM.loding.showLoding();
		HttpUtil hu = new HttpUtil();
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("type", JHCodeUtil.Encrypt(type,AppGlobal.MMKey));
		if (type.Equals("gushu"))
		{
			wwwForm.AddField("gstype", JHCodeUtil.Encrypt("7",AppGlobal.MMKey));
			pgTagTxt.text = "普通族";
		}
		hu.resultHandler += hu_resultHandler;
		hu.post(AppGlobal.SERVER_IP + ServerAction.getShopList, wwwForm);
	}

	/// <summary>
	/// Relies on currentShopType to pick the title and the currency mode. PGSaiXuan does not set
	/// it, so it must still hold "gushu" from select.
	/// </summary>
	void hu_resultHandler(WWW www, JsonData jd)
	{
		UM.loding.closeLoding();
		if (www.error != null)
		{
			UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}

		if (jd == null)
		{
			UnityEngine.Debug.Log("json空的");return;
		}

		if (currentShopType.Equals("gushu"))
		{
			pgTitleShowObj.SetActive(true);
		}
		isZuanShiIcon.SetActive(false);
		if (currentShopType.Equals("zuanshi"))
		{
			isZuanshi = true;
			isZuanShiIcon.SetActive(true);
		}else{
			isJinBiIcon.SetActive(true);
			isZuanshi = false;
		}

		for (int i = 0; i < itemContent.childCount; i++)
		{
			GameObject.Destroy(itemContent.GetChild(i).gameObject);
		}
		
		JsonData datas = jd["data"];
		itemContent.gameObject.SetActive(false);
		for (int i = 0; i < datas.Count; i++)
		{
			JsonData da = datas[i];
			ShopItemData shopItm = GameObject.Instantiate(shopItem);
			shopItm.transform.SetParent(itemContent, false);

			Text name = shopItm.nameTxt;
			Text goumai = shopItm.goumai;
			Text chushou = shopItm.maichu;
			Text zhangfu = shopItm.zhangfu;
			Image wupin = shopItm.wupinIcon;

			string wpId = da["wpid"].ToString();
			string wddType = da["typeId"].ToString();
			string skils = da["skils"].ToString();
			Sprite spWuPin = JhUtils.getWuPiIcon(wpId);
			// For "gushu" rows the icon comes from the skill id at index 1 of skils split on '|'.
			// A skill id of "-1" falls back to item icon "6001".
			if (wddType.Equals("gushu"))
			{
				string skillId = skils.Split('|')[1];
				if (!skillId.Equals("-1"))
				{
					wupin.overrideSprite = JhUtils.getSkillIcon(skillId);
				}else{
					wupin.overrideSprite = JhUtils.getWuPiIcon("6001",true);
				}
			}else{
				wupin.overrideSprite = spWuPin;
			}
			string des = da["description"].ToString();
			name.text = da["name"].ToString();
			int chushouInt = 0;
			// In gold mode the buy price comes from "price" and the sell column shows 80% of it,
			// truncated: price 125 gives 100. Diamond mode reads "zuanShi" and leaves the sell and
			// change texts as the prefab has them.
			if (!isZuanshi)
			{
				chushouInt = int.Parse(da["price"].ToString());
				chushou.text = ((int)(chushouInt*(float)0.8f))+"";
				zhangfu.text = da["zhangfu"].ToString()+"%";
			}else{
				chushouInt = int.Parse(da["zuanShi"].ToString());
			}
			goumai.text = chushouInt+string.Empty;

			// Opens the detail page with a count of 1 and remembers this row's Texts and wpid for
			// goumai. The detail image always uses the item icon, even where the row shows a skill
			// icon.
			shopItm.bt.onClick.AddListener(delegate() {
				wpCountTxt.gameObject.SetActive(true);
				wpCountTxt.text = "1";
				currentGouMaiTxt = goumai;
				currentChushouTxt = chushou;
				currentZhangfuTxt = zhangfu;
				itName.text = name.text;
				itPice.text = goumai.text;
				itDesc.text = des;
				if (wddType.Equals("gushu"))
				{
					string skillId = skils.Split('|')[1];
					if (!skillId.Equals("-1"))
					{
						itDesc.text += "\n【"+UserInfoJH.Skills[skillId].race+"】<color=#00AAFFFF>"+UserInfoJH.Skills[skillId].description+"</color>";
					}
				}
				// "jiyin" items hide the count input, and every id after the first in skils is
				// listed by name from UserInfoJH.Skills.
				if (wddType.Equals("jiyin"))
				{
					wpCountTxt.gameObject.SetActive(false);
					string[] skillIds = skils.Split('|');
					if (skillIds.Length > 1)
					{
						string[] arr = skils.Split('|');
						itDesc.text += "\n<color=#B2B2B2FF>附帶技能:</color><color=#00AAFFFF>\n";
						for (int k = 1; k < skillIds.Length; k++)
						{
							itDesc.text += "【"+UserInfoJH.Skills[arr[k]].name+"】";
						}
						itDesc.text += "</color>";
					}
				}
				currentId = wpId;
				itImg.overrideSprite = spWuPin;
				infoPage.SetActive(true);
			});
		}

		UM.setActiveForAnim(itemContent.gameObject, true, 0f, false, true);

		// Both guide hooks look only at the first row's typeId, with adventure level 10 for
		// "xibao" and 17 for "gushu".
		if (datas[0]["typeId"].ToString().Equals("xibao") && !isZuanshi &&
		    AppGlobal.UM.maoxianLevel == 10 && isSecendXiBao)
		{
			AppGlobal.UM.newPlayerGuide.ChoiceNormalXiBao();
			isSecendXiBao = false;
		}

		if (datas[0]["typeId"].ToString().Equals("gushu") && !isZuanshi &&
		    AppGlobal.UM.maoxianLevel == 17 && isSecendXiBao)
		{
			AppGlobal.UM.newPlayerGuide.ShowPanGuPanel();
			isSecendXiBao = false;
		}
	}

	/// <summary>
	/// A non-numeric count, or one outside 1–100, resets the field to "1" and stops before any
	/// request is made. isZuanshi picks the endpoint.
	/// </summary>
	public void goumai()
	{
		int count = 1;
		try
		{
			count = int.Parse(wpCountTxt.text);
		}catch{
			UM.messageRect.showMessage("數量錯誤，應該在1-100");
			wpCountTxt.text = "1";
			return;
		}
		if (count > 100 || count < 1)
		{
			UM.messageRect.showMessage("數量錯誤，應該在1-100");
			wpCountTxt.text = "1";
			return;
		}

		infoPage.SetActive(false);
		string actionPath = ServerAction.gouMaiForJinBi;
		if (isZuanshi)
		{	
			actionPath = ServerAction.gouMaiForZuanShi;
		}
		UM.loding.showLoding();
		HttpUtil gm = new HttpUtil();
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("id",JHCodeUtil.Encrypt(currentId,AppGlobal.MMKey));
		wwwForm.AddField("gmCount",JHCodeUtil.Encrypt(count.ToString(),AppGlobal.MMKey));
		gm.resultHandler += goumai_resultHandler;
		gm.post(AppGlobal.SERVER_IP+actionPath, wwwForm);
	}

	/// <summary>
	/// The server message is shown in every case, and any state other than "1" opens the recharge
	/// panel. On success in gold mode, the last opened row gets the new price, its 80% sell price
	/// and the change.
	/// </summary>
	void goumai_resultHandler(WWW www, JsonData jd)
	{
		UM.loding.closeLoding();
		if (www.error != null)
		{
			UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");return;
		}
		
		if (jd == null)
		{UnityEngine.Debug.Log("json空的");return;}

		string state = jd["state"].ToString();

		UM.messageRect.showMessage(jd["msg"].ToString());

		if (!state.Equals("1"))
		{
			UM.setActiveForAnim(chongZhiGm, true, 0.0f, true,true);
			return;
		}

		JHDataTools.addUserWuPin(jd["wpInfo"]);
		UM.playAudio(UM.audioManager.b_god);
		if (isZuanshi)
		{
			UM.zuanShi.text = jd["zuanshi"].ToString();
		}else{
			UM.jinBi.text = jd["jinbi"].ToString();
			string zhangfu = jd["zhangfu"].ToString();
			int price = int.Parse(jd["price"].ToString());
			currentGouMaiTxt.text = price.ToString();
			currentChushouTxt.text = ((int)(price *(float)0.8f)).ToString();
			currentZhangfuTxt.text = zhangfu + "%";
		}
	}

	/// <summary>
	/// Only a confirmation runs goGouMaiMonster.
	/// </summary>
	public void goumaiMon()
	{
		UM.dialogisOK.openDialog("確定執行該操作?", "購買", "取消", goGouMaiMonster);
	}
	/// <summary>
	/// currentUserMid stays null until a monster row is clicked. The offer sent is whatever
	/// SMI.currentPriceTxt shows at that moment.
	/// </summary>
	private void goGouMaiMonster()
	{
		if (currentUserMid == null) {
			UM.messageRect.showMessage("操作錯誤");
			return;
		}
		UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("userMid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
		wwwForm.AddField("newPrice",JHCodeUtil.Encrypt(SMI.currentPriceTxt.text,AppGlobal.MMKey));
		httpUtil.resultHandler += goumaiMonster_resultHandler;
		httpUtil.post(AppGlobal.SERVER_IP+ServerAction.gouMaiMons, wwwForm);
	}
	
	private void goumaiMonster_resultHandler(WWW www, JsonData jd)
	{
		UM.loding.closeLoding();
		if (www.error != null)
		{
			UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");return;
		}
		
		if (jd == null)
		{UnityEngine.Debug.Log("json空的");return;}
		
		string state = jd["state"].ToString();
		
		UM.messageRect.showMessage(jd["msg"].ToString());
		
		// State "2" refreshes diamonds and sets the next offer to 1.1 × the server price + 1,
		// truncated; 200 gives 221. The info text shows the server price itself.
		if (state.Equals("2"))
		{
			UM.dialogisOK.openDialog(jd["msg"].ToString(), "確定", "取消", null);
				UM.zuanShi.text = jd["zuanshi"].ToString();
			SMI.currentPriceTxt.text = ((int)(int.Parse(jd["price"].ToString())*(float)1.1f+1)).ToString();
			SMI.moInfoZuanshiTxt.text = jd["price"].ToString();

			return;
		}

		// On success the monster is added under its userMoId, the info panel closes and page 0
		// reloads.
		if (state.Equals("1"))
		{
			Monsters monster = JHDataTools.getMonster(jd["mos"]);

			UserInfoJH.userMonsters.Add(monster.userMoId,monster);

			UM.zuanShi.text = jd["zuanshi"].ToString();
			SMI.mInfo.SetActive(false);

			monsterClick(0);
		}
	}

	/// <summary>
	/// Race filter for the "gushu" list: id is sent as gstype, and codes 0–7 have labels. The reply
	/// reuses hu_resultHandler.
	/// </summary>
	public void PGSaiXuan(int id)
	{
		pgSaiXuanObj.SetActive(false);
		switch (id)
		{
		case 0:
			pgTagTxt.text = "全種族";
			break;
			
		case 1:
			pgTagTxt.text = "娜迦";
			break;
			
		case 2:
			pgTagTxt.text = "精靈";
			break;
			
		case 3:
			pgTagTxt.text = "巨巖";
			break;
			
		case 4:
			pgTagTxt.text = "龍族";
			break;

		case 5:
			pgTagTxt.text = "獸族";
			break;

		case 6:
			pgTagTxt.text = "亡靈";
			break;

        case 7:
            pgTagTxt.text = "普通";
            break;
		}

		UM.loding.showLoding();
		HttpUtil pgHu = new HttpUtil();
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("type", JHCodeUtil.Encrypt("gushu",AppGlobal.MMKey));
		wwwForm.AddField("gstype", JHCodeUtil.Encrypt(id+string.Empty,AppGlobal.MMKey));
		pgHu.resultHandler += hu_resultHandler;
		
		pgHu.post(AppGlobal.SERVER_IP + ServerAction.getShopList, wwwForm);	
	}

	/// <summary>
	/// Every call instantiates a new copy of the Resources prefab under "Window/dialog" and
	/// initializes it.
	/// </summary>
	public void openJFShop()
	{
		JiFenShop jfshop =Resources.Load<JiFenShop>("dialog/jiFenShop");
		JiFenShop jfsp = GameObject.Instantiate(jfshop);
		jfsp.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
		jfsp.initShop();
	}

	/// <summary>
	/// Posts an empty form. The reply hides the claim button whatever the state, and on "1" adds
	/// every monster in monsterArrs.
	/// </summary>
	public void lingQuPaiMaiMonsters()
	{
		UM.loding.showLoding();
		HttpUtil herelqMo = new HttpUtil();
		WWWForm wwwform = new WWWForm();
		herelqMo.resultHandler += lingQuPaiMaiMonsters_resultHandler;
		herelqMo.post(AppGlobal.SERVER_IP + ServerAction.lingQuPaiMaiMonsters, wwwform);
	}

	void lingQuPaiMaiMonsters_resultHandler(WWW www, JsonData jd)
	{
		UM.loding.closeLoding();
		if (www.error != null)
		{
			UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		
		if (jd == null)
		{
			UnityEngine.Debug.Log("json空的");return;
		}

		canPaiMaiLqGm.SetActive(false);

		string state = jd["state"].ToString();
		UM.messageRect.showMessage(jd["msg"].ToString());
		if (state.Equals("1"))
		{
			JsonData datas = jd["monsterArrs"];

			for (int i = 0; i < datas.Count; i++)
			{
				 JHDataTools.addUsMonster(datas[i]);
			}
		}
	}
}
