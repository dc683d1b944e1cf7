/*
 * Shows a sign-in panel. openSign checks a level of 18, then requests the sign-in list from the
 * server and fills each SignItem with an icon, a count and a click handler. Days already signed
 * are masked, and selectTf moves onto the first unsigned item. sign posts a reward request, shows
 * the returned items and closes the panel. When opened with isLogin true, closing the panel opens
 * a KaiFuSignSys dialog instead of ending the chain.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class SignSystem : MonoBehaviour {

	public List<SignItem> signItemLists;
	private bool isLogin;
	public Transform selectTf;

	/// <summary>
	/// Below level 18 the object destroys itself; the message appears only when the panel is not
	/// opened at login. Otherwise the object stays hidden until the list response arrives.
	/// </summary>
	public void openSign(bool isLogin)
	{
		if (AppGlobal.UM.maoxianLevel < 18)
		{
			if (!isLogin)
			{
				AppGlobal.UM.messageRect.showMessage("冒險等級達到18級后開啟連續簽到！");
			}
			Destroy(this.gameObject);
			return;
		}

		this.gameObject.SetActive(false);
		this.isLogin = isLogin;
		if (!isLogin)
		{
			AppGlobal.UM.loding.showLoding();
		}
		HttpUtil httpUtil = new HttpUtil();
		httpUtil.resultHandler += getQianDaoList_resultHandler;
		httpUtil.post(AppGlobal.SERVER_IP+ServerAction.getQianDaoList, new WWWForm());
	}

	private void getQianDaoList_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			this.close();
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		
		if (jd == null)
		{	
			this.close();
			Debug.Log("json空的");
			return;
		}

		// Any state other than "1" closes the panel and shows the server's msg text.
		if (!jd["state"].ToString().Equals("1"))
		{
			this.close();
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		
		jd = jd["data"];
		JsonData userData = jd["userData"];
		string isLq = userData["isLq"].ToString();
		// When isLq is "1" the selection marker is hidden; at login this panel is skipped and the
		// KaiFuSignSys dialog is opened in its place.
		if (isLq.Equals("1"))
		{
			selectTf.gameObject.SetActive(false);
			if (isLogin)
			{
				KaiFuSignSys kfsign = Instantiate(Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem"));
				kfsign.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
				kfsign.openSign(true);
				Destroy(this.gameObject);
				return;
			}
		}

		this.gameObject.SetActive(true);
		this.PanelMask();

		// Items with an index below qDay are masked. For example, qDay 3 masks items 0 to 2 and
		// moves selectTf onto item 3.
		int qianDaoCount = int.Parse(userData["qDay"].ToString());
		JsonData list = jd["list"];
		bool isOk = true;
		// list is indexed by the number of items, so it needs at least as many entries as
		// signItemLists.
		for (int i = 0; i < signItemLists.Count; i++)
		{
			signItemLists[i].wupin.overrideSprite = JhUtils.getWuPiIcon(list[i]["wpId"].ToString());
			// wpId is declared inside the loop, so each click lambda captures its own value.
			string wpId = list[i]["wpId"].ToString();
			signItemLists[i].GetComponent<Button>().onClick.AddListener(()=>
			{
				AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
			});
			signItemLists[i].signedText.text = "×"+list[i]["wpCount"].ToString();
			if (i < qianDaoCount)
			{
				signItemLists[i].maskImg.gameObject.SetActive(true);
				//签到了
			}else{
				// isOk is flipped at the first unsigned item, so selectTf is reparented only once.
				if (isOk)
				{
					isOk = !isOk;
					selectTf.SetParent(signItemLists[i].transform,false);
					//设置可以点击的Item
				}
			}
		}
	}

	/// <summary>
	/// Shows pingBi for 0.28 seconds; Invoke finds CloseMask by its name, so the string must match
	/// the method.
	/// </summary>
	private void PanelMask()
	{
		AppGlobal.UM.pingBi.SetActive(true);
		this.Invoke("CloseMask",0.28f);
	}

	private void CloseMask()
	{
		AppGlobal.UM.pingBi.SetActive(false);
	}

	/// <summary>
	/// At login, a KaiFuSignSys dialog is opened before this object is destroyed.
	/// </summary>
	public void close()
	{
		if (isLogin)
		{
			KaiFuSignSys kfsign = Instantiate(Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem"));
			kfsign.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
			kfsign.openSign(true);
		}
		AppGlobal.UM.destroyGm(this.gameObject);
	}

	public void sign()
	{
		sign1();
	}

	private void sign1()
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		httpUtil.resultHandler += Dwon1_resultHandler;
		httpUtil.post(AppGlobal.SERVER_IP+ServerAction.getQianDaoJiangLi, new WWWForm());
	}

	/// <summary>
	/// Network or server errors leave the panel open; only a successful reply shows the wps items
	/// and closes the panel.
	/// </summary>
	private void Dwon1_resultHandler(WWW www, JsonData jd)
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

		if (!jd["state"].ToString().Equals("1"))
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
		close();
	}
}
