/*
 * A Unity panel that loads a page of listed monsters and the player's own posted entry from the
 * server, and lets the player post a monster, pair with a listed one or with id "-1", take the
 * posted one back, and collect the result. Each action posts a form with fields encrypted using
 * AppGlobal.MMKey through HttpUtil, and a matching result handler closes the loading indicator,
 * stops on a network error or null JSON, and rebuilds the view through updateUI on success. The
 * fields haveHangUp, currentShowMonId, currentPage, currentCount and cold carry state between
 * handlers and button methods. updateUI resets most of that state, so any view a handler forces
 * afterwards must be set after calling it. Awake resolves the child objects every other method
 * uses, and the updateTime coroutine redraws the countdown from cold once a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class JiaoPei : MonoBehaviour
{
	/// <summary>
	/// Finds children by fixed paths, so a renamed child makes Find return null and the chained
	/// GetComponent call throw. Each of the four images gets an endless yoyo tween that squashes Y
	/// slightly, each with its own random duration so the images do not pulse in step.
	/// </summary>
	private void Awake()
	{
		this.playerMon = base.transform.Find("bg/playerMon");
		this.showLookText = base.transform.Find("bg/JPAndXZ/Text").GetComponent<Text>();
		this.jiaopeiUi = base.transform.Find("bg/jiaopeitu").gameObject;
		this.jpleftTime = this.jiaopeiUi.transform.Find("Text").GetComponent<Text>();
		this.model1 = this.jiaopeiUi.transform.Find("Image/model1").GetComponent<Image>();
		this.model2 = this.jiaopeiUi.transform.Find("Image/model2").GetComponent<Image>();
		this.jpShow = base.transform.Find("bg/jpShow").GetComponent<Text>();
		this.sureRefreshObj = base.transform.Find("SureRefresh").gameObject;
		this.propt = base.transform.Find("bg/propt").gameObject;
		this.lingQuBt = base.transform.Find("bg/lingQu").GetComponent<Button>();
		this.stateText = base.transform.Find("bg/jiaopeitu/title").GetComponent<Text>();
		this.WaitModel = this.playerMon.Find("img").GetComponent<Image>();
		this.listTips = base.transform.Find("bg/propt/jpShow").GetComponent<Text>();
		Transform transform = this.sureRefreshObj.transform.Find("bg/pan/Image");
		transform.DOScaleY(0.98f, UnityEngine.Random.Range(0.8f, 1.3f)).SetEase(Ease.OutQuint).SetLoops(-1, LoopType.Yoyo);
		this.model1.rectTransform.DOScaleY(0.98f, UnityEngine.Random.Range(0.8f, 1.3f)).SetEase(Ease.OutQuint).SetLoops(-1, LoopType.Yoyo);
		this.model2.rectTransform.DOScaleY(0.975f, UnityEngine.Random.Range(0.8f, 1.3f)).SetEase(Ease.OutQuint).SetLoops(-1, LoopType.Yoyo);
		this.WaitModel.rectTransform.DOScaleY(0.98f, UnityEngine.Random.Range(0.8f, 1.5f)).SetEase(Ease.OutQuint).SetLoops(-1, LoopType.Yoyo);
	}

	/// <summary>
	/// canShowdialog is reset here, so the empty-post prompt can appear once per opening of the
	/// panel, and the list restarts at page 0.
	/// </summary>
	private void OnEnable()
	{
		this.canShowdialog = true;
		this.currentPage = 0;
		base.StartCoroutine("updateTime");
		this.getMonInfo();
	}

	public void close()
	{
		AppGlobal.UM.destroyGm(base.gameObject);
	}

	/// <summary>
	/// Splits cold into two-digit hours, minutes and seconds. For example, cold = 3725 gives 1, 2
	/// and 5, shown as 01, 02 and 05. D2 is only a minimum width, so 100 or more hours shows three
	/// digits. cold drops after each one-second wait and stops at zero, so the display then holds
	/// at all zeros.
	/// </summary>
	private IEnumerator updateTime()
	{
		for (;;)
		{
			int hour = this.cold / 3600;
			int min = this.cold % 3600 / 60;
			int sec = this.cold % 60;
			this.jpleftTime.text = string.Concat(new string[]
			{
				"剩余時間\n",
				hour.ToString("D2"),
				"時",
				min.ToString("D2"),
				"分",
				sec.ToString("D2"),
				"秒"
			});
			yield return new WaitForSeconds(1f);
			if (this.cold > 0)
			{
				this.cold--;
			}
		}
	}

	/// <summary>
	/// Requests the page in currentPage, encrypting the page number before sending it.
	/// </summary>
	private void getMonInfo()
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("page", JHCodeUtil.Encrypt(this.currentPage.ToString(), AppGlobal.MMKey));
		httpUtil.resultHandler += this.selectJiaoPeiInfo_resultHandler;
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.selectJiaoPeiInfo, wwwform);
	}

	/// <summary>
	/// On state "1", updateUI first resets everything to the waiting or empty view, and the
	/// training view is then restored on top of it if needed. Any other state only shows the
	/// server's msg.
	/// </summary>
	private void selectJiaoPeiInfo_resultHandler(WWW www, JsonData jd)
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
		if (jd["state"].ToString() == "1")
		{
			this.updateUI(jd);
			JsonData jsonData = jd["playerData"];
			// The Count check guards jsonData[0]. A nonzero isJp means training is running, so the
			// countdown starts from the reply's "second" value.
			if (jsonData.Count > 0 && JHJsonUtils.optionInt(jsonData[0], "isJp") != 0)
			{
				this.cold = JHJsonUtils.optionInt(jd, "second");
				this.stateText.text = "訓練中";
				this.jpleftTime.gameObject.SetActive(true);
				this.model1.gameObject.SetActive(true);
				this.model2.gameObject.SetActive(true);
				this.model1.overrideSprite = JhUtils.getMonseterModel(jsonData[0]["imageId"].ToString());
				this.model2.overrideSprite = JhUtils.getMonseterModel(jsonData[0]["imageId"].ToString());
				this.model1.SetNativeSize();
				this.model2.SetNativeSize();
				this.lingQuBt.gameObject.SetActive(true);
			}
			// Clearing canShowdialog means later reloads in the same opening, such as nextPage, do
			// not ask again. Accepting the dialog opens the selection through showSelect.
			if (jsonData.Count == 0 && this.canShowdialog)
			{
				this.canShowdialog = false;
				AppGlobal.UM.dialogisOK.openDialog("你暫未選擇生物訓練，是否掛上生物選擇訓練對象？", "確定", "取消", new DialogisOK.DialogDelegate(this.showSelect), null);
				return;
			}
		}
		else
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		}
	}

	/// <summary>
	/// Needs both the "data" and "playerData" keys. It removes the old rows and resets labels,
	/// buttons and flags to the nothing-posted state. It then applies playerData[0] if present and
	/// builds one row per entry of data.
	/// </summary>
	private void updateUI(JsonData jd)
	{
		this.clear();
		this.stateText.text = "空缺";
		this.jpleftTime.gameObject.SetActive(false);
		this.model1.gameObject.SetActive(false);
		this.model2.gameObject.SetActive(false);
		JsonData jsonData = jd["data"];
		JsonData jsonData2 = jd["playerData"];
		this.playerMon.gameObject.SetActive(false);
		this.jpShow.gameObject.SetActive(true);
		this.showLookText.text = "發布生物";
		this.haveHangUp = false;
		this.currentShowMonId = "-1";
		this.listTips.text = "暫無合適生物";
		this.lingQuBt.gameObject.SetActive(false);
		// jpSysBtn stays hidden unless the player's entry is waiting and the list came back empty.
		this.jpSysBtn.SetActive(false);
		if (jsonData2.Count != 0)
		{
			this.haveHangUp = true;
			this.jpShow.gameObject.SetActive(false);
			// A nonzero agree sets this tip, but a nonzero isJp overwrites listTips below.
			if (JHJsonUtils.optionInt(jsonData2[0], "agree") != 0)
			{
				this.listTips.text = "正在發起訓練邀請\n可選擇取回取消邀請";
			}
			if (JHJsonUtils.optionInt(jsonData2[0], "isJp") == 0)
			{
				this.stateText.text = "等待訓練";
				string monId = jsonData2[0]["MonId"].ToString();
				this.playerMon.gameObject.SetActive(true);
				this.playerMon.Find("img").GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(jsonData2[0]["imageId"].ToString());
				this.playerMon.Find("img").GetComponent<Image>().SetNativeSize();
				// Only a waiting entry sets currentShowMonId. In every other case it stays "-1",
				// which clickShowSelfMon then sends.
				this.currentShowMonId = monId;
				this.playerMon.Find("li").GetComponent<Text>().text = "力量成長:" + jsonData2[0]["liliangAdd"].ToString();
				this.playerMon.Find("min").GetComponent<Text>().text = "敏捷成長:" + jsonData2[0]["minjieAdd"].ToString();
				this.playerMon.Find("mo").GetComponent<Text>().text = "魔力成長:" + jsonData2[0]["moliAdd"].ToString();
				this.playerMon.Find("leftJpNum").GetComponent<Text>().text = "已訓練次數:" + jsonData2[0]["canJPCount"].ToString();
				if (jsonData.Count == 0)
				{
					this.jpSysBtn.SetActive(true);
				}
			}
			else
			{
				this.listTips.text = "訓練中，不能配對其他生物";
				this.lingQuBt.gameObject.SetActive(true);
			}
		}
		// nextPage reads this count to decide whether another page exists.
		this.currentCount = jsonData.Count;
		this.propt.SetActive(false);
		if (jsonData.Count == 0)
		{
			this.propt.SetActive(true);
			return;
		}
		for (int i = 0; i < jsonData.Count; i++)
		{
			Transform transform = UnityEngine.Object.Instantiate<Transform>(this.jiaoPeiItem);
			// monId is declared inside the loop, so each row's two click handlers capture that
			// row's own id.
			string monId = jsonData[i]["MonId"].ToString();
			transform.SetParent(this.jpParent, false);
			transform.Find("img").GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(jsonData[i]["imageId"].ToString());
			transform.GetComponent<Button>().onClick.AddListener(delegate()
			{
				AppGlobal.UM.canMonsterInfo.getMonsterInfo(monId);
			});
			transform.Find("name").GetComponent<Text>().text = jsonData[i]["nickName"].ToString();
			transform.Find("li").GetComponent<Text>().text = jsonData[i]["liliangAdd"].ToString();
			transform.Find("min").GetComponent<Text>().text = jsonData[i]["minjieAdd"].ToString();
			transform.Find("mo").GetComponent<Text>().text = jsonData[i]["moliAdd"].ToString();
			// The row's pair button calls jpWithMonId at once, with no confirmation, unlike the
			// "-1" path.
			transform.Find("jiaoPei").GetComponent<Button>().onClick.AddListener(delegate()
			{
				this.jpWithMonId(monId);
			});
		}
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so iterating jpParent while destroying its
	/// children is fine. The old rows still exist during the frame in which updateUI adds the new
	/// ones.
	/// </summary>
	private void clear()
	{
		foreach (object obj in this.jpParent)
		{
			UnityEngine.Object.Destroy(((Transform)obj).gameObject);
		}
	}

	public void JPAndXZ()
	{
		this.showSelect();
	}

	/// <summary>
	/// Loads and instantiates a fresh selection dialog from Resources on every call, parented under
	/// this panel. comSelectUI keeps only the newest one. Choosing a monster calls hangUpJpCW, and
	/// closing the dialog calls closeSelectMons.
	/// </summary>
	private void showSelect()
	{
		this.currentUserMid = "-1";
		this.comSelectUI = UnityEngine.Object.Instantiate<CoMonSelectUI>(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
		this.comSelectUI.transform.SetParent(base.transform, false);
		this.comSelectUI.showComSelectUI(new CoMonSelectUI.coMonSelcttOk(this.hangUpJpCW), new UnityEngine.Events.UnityAction(this.closeSelectMons), "選擇生物", "-1");
	}

	public void closeSelectMons()
	{
		this.currentUserMid = "-1";
	}

	/// <summary>
	/// "-1" means nothing was chosen. The id is kept in currentUserMid so the reply handler can
	/// remove that monster from UserInfoJH.userMonsters.
	/// </summary>
	public void hangUpJpCW(string id)
	{
		this.currentUserMid = id;
		if (this.currentUserMid == "-1")
		{
			AppGlobal.UM.messageRect.showMessage("您還未選擇訓練生物！");
			return;
		}
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("MonId", JHCodeUtil.Encrypt(this.currentUserMid, AppGlobal.MMKey));
		httpUtil.resultHandler += this.hangUpCW_resultHandler;
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.hangUpJPCW, wwwform);
	}

	/// <summary>
	/// The server's msg is shown for every state. State "1" removes the posted monster locally.
	/// State "2" also adds the monster returned in "mos" under its userMoId. noClick runs whatever
	/// the state, but not after the early returns.
	/// </summary>
	private void hangUpCW_resultHandler(WWW www, JsonData jd)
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
		if (jd["state"].ToString() == "1")
		{
			this.updateUI(jd);
			UserInfoJH.userMonsters.Remove(this.currentUserMid);
			this.currentPage = 0;
		}
		if (jd["state"].ToString() == "2")
		{
			this.updateUI(jd);
			UserInfoJH.userMonsters.Remove(this.currentUserMid);
			Monsters monster = JHDataTools.getMonster(jd["mos"]);
			UserInfoJH.userMonsters.Add(monster.userMoId, monster);
			this.currentPage = 0;
		}
		this.comSelectUI.noClick();
	}

	/// <summary>
	/// Fewer than 20 rows on the current page means it was the last one, so paging wraps to 0 and
	/// the first page reloads. For example, page 1 returns 7 rows, and the next call requests page
	/// 0 again.
	/// </summary>
	public void nextPage()
	{
		this.currentPage++;
		if (this.currentCount < 20)
		{
			this.currentPage = 0;
			AppGlobal.UM.messageRect.showMessage("已經沒有更多了");
		}
		this.getMonInfo();
	}

	/// <summary>
	/// Asks for confirmation first, then pairs using the id "-1" through the same request as a
	/// listed monster.
	/// </summary>
	public void jpWithMonIdIsOk()
	{
		AppGlobal.UM.dialogisOK.openDialog("系統很強大，你想和系統訓練需要\n支付10 鑽石的。你確定？", "確定", "取消", delegate
		{
			this.jpWithMonId("-1");
		}, null);
	}

	private void jpWithMonId(string monId)
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("MonId", JHCodeUtil.Encrypt(monId, AppGlobal.MMKey));
		httpUtil.resultHandler += this.JpCWInfo_resultHandler;
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.QQJp, wwwform);
	}

	/// <summary>
	/// Any state other than "0" counts as success. jsonData refers to the same playerData node that
	/// updateUI reads. The forced training view assumes playerData has at least one entry.
	/// </summary>
	private void JpCWInfo_resultHandler(WWW www, JsonData jd)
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
		if (jd["state"].ToString() != "0")
		{
			this.listTips.text = "正在訓練中";
			this.currentPage = 0;
			JsonData jsonData = jd["playerData"];
			this.updateUI(jd);
			this.cold = JHJsonUtils.optionInt(jd, "second");
			this.stateText.text = "訓練中";
			this.jpleftTime.gameObject.SetActive(true);
			this.model1.gameObject.SetActive(true);
			this.model2.gameObject.SetActive(true);
			this.model1.overrideSprite = JhUtils.getMonseterModel(jsonData[0]["imageId"].ToString());
			this.model2.overrideSprite = JhUtils.getMonseterModel(jsonData[0]["imageId"].ToString());
			this.model1.SetNativeSize();
			this.model2.SetNativeSize();
			this.lingQuBt.gameObject.SetActive(true);
			// State "2" subtracts "cost" from the displayed zuanShi number locally. int.Parse
			// throws if that label does not hold an integer.
			if (jd["state"].ToString() == "2")
			{
				int num = JHJsonUtils.optionInt(jd, "cost");
				AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text) - num).ToString();
			}
		}
	}

	/// <summary>
	/// haveHangUp reflects the last updateUI. The first attempt always uses type 0.
	/// </summary>
	public void lQSW()
	{
		if (!this.haveHangUp)
		{
			AppGlobal.UM.messageRect.showMessage("沒有發布生物,無法領取生物!");
			return;
		}
		this.goLQSW(0);
	}

	/// <summary>
	/// A nonzero type is the paid path. It is refused locally when the displayed zuanShi value is
	/// below 50, before any request is sent.
	/// </summary>
	private void goLQSW(int type = 0)
	{
		if (type != 0 && int.Parse(AppGlobal.UM.zuanShi.text) < 50)
		{
			AppGlobal.UM.messageRect.showMessage("你身上的鑽石不足50,無法快速領取,可以儲值購買鑽石!");
			return;
		}
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("zuanShi", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
		httpUtil.resultHandler += this.lQSW_resultHandler;
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.lQSW, wwwform);
	}

	/// <summary>
	/// State "2" returns early and asks the player to confirm a paid retry with goLQSW(1). States
	/// "1" and "3" add the returned monster, rebuild the view and show the stat comparison. State
	/// "3" also deducts the cost from the display.
	/// </summary>
	private void lQSW_resultHandler(WWW www, JsonData jd)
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
		if (jd["state"].ToString() == "2")
		{
			// In state "2", msg is read as an integer count of minutes. For example, 135 gives 2
			// and 15. Below 60, the hours part is left out of the text.
			int num = JHJsonUtils.optionInt(jd, "msg");
			int num2 = num / 60;
			int num3 = num % 60;
			string text = "還差";
			if (num2 != 0)
			{
				text = text + num2 + "時";
			}
			text = text + num3 + "分才能領取新生物,是否花費50鑽石立即領取生物(對方也可以立即領取)!";
			AppGlobal.UM.dialogisOK.openDialog(text, "確定", "取消", delegate
			{
				this.goLQSW(1);
			}, null);
			return;
		}
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd["state"].ToString() == "1" || jd["state"].ToString() == "3")
		{
			Monsters monster = JHDataTools.getMonster(jd["mos"]);
			UserInfoJH.userMonsters.Add(monster.userMoId, monster);
			this.updateUI(jd);
			this.currentPage = 0;
			// "ori" and "change" each need at least three entries, used in order for the strength,
			// quick and magic rows. They are parsed with the invariant culture, so the device
			// locale does not change how decimal points are read.
			float[] origi = new float[]
			{
				float.Parse(jd["ori"][0].ToString(), System.Globalization.CultureInfo.InvariantCulture),
				float.Parse(jd["ori"][1].ToString(), System.Globalization.CultureInfo.InvariantCulture),
				float.Parse(jd["ori"][2].ToString(), System.Globalization.CultureInfo.InvariantCulture)
			};
			float[] changed = new float[]
			{
				float.Parse(jd["change"][0].ToString(), System.Globalization.CultureInfo.InvariantCulture),
				float.Parse(jd["change"][1].ToString(), System.Globalization.CultureInfo.InvariantCulture),
				float.Parse(jd["change"][2].ToString(), System.Globalization.CultureInfo.InvariantCulture)
			};
			string monid = JHJsonUtils.optionString(jd, "imageId");
			string skillId = JHJsonUtils.optionString(jd, "ski");
			this.showSureRefresh(origi, changed, monid, skillId);
			if (jd["state"].ToString() == "3")
			{
				int num4 = JHJsonUtils.optionInt(jd, "cost");
				AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text.ToString()) - num4).ToString();
			}
		}
	}

	/// <summary>
	/// Shows the result panel with the monster's model. For each of the three stats it prints the
	/// original and new values to one decimal place, colored by getMonsterAttColor, followed by the
	/// signed difference.
	/// </summary>
	private void showSureRefresh(float[] origi, float[] changed, string monid, string skId)
	{
		AppGlobal.UM.setActiveForAnim(this.sureRefreshObj, true, 0f, true, true);
		Image component = this.sureRefreshObj.transform.Find("bg/pan/Image").GetComponent<Image>();
		component.overrideSprite = JhUtils.getMonseterModel(monid);
		component.SetNativeSize();
		this.sureRefreshObj.transform.Find("bg/ski").gameObject.SetActive(false);
		PKCanMoInfoDown component2 = this.sureRefreshObj.transform.Find("bg/ski/border").GetComponent<PKCanMoInfoDown>();
		// skid is cleared first, so a previous result's skill is not kept when skId is "0".
		component2.skid = null;
		if (skId != "0")
		{
			this.sureRefreshObj.transform.Find("bg/ski").gameObject.SetActive(true);
			component = this.sureRefreshObj.transform.Find("bg/ski/border/Image").GetComponent<Image>();
			component2.skid = skId;
			component.overrideSprite = JhUtils.getSkillIcon(skId);
		}
		this.sureRefreshObj.transform.Find("bg/strengthInfo/strengthOri").GetComponent<Text>().text = "<color=#" + JhDataInfo.getMonsterAttColor(origi[0]) + ">" + origi[0].ToString("F1") + "</color>";
		this.sureRefreshObj.transform.Find("bg/quickInfo/quickInfoOri").GetComponent<Text>().text = "<color=#" + JhDataInfo.getMonsterAttColor(origi[1]) + ">" + origi[1].ToString("F1") + "</color>";
		this.sureRefreshObj.transform.Find("bg/magicInfo/magicOri").GetComponent<Text>().text = "<color=#" + JhDataInfo.getMonsterAttColor(origi[2]) + ">" + origi[2].ToString("F1") + "</color>";
		Text component3 = this.sureRefreshObj.transform.Find("bg/strengthInfo/strengthChange").GetComponent<Text>();
		component3.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[0]) + ">" + changed[0].ToString("F1") + "</color>";
		// A rise shows in green with an up arrow, zero shows in green with no arrow, and a drop
		// shows its absolute value in red with a down arrow. For example, 3.2 to 2.9 gives about
		// -0.3 and shows ↓0.3. A rise under 0.05 still shows as ↑0.0.
		float num = changed[0] - origi[0];
		string text = string.Empty;
		if (num >= 0f)
		{
			if (num == 0f)
			{
				text = "(<color=#38F94AFF>" + num.ToString("F1") + "</color>)";
			}
			else
			{
				text = "(<color=#38F94AFF>↑" + num.ToString("F1") + "</color>)";
			}
		}
		else
		{
			num = Math.Abs(num);
			text = "(<color=#DF7171FF>↓" + num.ToString("F1") + "</color>)";
		}
		component3.transform.parent.Find("cg").GetComponent<Text>().text = text;
		component3 = this.sureRefreshObj.transform.Find("bg/quickInfo/quickInfoChange").GetComponent<Text>();
		component3.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[1]) + ">" + changed[1].ToString("F1") + "</color>";
		num = changed[1] - origi[1];
		text = string.Empty;
		if (num >= 0f)
		{
			if (num == 0f)
			{
				text = "(<color=#38F94AFF>" + num.ToString("F1") + "</color>)";
			}
			else
			{
				text = "(<color=#38F94AFF>↑" + num.ToString("F1") + "</color>)";
			}
		}
		else
		{
			num = Math.Abs(num);
			text = "(<color=#DF7171FF>↓" + num.ToString("F1") + "</color>)";
		}
		component3.transform.parent.Find("cg").GetComponent<Text>().text = text;
		component3 = this.sureRefreshObj.transform.Find("bg/magicInfo/magicInfoChange").GetComponent<Text>();
		component3.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[2]) + ">" + changed[2].ToString("F1") + "</color>";
		num = changed[2] - origi[2];
		text = string.Empty;
		if (num >= 0f)
		{
			if (num == 0f)
			{
				text = "(<color=#38F94AFF>" + num.ToString("F1") + "</color>)";
			}
			else
			{
				text = "(<color=#38F94AFF>↑" + num.ToString("F1") + "</color>)";
			}
		}
		else
		{
			num = Math.Abs(num);
			text = "(<color=#DF7171FF>↓" + num.ToString("F1") + "</color>)";
		}
		component3.transform.parent.Find("cg").GetComponent<Text>().text = text;
	}

	/// <summary>
	/// Sends an empty form; the server is expected to know which entry belongs to the player.
	/// </summary>
	public void getBackSW()
	{
		if (!this.haveHangUp)
		{
			AppGlobal.UM.messageRect.showMessage("沒有發布生物,無法取回生物!");
			return;
		}
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wwwform = new WWWForm();
		httpUtil.resultHandler += this.getBackSW_resultHandler;
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getBackSW, wwwform);
	}

	/// <summary>
	/// On state "1", the returned monster goes back into the local collection before the view is
	/// rebuilt.
	/// </summary>
	private void getBackSW_resultHandler(WWW www, JsonData jd)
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
		if (jd["state"].ToString() == "1")
		{
			this.currentPage = 0;
			Monsters monster = JHDataTools.getMonster(jd["mos"]);
			UserInfoJH.userMonsters.Add(monster.userMoId, monster);
			this.updateUI(jd);
		}
	}

	public void clickShowSelfMon()
	{
		AppGlobal.UM.canMonsterInfo.getMonsterInfo(this.currentShowMonId);
	}

	private Transform playerMon;

	/// <summary>
	/// Row prefab, instantiated once per listed monster under jpParent.
	/// </summary>
	public Transform jiaoPeiItem;

	public Transform jpParent;

	public GameObject jpSysBtn;

	/// <summary>
	/// Set to "-1" whenever no selection is pending.
	/// </summary>
	private string currentUserMid = "-1";

	private string currentShowMonId = "-1";

	private CoMonSelectUI comSelectUI;

	private bool haveHangUp;

	private Text showLookText;

	private Text stateText;

	private Text listTips;

	/// <summary>
	/// Zero-based page index sent to the server. Every successful action resets it to 0.
	/// </summary>
	private int currentPage;

	private int currentCount;

	private GameObject jiaopeiUi;

	private Image model1;

	private Image model2;

	private Image WaitModel;

	private Text jpleftTime;

	/// <summary>
	/// Remaining training time in seconds, set from the server's "second" value and counted down by
	/// updateTime.
	/// </summary>
	private int cold;

	/// <summary>
	/// Allows the no-post prompt only once per OnEnable.
	/// </summary>
	private bool canShowdialog;

	private GameObject sureRefreshObj;

	private Text jpShow;

	private GameObject propt;

	private Button lingQuBt;
}
