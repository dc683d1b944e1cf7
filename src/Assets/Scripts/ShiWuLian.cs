/*
 * Runs a panel that shows the player's current tier from UM.level, shows progress of UM.mingWang
 * toward that tier's requirement, and posts challenge requests to the server. Enabling the panel
 * switches the music, refreshes the texts and slider, and starts a looping tween on the challenge
 * button. Disabling it undoes all three. tiaoZhan checks the adventure gates and posts the
 * request. goPK_resultHandler reads the returned state code, writes shared UIUtilManager state
 * (TiLi, level, maxShangZhen) and hands the battle to PKControl with pkOver as the close callback.
 * pkOver refreshes the display and, after a win, opens the result dialog and starts the guide step
 * for the new level.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShiWuLian : MonoBehaviour
{
	/// <summary>
	/// Cached in Awake, which runs before OnEnable on the same component, so OnEnable can already
	/// use it.
	/// </summary>
	private UIUtilManager UM;
	public Text currentShiwuLeve;
	public Text shiwulianTxt;
	public Slider MWNSlider;
	public GameObject FameTipsPanel;
	public Button[] getFameList;
	public Transform tiaoZhanBt;
	public PKControl PC;
	public Text PkReslutTxt;
	/// <summary>
	/// Reset to false for every successful challenge result and set true only when the server
	/// reports shengli "1"; pkOver reads it after the battle closes.
	/// </summary>
	public bool isSl;
	private void Start()
	{
		// Start runs once per component, so the button listeners are added once; adding them in
		// OnEnable would stack a duplicate each time the panel opens.
		this.SetFameTieps();
	}
	public void openXinMW()
	{
		AppGlobal.UM.diamondExchangeUICtrl.openDialog("1020", null, null);
	}
	private void Awake()
	{
		this.UM = AppGlobal.UM;
	}
	private void OnEnable()
	{
		this.UM.playBackMusic(this.UM.audioManager.bg_shiWuLian, 1f);
		this.initShiSwuLianTxt();
		this.tiaoZhanAnim();
	}
	private void OnDisable()
	{
		// Restores the default track at half volume; OnEnable plays this panel's track at full
		// volume.
		this.UM.playBackMusic(this.UM.audioManager.bg_Default, 0.5f);
		this.PkReslutTxt.gameObject.SetActive(false);
		// Kills the infinite tween without completing it, so re-enabling does not add a second
		// loop on the same transform.
		this.tiaoZhanBt.DOKill(false);
	}
	private void tiaoZhanAnim()
	{
		// Moves to local y -30 over 2 seconds; a loop count of -1 repeats forever and Yoyo plays
		// each cycle forward and then back.
		this.tiaoZhanBt.DOLocalMoveY(-30f, 2f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
	}
	private void initShiSwuLianTxt()
	{
		// A level text that is not an integer makes int.Parse throw here.
		int num = int.Parse(this.UM.level.text);
		string text = "1";
		// Levels 1, 3, 18 and 23 show a fixed next deploy count; every other level shows the
		// current UM.maxShangZhen unchanged.
		if (num == 1)
		{
			text = "2";
		}
		else if (num == 3)
		{
			text = "3";
		}
		else if (num == 18)
		{
			text = "4";
		}
		else if (num == 23)
		{
			text = "5";
		}
		else
		{
			text = this.UM.maxShangZhen;
		}
		// Caps derived from level num, using integer division: at num 5 the creature cap is
		// 5*2+2=12, the talent cap is 6 and the proficiency cap is (5+1)/2+1=4; at num 4 the last
		// one is 5/2+1=3.
		this.currentShiwuLeve.text = string.Concat(new object[]
		{
			"當前食物鏈:<color=yellow>",
			this.UM.level.text,
			"</color>段\n下一段生物等級上限:",
			num * 2 + 2,
			"\n下一段最大上陣數:",
			text,
			"\n下一級天賦等級上限:",
			num + 1,
			"\n下一級熟練度上限:",
			(num + 1) / 2 + 1,
			"\n提升食物鏈可以創造更多生物"
		});
		this.shiwulianTxt.text = this.UM.level.text;
		int num2 = int.Parse(AppGlobal.UM.mingWang);
		UnityEngine.Debug.Log(int.Parse(this.UM.level.text) + string.Empty);
		UnityEngine.Debug.Log(UserInfoJH.mingWangNeed.ToString());
		// The requirement is looked up by the current level number.
		float num3 = UserInfoJH.mingWangNeed[int.Parse(this.UM.level.text)];
		// A zero requirement would divide by zero, so the bar is pinned full instead. Otherwise
		// maxValue is left as it is, e.g. 300 of 600 gives 0.5.
		if (num3 != 0f)
		{
			this.MWNSlider.value = (float)num2 / num3;
		}
		else
		{
			this.MWNSlider.maxValue = 1f;
			this.MWNSlider.value = 1f;
		}
		// With a zero requirement any non-negative count counts as met. The label always ends with
		// "count/requirement".
		if ((float)num2 >= num3)
		{
			this.MWNSlider.transform.Find("MingWangText").GetComponent<Text>().text = string.Concat(new object[]
			{
				"名望滿足 允許挑戰\n",
				num2,
				"/",
				num3
			});
		}
		else
		{
			this.MWNSlider.transform.Find("MingWangText").GetComponent<Text>().text = string.Concat(new object[]
			{
				"名望不足 無法挑戰\n",
				num2,
				"/",
				num3
			});
		}
	}
	private void MaoXianWarning(int lv)
	{
		AppGlobal.UM.messageRect.showMessage("請先通過冒險關卡" + lv);
	}
	/// <summary>
	/// Needs at least three buttons in getFameList, and each one hides the tips panel. Buttons 0
	/// and 1 close this panel and show an object found by scene path. Button 2 loads the shop
	/// prefab from Resources, parents it under Window/dialog and initialises it.
	/// </summary>
	private void SetFameTieps()
	{
		this.getFameList[0].onClick.AddListener(delegate
		{
			AppGlobal.UM.closeGmScritp.closeGM(base.gameObject);
			this.FameTipsPanel.SetActive(false);
			// GameObject.Find only returns active objects, so "Window" must be active when the
			// button is pressed.
			AppGlobal.UM.showGmScritp.showGM(GameObject.Find("Window").transform.Find("maps").gameObject);
		});
		this.getFameList[1].onClick.AddListener(delegate
		{
			AppGlobal.UM.closeGmScritp.closeGM(base.gameObject);
			this.FameTipsPanel.SetActive(false);
			AppGlobal.UM.showGmScritp.showGM(GameObject.Find("Window/dialog").transform.Find("huoyue").gameObject);
		});
		this.getFameList[2].onClick.AddListener(delegate
		{
			this.FameTipsPanel.SetActive(false);
			JiFenShop original = Resources.Load<JiFenShop>("dialog/jiFenShop");
			JiFenShop jiFenShop = UnityEngine.Object.Instantiate<JiFenShop>(original);
			// worldPositionStays false keeps the prefab's local layout under the dialog root.
			jiFenShop.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
			jiFenShop.initShop();
		});
	}
	/// <summary>
	/// At level "1" the adventure level must be at least 2, and at level "2" at least 4; every
	/// other level skips the gate. The warning names the stage to clear, which is one below the
	/// required level.
	/// </summary>
	public void tiaoZhan()
	{
		string text = this.UM.level.text;
		switch (text)
		{
		case "1":
			if (AppGlobal.UM.maoxianLevel < 2)
			{
				this.MaoXianWarning(1);
				return;
			}
			break;
		case "2":
			if (AppGlobal.UM.maoxianLevel < 4)
			{
				this.MaoXianWarning(3);
				return;
			}
			break;
		}
		// Shown here and closed first thing in goPK_resultHandler, whatever the outcome.
		this.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		httpUtil.resultHandler += new HttpUtil.ResultEvent(this.goPK_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.shiWuLianPk, wWWForm);
	}
	/// <summary>
	/// State "3" shows the message and opens the tips panel. State "5" opens the exchange dialog
	/// and then shows the message. Any other state except "1" only shows the message. "1" carries
	/// on to the battle.
	/// </summary>
	private void goPK_resultHandler(WWW www, JsonData jd)
	{
		this.UM.loding.closeLoding();
		if (www.error != null)
		{
			this.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null)
		{
			UnityEngine.Debug.Log("json空的");
			return;
		}
		if (jd["state"].ToString() == "3")
		{
			this.UM.messageRect.showMessage(jd["msg"].ToString());
			this.FameTipsPanel.SetActive(true);
			return;
		}
		if (jd["state"].ToString() != "1")
		{
			if (jd["state"].ToString() == "5")
			{
				this.UM.diamondExchangeUICtrl.openDialog("1004", null, null);
			}
			this.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		// The TiLi setter also refreshes the stamina label.
		this.UM.TiLi = jd["tili"].ToString();
		// Built before the level text is overwritten, so the title carries the level the battle
		// was fought at.
		string[] pkname = new string[]
		{
			this.UM.nickName.text,
			"食物鏈Lv" + this.UM.level.text
		};
		this.isSl = false;
		// Must run before the next line, because the guide dialog is picked by the pre-battle
		// level.
		this.checkShiWuLianTk(int.Parse(this.UM.level.text));
		// From here on the level text holds the server's new level, which pkOver and
		// initShiSwuLianTxt read.
		this.UM.level.text = jd["shiwuLevel"].ToString();
		if (jd["shengli"].ToString() == "1")
		{
			this.isSl = true;
			this.PkReslutTxt.gameObject.SetActive(true);
			this.PkReslutTxt.text = "生物等級上限+2   ";
			// "0" means the deploy count did not change; any other value becomes the new
			// maxShangZhen.
			if (jd["addPkCount"].ToString() != "0")
			{
				this.UM.maxShangZhen = jd["addPkCount"].ToString();
				this.PkReslutTxt.text = this.PkReslutTxt.text + "生物出戰數+1,可以上陣<color=yellow>" + this.UM.maxShangZhen + "</color>只生物拉";
			}
			this.PC.JL.gameObject.SetActive(true);
			this.PC.updateMonExp(jd["newMos"]);
			JhSDKUtils.doSetData("levelup");
			this.PC.JL.expTxt.text = "經驗+" + jd["exp"].ToString();
			this.PC.JL.jinbiTxt.text = "金幣+0";
		}
		else
		{
			this.PkReslutTxt.gameObject.SetActive(false);
		}
		// This mode passes -1, while shiwulianStudy passes 0.
		this.PC.currentMaoXianLv = -1;
		// pkOver is the close callback, so the display refresh and win handling happen only after
		// the battle ends.
		this.PC.startPK(jd, pkname, new PKControl.PkCloseHandle(this.pkOver), -1, 0, this.UM.audioManager.bg_shiWuLian);
	}
	/// <summary>
	/// Levels 2 to 5 call dedicated guide methods. Some later levels queue a single hint line
	/// through doPkTk after 2 seconds. Any level not listed does nothing.
	/// </summary>
	private void checkShiWuLianTk(int lv)
	{
		switch (lv)
		{
		case 2:
			AppGlobal.UM.newPlayerGuide.TalkInShiWuLian2Begin();
			break;
		case 3:
			AppGlobal.UM.newPlayerGuide.TalkInShiWuLian3Begin();
			break;
		case 4:
			AppGlobal.UM.newPlayerGuide.TalkInShiWuLian4Begin();
			break;
		case 5:
			AppGlobal.UM.newPlayerGuide.InShiWuLian5Begin();
			break;
		case 6:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "該關卡敵人只有一個，使用人海戰術(以多勝少)，或者使用控制，死死的控住敵人讓其無法出手！（這個世界里面，如果對面速度快于你，你是無法控制住對方的噢！）",
				headId = "141",
				isLeft = false
			});
			// The coroutine belongs to this component, so deactivating its GameObject within the 2
			// seconds stops it and the hint never appears.
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 8:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "牛頭人酋長，可以造成大范圍眩暈，最好的克制辦法就是你的速度比他快！那么他的眩暈就無法控制住你啦！",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 11:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "【嗜劍刀客】擁有超高的輸出能力，嘗試著把輸出放到3，6，9號位置先秒掉刀客！",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 12:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "或許你應該集火一只對面傷害比較高的，試一試？",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 13:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "有時候奶媽陣容也挺無奈的！",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 14:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "【烏特加】擁有強大的魔法攻擊，并且會復活（反擊類技能可以無視復活，另外【追魂】【毒系】等技能都可以克制復活！）",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 15:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "千萬不要被一群野狼嚇住了，查看他們屬性，發現法抗低是他們弱點對吧？那么就用群體<color=yellow>魔法傷害</color>，肯定可以輕松過去拉！",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 16:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "源自黑暗的亡靈戰馬，具有超強的控制和輸出。據說他最害怕的是【迅猛怪】的暗殺",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 17:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "牛頭人酋長可以無限大范圍眩暈敵人，怎么樣？你有好的解決辦法嗎？",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 20:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "【月魔】是食物鏈20的守護者，你能找到他的破綻擊敗他嗎？",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 22:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "戰狼擁有一列輸出的能力，千萬不要站到同一列，不然。。。。",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 23:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "【嗜劍刀客】躲到了敵人后面，這下無法攻擊他了！但是攜帶有【暗殺】技能的生物可以輕松擊倒他噢！(刀客生命值少輸出高，建議先切掉，如果一次沒有觸發暗殺可以多嘗試幾次噢！)",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 24:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "【海妖之歌】擁有混亂類技能，受到蠱惑后，會自相殘殺。這下儲滿智慧的支配者們應該如何應對呢？",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 25:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "【鋼鐵泥潭】擁有絕對的物理防御力，但是他非常懼怕魔法攻擊！試一試魔法攻擊！",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		case 33:
		{
			List<TalkContentModel> list = new List<TalkContentModel>();
			list.Add(new TalkContentModel
			{
				nickName = "洛怡",
				content = "【鋼鐵牛】擁有絕對的物理防御力，但是他非常懼怕魔法攻擊！試一試魔法攻擊！",
				headId = "141",
				isLeft = false
			});
			base.StartCoroutine(this.doPkTk(2f, list));
			break;
		}
		}
	}
	/// <summary>
	/// Clears the battle-start animation flag before the talk, and passes BeginPK as the talk's
	/// completion handler so the fight starts after the dialogue.
	/// </summary>
	private IEnumerator doPkTk(float wait, List<TalkContentModel> tc)
	{
		yield return new WaitForSeconds(wait);
		AppGlobal.UM.PC.isGoPkAnim = false;
		AppGlobal.UM.TK.startTk(tc, new Talk.mHandle(AppGlobal.UM.newPlayerGuide.BeginPK));
	}
	public void pkOver()
	{
		// Refreshes first, so the slider and texts reflect the level the server returned.
		this.initShiSwuLianTxt();
		if (this.isSl)
		{
			// A value of -1 skips the check. Otherwise the object is hidden and then shown again:
			// always for 0, for 1 from level 20, for 2 from 25, for 3 from 30. For example, 2 at
			// level 24 stays hidden.
			int num = AppGlobal.shouChongLv;
			if (num != -1)
			{
				// The path is resolved from this panel's grandparent, so the hierarchy above the
				// panel must keep this shape.
				GameObject gameObject = base.transform.parent.parent.Find("ScenceWinowMain/shouChong").gameObject;
				gameObject.gameObject.SetActive(false);
				if (num == 0)
				{
					gameObject.SetActive(true);
					UnityEngine.Debug.Log("1");
				}
				if (num == 1 && int.Parse(AppGlobal.UM.level.text) >= 20)
				{
					gameObject.SetActive(true);
					UnityEngine.Debug.Log("2");
				}
				if (num == 2 && int.Parse(AppGlobal.UM.level.text) >= 25)
				{
					gameObject.SetActive(true);
					UnityEngine.Debug.Log("3");
				}
				if (num == 3 && int.Parse(AppGlobal.UM.level.text) >= 30)
				{
					gameObject.SetActive(true);
					UnityEngine.Debug.Log("4");
				}
			}
			// Reuses the reward text built in goPK_resultHandler.
			AppGlobal.UM.dialogisOK.openDialog("恭喜你，成功達到食物鏈:" + this.UM.level.text + " ," + this.PkReslutTxt.text, "確定", "取消", null, null);
			// These are independent checks on a single value, so at most one guide step fires;
			// levels not listed start none.
			if (this.UM.level.text == "2")
			{
				AppGlobal.UM.newPlayerGuide.firstOverShiWuLian();
			}
			if (this.UM.level.text == "3")
			{
				AppGlobal.UM.newPlayerGuide.Over2ToShiWuLian3();
			}
			if (this.UM.level.text == "4")
			{
				AppGlobal.UM.newPlayerGuide.Over3ToShiWuLian4();
			}
			if (this.UM.level.text == "5")
			{
				AppGlobal.UM.newPlayerGuide.OverShiWuLian4();
			}
			if (this.UM.level.text == "6")
			{
				AppGlobal.UM.newPlayerGuide.OverShiWuLian5();
			}
			if (this.UM.level.text == "7")
			{
				AppGlobal.UM.newPlayerGuide.huSongCaiBao();
			}
			if (this.UM.level.text == "8")
			{
				AppGlobal.UM.newPlayerGuide.ReadyToBuLuo();
			}
			if (this.UM.level.text == "10")
			{
				AppGlobal.UM.newPlayerGuide.DaTi();
			}
			if (this.UM.level.text == "15")
			{
				AppGlobal.UM.newPlayerGuide.ranShaoJunTuan();
			}
			if (this.UM.level.text == "17")
			{
				AppGlobal.UM.newPlayerGuide.FirstTiQu();
			}
			if (this.UM.level.text == "18")
			{
				AppGlobal.UM.newPlayerGuide.WordTalk();
			}
			if (this.UM.level.text == "20")
			{
				AppGlobal.UM.newPlayerGuide.ChallengeGoodFreind();
			}
			if (this.UM.level.text == "23")
			{
				AppGlobal.UM.newPlayerGuide.tongLing();
			}
			if (this.UM.level.text == "24")
			{
				AppGlobal.UM.newPlayerGuide.paiWei();
			}
			if (this.UM.level.text == "25")
			{
				AppGlobal.UM.newPlayerGuide.zhanDouDaoDi();
			}
			if (this.UM.level.text == "26")
			{
				AppGlobal.UM.newPlayerGuide.qianCengTa();
			}
			if (this.UM.level.text == "27")
			{
				AppGlobal.UM.newPlayerGuide.lingdiZhiZheng();
			}
			if (this.UM.level.text == "29")
			{
				AppGlobal.UM.newPlayerGuide.FirstToRongHe();
			}
			if (this.UM.level.text == "30")
			{
				AppGlobal.UM.newPlayerGuide.DanTiaoZhiWang();
			}
			if (this.UM.level.text == "32")
			{
				AppGlobal.UM.newPlayerGuide.ShangGuMoShou();
			}
		}
	}
	/// <summary>
	/// Uses the same loading and post pattern as tiaoZhan, but the result starts a battle with no
	/// close callback and no music clip, so pkOver does not run and the level is not updated.
	/// </summary>
	public void shiwulianStudy()
	{
		this.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		httpUtil.resultHandler += new HttpUtil.ResultEvent(this.shiwulianStudy_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.shiwulianStudy, wWWForm);
	}
	private void shiwulianStudy_resultHandler(WWW www, JsonData jd)
	{
		this.UM.loding.closeLoding();
		if (www.error != null)
		{
			this.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null)
		{
			UnityEngine.Debug.Log("json空的");
			return;
		}
		if (jd["state"].ToString() != "1")
		{
			this.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		// The opponent's name comes from the response instead of the player's own nickname.
		string[] pkname = new string[]
		{
			jd["bNickName"].ToString(),
			"食物鏈Lv" + this.UM.level.text
		};
		this.PC.currentMaoXianLv = 0;
		this.PC.startPK(jd, pkname, null, -1, 0, null);
	}
}
