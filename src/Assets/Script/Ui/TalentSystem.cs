/*
 * Shows the talent upgrade panel and sends upgrade requests. Each time the object is enabled, it
 * fetches talent data, and initItem writes the level, bonus and gold cost into every ItemModel
 * child under itemParent. On the first visit at adventure level 9, it also plays a two-line
 * tutorial dialogue and then attaches a guide step to the first item's button. upLv posts an
 * upgrade for one index, and the reply refreshes gold and the items and plays the upgrade effect
 * on that item.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

public class TalentSystem : MonoBehaviour {

    public ParticleSystem upEffect;

    public Transform itemParent;
    
    public bool isFirstToTalent;

	void OnEnable()
    {  
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getTianFuInfo, wf);
    }

    void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (null != www.error)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            // A connection error or an empty reply closes the panel; a non-success state only
            // shows the message and keeps the panel open.
            gameObject.SetActive(false);
            return;
        }

        if (null == jd)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }

        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        JsonData data = jd["data"];
        initItem(data);
        if (AppGlobal.UM.maoxianLevel == 9 && isFirstToTalent)
        {
            List<TalkContentModel> talkArray = new List<TalkContentModel>();
            TalkContentModel talk = new TalkContentModel();
            talk.nickName = "洛怡";
            talk.content = "天賦系統可以讓冒險者通過天賦屬性升級，給生物們添加天賦屬性加成，<color=yellow>天賦最高等級不會超過食物鏈等級</color>";
            talk.headId = "141";
            talk.isLeft = false;
            talk.Dubbing = "vo_ly39";
            
			TalkContentModel talk1 = new TalkContentModel();
            talk1.nickName = "洛怡";
            talk1.content = "食物鏈等級越高，天賦等級上限也越高，冒險者記得提升食物鏈等級！";
            talk1.headId = "141";
            talk1.isLeft = false;
            
            talkArray.Add(talk);
            talkArray.Add(talk1);
            
			// Cleared before the dialogue starts, so enabling this instance again does not replay
			// it.
			isFirstToTalent = false;
            
            
            AppGlobal.UM.TK.startTk(talkArray, () =>
            {

			  AppGlobal.UM.newPlayerGuide.addEvent(itemParent.GetChild(0).Find("Button").GetComponent<Button>(), AppGlobal.UM.newPlayerGuide.clickAtkTF1, 0.13f);
            });
        }
        

    }

    public void OpenTalentSystem()
    {
        if (AppGlobal.UM.maoxianLevel >= 9)
        {
			AppGlobal.UM.showGmScritp.showGM(gameObject);

        }
        else
        {
            AppGlobal.UM.messageRect.showMessage("開啟天賦功能需要達到冒險等級9");
        }
    }

    int num;
    /// <summary>
    /// num is the index of the last upgrade request and same records whether the request repeated
    /// it; num starts at 0, so a first request for index 0 counts as a repeat.
    /// </summary>
    bool same;

    public void upLv(int index)
    {
        if (num == index)
            same = true;
        else
            same = false;
        num = index;
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("index", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
        hu.resultHandler += upTianFu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.upTianFu, wf);
    }

    void upTianFu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (null != www.error)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }

        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        // The server message is shown for success and failure alike.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }

        AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();

        JsonData bossInfo = jd["data"];
        initItem(bossInfo);

        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding);
        ShowEffect();

    }

    void ShowEffect()
    {
        if (same)
        {
            upEffect.Play();

        }
        else
        {
            // The effect moves only when the index changes, onto child num of itemParent, so upLv
            // indexes must follow the child order.
            upEffect.transform.SetParent(itemParent.GetChild(num));
            upEffect.transform.localPosition = new Vector3(0, -100, 0);
            upEffect.Play();
        }

    }

    void initItem(JsonData data)
    {

        JsonData tfContent = data["tianfu"];

        for (int i = 0; i < itemParent.childCount; i++)
        {
            ItemModel model = itemParent.GetChild(i).GetComponent<ItemModel>();
            // itemFd is the key for both the item's level in data and its per-level bonus in
            // tfContent; for example, level 3 with bonus 5 shows "+15".
            int up = JHJsonUtils.optionInt(data, model.itemFd);
            model.lvTxt.text = up.ToString();
            int canUp = up * int.Parse(tfContent[model.itemFd].ToString());
            model.desTxt.text = model.itemName+"+" + canUp;
            // Cost example: level 5 gives (200*5*0.1)+20 = 120; level 20 gives 1000+20 plus 2000
            // per full 20 levels, 3020.
            int tmp1 = (int)((up * 20 + 100) * up * 0.1f) + 20;
            tmp1 += (up / 20) * 2000;

            model.expText.text = "所需金幣:" + tmp1;
        }
    }
}
