/*
 * Shows a monster's strategy guides, lets the player like one, and lets qualifying players write
 * their own. openMon asks the server for the monster's guides and rebuilds the clickable list from
 * the reply, which also fills the guide text and skill-icon row through itemClick. Liking runs
 * doGood, which records the guide id in zanS so its like button stays hidden. Writing runs
 * editGongLv, then a monster-picker dialog, then EditorSkillInfo. upGongLv checks the text, posts
 * the guide, and on success calls openMon again to reload the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonGongLve : MonoBehaviour {

    public Transform editerSkillParent;
    public Transform playerSkillParent;
    /// <summary>
    /// Popup that skillClick fills with the clicked skill's formatted details.
    /// </summary>
    public Image SkillDescription;
    public Sprite defaultSkIcon;
    public Button playersItem;
    public Transform parentContent;
    public Text currentTxt;
    public Button goodBt;
    public GameObject editorGm;
    public InputField contentTxt;
    public Image modelImg;
    public Image zhongzuIconView;
    HandBook hb;
    /// <summary>
    /// Skill ids shown in the editor's icon slots, one entry per slot; ShowMonSkill assumes the
    /// slot parent has at most 11 children.
    /// </summary>
    private string[] editerSkIds = new string[11];
    private string[] playerSkIds = new string[11];
    /// <summary>
    /// Monster whose guides are shown; "-1" until openMon sets it, and the ownership check in
    /// editGongLv compares against it.
    /// </summary>
    private string currentMon = "-1";
    /// <summary>
    /// Guide ids already placed in the list, so an id present in both result arrays gets only one
    /// row.
    /// </summary>
    private List<string> dic=new List<string>();
    /// <summary>
    /// Guide ids liked while this panel exists; itemClick reads it to decide whether the like
    /// button is shown.
    /// </summary>
    private List<string> zanS=new List<string>();
    /// <summary>
    /// Id of the guide currently displayed; doGood sends it as the liked guide.
    /// </summary>
    private string currentId="-1";
    /// <summary>
    /// User-monster key chosen in the picker; upGongLv reads its skills and sends it with the
    /// guide.
    /// </summary>
    private string recommendId=string.Empty;
    void Start () {
        hb = GameObject.Find("Window/dialog/handbook").GetComponent<HandBook>();
        // The handbook window decides which monster opens first.
        openMon(hb.getCurrentMonId());
    }

    public void openMon(string id)
    {
        modelImg.overrideSprite = JhUtils.getMonseterModel(id);
        modelImg.SetNativeSize();
        currentMon = id;
        // Hidden until a guide is selected, so the like button can't target a stale or empty
        // currentId.
        goodBt.gameObject.SetActive(false); 
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wfm = new WWWForm();
        wfm.AddField("mid", JHCodeUtil.Encrypt(id,AppGlobal.MMKey));
        hu.resultHandler += getMonRecommend_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.selectMonsterRaiders, wfm);
    }

    /// <summary>
    /// Network errors and empty replies destroy the whole panel, while a non-"1" state only shows
    /// the server message and leaves the previous list in place.
    /// </summary>
    private void getMonRecommend_resultHandler(WWW www, LitJson.JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            Destroy(gameObject);
            return;
        }
        if (jd == null)
        {
            Destroy(gameObject);
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Destroy takes effect at the end of the frame, so childCount stays steady while this loop
        // runs.
        for (int i = 0; i < parentContent.childCount; i++)
        {
            Destroy(parentContent.GetChild(i).gameObject);
        }
        dic.Clear();
        LitJson.JsonData highList = jd["result1"];
        for (int i = 0; i < highList.Count; i++)
        {
            if (dic.Contains(highList[i]["id"].ToString()))
                continue;
            dic.Add(highList[i]["id"].ToString());
            Button go = Instantiate(playersItem);
            go.transform.Find("Text").GetComponent<Text>().text = highList[i]["nickName"].ToString();
            go.transform.Find("good/zan").GetComponent<Text>().text = "×" + highList[i]["good"].ToString();
            go.transform.SetParent(parentContent,false);
            // The first high-ranked entry is selected at once, so the text and skill row are never
            // left blank after a load.
            if (i == 0)
            {
                itemClick(highList[i]);
            }
            // The for variable is shared by every lambda, so each button captures its own copy;
            // without it every button would read the final index.
            int temp = i;
            go.onClick.AddListener(() =>
            {
                itemClick(highList[temp]);
            });
        }
        LitJson.JsonData newList = jd["result2"];
        for (int i = 0; i < newList.Count; i++)
        {
            if (dic.Contains(newList[i]["id"].ToString()))
                continue;
            dic.Add(newList[i]["id"].ToString());
            Button go = Instantiate(playersItem);
            go.transform.Find("Text").GetComponent<Text>().text = newList[i]["nickName"].ToString();
            go.transform.Find("good/zan").GetComponent<Text>().text = "×"+newList[i]["good"].ToString();
            go.transform.SetParent(parentContent, false);
            int temp = i;
            go.onClick.AddListener(() =>
            {
                itemClick(newList[temp]);
            });
        }
    }

    /// <summary>
    /// Reads the entry's "id", "content" and "sk" fields; the text box is cleared so a draft isn't
    /// kept across guides.
    /// </summary>
    private void itemClick(LitJson.JsonData data)
    {
        if (!zanS.Contains(data["id"].ToString()))
            goodBt.gameObject.SetActive(true);
        else
            goodBt.gameObject.SetActive(false);
        contentTxt.text = string.Empty;
        currentId = data["id"].ToString();
        currentTxt.text = data["content"].ToString();
        ShowMonSkill(data["sk"].ToString(), playerSkillParent, playerSkIds);
    }

    /// <summary>
    /// On success writes the reply's "des" field into the guide text area; it uses the same error
    /// checks as the other handlers but never destroys the panel.
    /// </summary>
    private void getMaoXianGlvInfo_resultHandler(WWW www, LitJson.JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        currentTxt.text = jd["des"].ToString();
    }

    public void close()
    {
        Destroy(gameObject);
    }

    public void doGood()
    {
        // The id is recorded before the request is sent, so the button stays hidden for this guide
        // even if the request then fails.
        zanS.Add(currentId);
        AppGlobal.UM.loding.showLoding();
        goodBt.gameObject.SetActive(false);
        HttpUtil hu = new HttpUtil();
        WWWForm wfm = new WWWForm();
        wfm.AddField("did", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
        hu.resultHandler += doGood_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.monsterGivelike, wfm);
    }

    private void doGood_resultHandler(WWW www, LitJson.JsonData jd)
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
    }
    private CoMonSelectUI comSelectUI;
    public void editGongLv()
    {
        // int.Parse throws if the level label is not a plain integer.
        if (int.Parse(AppGlobal.UM.level.text) < 24)
        {
            AppGlobal.UM.messageRect.showMessage("食物鏈達到24并擁有該生物才能寫攻略");
            return;
        }
        bool isOk = false;
		// Ownership means any owned monster whose mid equals the monster being viewed.
		foreach(KeyValuePair<string,Monsters> kv in UserInfoJH.userMonsters)
        {
            if (kv.Value.mid == currentMon)
            {
                isOk = true;
                break;
            }
        }
        if (isOk)
            showSelectUI(transform, OpenEditor, null, "選擇技能推薦生物", currentMon);
        else
            AppGlobal.UM.messageRect.showMessage("你需要擁有對應生物才能編寫生物攻略");
    }

    /// <summary>
    /// "-1" is the picker's value for no selection; the editor only opens once a real monster is
    /// chosen.
    /// </summary>
    void OpenEditor(string id)
    {
        if (id == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("請選擇你要推薦的技能搭配生物");
            return;
        }
        editorGm.SetActive(true);
        EditorSkillInfo(id);
    }

    /// <summary>
    /// Reopens the picker while the editor is open, sending the choice straight to EditorSkillInfo.
    /// </summary>
    public void ChangeSkillMon()
    {
        showSelectUI(transform, EditorSkillInfo, null, "選擇技能推薦生物", currentMon);
    }

    /// <summary>
    /// Expects comSelectUI to hold the picker opened by showSelectUI. id is a key of
    /// UserInfoJH.userMonsters, whose skill string fills the editor's skill row.
    /// </summary>
    private void EditorSkillInfo(string id)
    {
        if (id == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("請選擇你要推薦的技能搭配生物");
            return;
        }
        comSelectUI.close();
        recommendId = id;
        string skillInfo = UserInfoJH.userMonsters[id].Skills;
        ShowMonSkill(skillInfo, editerSkillParent, editerSkIds);
    }

    private void ChangePlayerSkillInfo(string skillInfo)
    {
        ShowMonSkill(skillInfo, playerSkillParent, playerSkIds);
    }

    /// <summary>
    /// Every call creates a fresh picker from the "dialog/selectMo" resource and keeps only the
    /// newest in comSelectUI. Parenting with worldPositionStays false keeps the prefab's local
    /// layout.
    /// </summary>
    public void showSelectUI(Transform tf, CoMonSelectUI.coMonSelcttOk ok = null, UnityEngine.Events.UnityAction no = null, string title = "選擇生物", string mid = "-1")
    {
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(tf,false);
        comSelectUI.showComSelectUI(ok, no, title, mid);
    }

    public void edCloseOk()
    {
        editorGm.SetActive(false);
    }

    public void upGongLv()
    {
        // The first '|' field is not a skill, because ShowMonSkill starts at index 1. So "x|a|b"
        // has length 3, which is the minimum of two skills.
        string[] allSkills = UserInfoJH.userMonsters[recommendId].Skills.Split('|');
        if (allSkills.Length < 3)
        {
            AppGlobal.UM.messageRect.showMessage("推薦生物的技能不能少于2個");
            return;
        }
        // Allowed text length is 5 to 30 characters inclusive.
        if (contentTxt.text.Length < 5)
        {
            AppGlobal.UM.messageRect.showMessage("攻略至少需要5個字符,當前："+contentTxt.text.Length);
            return;
        }
        if (contentTxt.text.Length > 30)
        {
            AppGlobal.UM.messageRect.showMessage("攻略最高支持30個字符,當前："+contentTxt.text.Length);
            return;
        }
        // A non-null return is the message explaining why the text is rejected.
        string returns = JhUtils.checkZString(contentTxt.text);
        if(returns!=null)
        {
            AppGlobal.UM.messageRect.showMessage(returns);
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wfm = new WWWForm();
        wfm.AddField("content", JHCodeUtil.Encrypt(contentTxt.text, AppGlobal.MMKey));
        wfm.AddField("usermid", JHCodeUtil.Encrypt( recommendId, AppGlobal.MMKey));
        hu.resultHandler += upGongLv_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.upMonsterRaiders, wfm);
    }

    private void upGongLv_resultHandler(WWW www, LitJson.JsonData jd)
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
        // The server message is shown whether the upload succeeded or not; only success closes the
        // editor and reloads the list.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
            return;

        editorGm.SetActive(false);
        openMon(currentMon);
    }

    /// <summary>
    /// Clears every slot under tf, then fills slots from the '|' fields after the first. For
    /// example "0|12|34" puts skill 12 in slot 0 and skill 34 in slot 1, leaving the rest at the
    /// default icon. Only fields 1 to 10 are used, and tf needs at least as many children as skills
    /// placed.
    /// </summary>
    void ShowMonSkill(string monSk, Transform tf, string[] skillIds)
    {
        Debug.Log("怪物技能：" + monSk);
        string[] mosId = monSk.Split('|');
        for (int i = 0; i < tf.childCount; i++)
        {
            tf.GetChild(i).Find("Image").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
            tf.GetChild(i).Find("Image").GetComponent<PKCanMoInfoDown>().skid = null;
            skillIds[i] = string.Empty;
        }
        if (mosId.Length > 1)
        {
            for (int j = 1; j < mosId.Length; j++)
            {
                if (j < 11)
                {
                    tf.GetChild(j - 1).Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(mosId[j]);
                    tf.GetChild(j - 1).Find("Image").GetComponent<PKCanMoInfoDown>().skid = mosId[j];
                    skillIds[j - 1] = mosId[j];
                }
            }
        }
    }

    /// <summary>
    /// index is a slot position within skillIds; empty or null slots do nothing. The id must be a
    /// key of UserInfoJH.Skills.
    /// </summary>
    public void skillClick(int index, string[] skillIds)
    {
        if (skillIds[index] != string.Empty && skillIds[index] != null)
        {
            SkilsData jd = UserInfoJH.Skills[skillIds[index]];
            SkillDescription.transform.Find("Text").GetComponent<Text>().text = "<size=30><color=#FFF800FF>" + jd.name + "</color></size>(<color=#CECECEFF>" + jd.isZhuDong + "</color>)<color=#1038ACFF> " + jd.mp + "mp </color>\n<size=28><color=#3EFF3FFF>發動機率:" + jd.jiLv + "%\n發動時機:" + jd.shiji + "</color></size>\n<size=26>\n" + jd.description + "</size>";
            // The category icon is loaded from the "zhongzu/" resource folder using the skill's
            // zhongzu value as the file name.
            zhongzuIconView.overrideSprite = Resources.Load<Sprite>("zhongzu/" + jd.zhongzu);
            AppGlobal.UM.showGmScritp.showGM(SkillDescription.gameObject);
        }
    }

    /// <summary>
    /// Unlike close, removal goes through the UI manager's destroyGm.
    /// </summary>
    public void CloseGL()
    {
        AppGlobal.UM.destroyGm(gameObject);
    }
}
