/*
 * Provides the picker dialog for sharing one of the player's monsters or items into chat. Two tabs
 * fill a scroll list from UserInfoJH's monster or item collection; clicking an entry shows its
 * details and records its id and name. sendMsg then closes the dialog and sends a "¤id¤【name】¤SW"
 * or "¤id¤【name】¤WP" token to world chat, or to the friends panel, depending on isWorldChat. The
 * chat side splits that token back into a link.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChatSelectMos : MonoBehaviour
{
    private Button showMonBt;

    private Button showWPBt;

    private Image showMonImage;

    private Image showWPImage;

    private GameObject monInfo;

    private GameObject wpInfo;

    private Image currentWpIcon;

    private Text currentWPName;

    private Text currentWPDes;

    private Text currentWpType;

    private Text currentWpGrade;

    private GameObject OkBt;
    private GameObject CloseBt;

    /// <summary>
    /// Each child's first child holds one skill icon Image; Awake collects them into skils in child
    /// order.
    /// </summary>
    public Transform skParent;
    public GameObject moItem;
    public Transform moitemParent;

    private Transform wpItemParent;

    private GameObject monRightFalme;
    private GameObject wpBg;

    /// <summary>
    /// Located by path under "Window" in Awake; the dialog fails there if the "Chat" or "firents"
    /// object is missing.
    /// </summary>
    private ChatGetMessage CGM;

    /// <summary>
    /// Set to true by ChatGetMessage.openMonster; otherwise messages go to the friends panel.
    /// </summary>
    public bool isWorldChat;

    private FirendsControls FC;

    public Text pinzhi;
    public Text lingqi;
    public Text tegong;
    public Text nameJh;
    public Text zhongzu;
    public Text level;
    public Text liliang;
    public Text moli;
    public Text minji;
    public Text ack;
    public Text shengMing;
    public Text huJia;
    public Text faKang;
    public Text speed;
    public Text mofa;

    public Image monImg;

    [HideInInspector]
    public string currentName;


    /// <summary>
    /// Selects the monster tab (true) or the item tab (false); it decides both what init lists and
    /// whether sendMsg tags the token "SW" or "WP".
    /// </summary>
    private bool isShowMon = true;

	/// <summary>
	/// Collects the skill icons first, then caches child objects by fixed paths under "bg", so the
	/// prefab hierarchy must keep these names.
	/// </summary>
	void Awake ()
	{

        for (int i = 0; i < skParent.childCount;i++)
        {
            skils.Add(skParent.GetChild(i).GetChild(0).GetComponent<Image>());
        }

	    showMonBt = transform.Find("bg/ShowMon").GetComponent<Button>();
	    showWPBt = transform.Find("bg/ShowWuPin").GetComponent<Button>();
	    showMonImage = showMonBt.GetComponent<Image>();
	    showWPImage = showWPBt.GetComponent<Image>();

	    wpItemParent = transform.Find("bg/WPleft/content");
	    monInfo = transform.Find("bg/mos").gameObject;
	    wpInfo = transform.Find("bg/WpInfo").gameObject;

	    OkBt = transform.Find("bg/ok").gameObject;
	    CloseBt = transform.Find("bg/no").gameObject;


	    showMonBt.onClick.AddListener(ShowMon);
        showWPBt.onClick.AddListener(ShowWP);

        currentWpIcon = transform.Find("bg/WpInfo/Icon").GetComponent<Image>();
        currentWPName = transform.Find("bg/WpInfo/Name").GetComponent<Text>();
        currentWPDes = transform.Find("bg/WpInfo/Des").GetComponent<Text>();
	    currentWpType = transform.Find("bg/WpInfo/Type").GetComponent<Text>();
        currentWpGrade = transform.Find("bg/WpInfo/Name/PingJia").GetComponent<Text>();

	    monRightFalme = transform.Find("bg/Kuang").gameObject;
	    wpBg = transform.Find("bg/BlackLeftWP").gameObject;

	    CGM = GameObject.Find("Window").transform.Find("Chat").GetComponent<ChatGetMessage>();
	    FC = GameObject.Find("Window").transform.Find("firents").GetComponent<FirendsControls>();
	}

    /// <summary>
    /// Switches to the monster tab: the tab tints fade over 0.3 s, active white and inactive grey
    /// (130/255), and the list is rebuilt by init before the detail panels are toggled.
    /// </summary>
    void ShowMon()
    {
        isShowMon = true;
        showMonImage.DOColor(new Color(1, 1, 1, 1), 0.3f);
        showWPImage.DOColor(new Color(130 / 255.0F, 130 / 255.0F, 130 / 255.0F, 255 / 255.0F), 0.3f);

        OkBt.SetActive(true);
        CloseBt.SetActive(true);

        moitemParent.parent.gameObject.SetActive(true);
        wpItemParent.parent.gameObject.SetActive(false);

        monRightFalme.SetActive(true);
        wpBg.SetActive(false);
        init();
        monInfo.SetActive(true);
        wpInfo.SetActive(false);
        skParent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Item tab: hides the OK and close buttons and the monster panels; the item detail panel is
    /// shown only once an item is clicked.
    /// </summary>
    void ShowWP()
    {
        isShowMon = false;

        showMonImage.DOColor(new Color(130 / 255.0F, 130 / 255.0F, 130 / 255.0F, 255 / 255.0F), 0.3f);
        showWPImage.DOColor(new Color(1,1,1,1), 0.3f);
        OkBt.SetActive(false);
        CloseBt.SetActive(false);
        moitemParent.parent.gameObject.SetActive(false);
        wpItemParent.parent.gameObject.SetActive(true);
        monRightFalme.SetActive(false);
        wpBg.SetActive(true);
        init();
        monInfo.SetActive(false);
        skParent.gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Each time the dialog is shown, it opens on the monster tab with a fresh list.
	/// </summary>
	void OnEnable () {
        ShowMon();
    }

    public void closeSel()
    {
        AppGlobal.UM.destroyGm(gameObject);
    }

    IEnumerator closeing()
    {

        yield return null;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Clears both lists and fills the one for the active tab. Destroy is deferred until the end of
    /// the frame, so childCount and the indices stay valid during the loops.
    /// </summary>
    void init()
    {
        for (int i = 0; i < moitemParent.childCount; i++)
        {

            Destroy(moitemParent.GetChild(i).gameObject);
        }
        for (int i = 0; i < wpItemParent.childCount; i++)
        {

            Destroy(wpItemParent.GetChild(i).gameObject);
        }
        if (isShowMon)
        {
            int i = 0;
            foreach (Monsters mos in UserInfoJH.userMonsters.Values)
            {
                Transform go1 = Instantiate(moItem).transform;

                Button btn = go1.GetComponent<Button>();
                Image img = go1.Find("img").GetComponent<Image>();
                img.overrideSprite = JhUtils.getMonseterIcon(mos.mid);
                Text text = go1.Find("nameAndLevel").GetComponent<Text>();
                text.text = mos.name + "\n等級:" + mos.level;
                // The first monster is shown right away, so currentMid and currentName are filled
                // before anything is clicked; the item tab leaves them as they were until an item
                // is clicked.
                if (i == 0)
                {
                    showInfo(mos);
                }
                btn.onClick.AddListener(() =>
                {
                    showInfo(mos);
                });
                i++;
                go1.SetParent(moitemParent, false);
            }
        }
        else
        {
            foreach (WupinData wp in UserInfoJH.userWupinList.Values)
            {
                Transform go1 = Instantiate(moItem).transform;

                Button btn = go1.GetComponent<Button>();
                Image img = go1.Find("img").GetComponent<Image>();
                img.overrideSprite = JhUtils.getWuPiIcon(wp.wpId);
                Text text = go1.Find("nameAndLevel").GetComponent<Text>();
                text.text = wp.name;
                btn.onClick.AddListener(() =>
                {
                    ShowWpInfo(wp);
                });
                go1.SetParent(wpItemParent, false);
            }
        }
    }

    /// <summary>
    /// Shows an item and records it as the selection. For "盤古石" items, the second '|' field of
    /// skils is a skill id whose race and description are appended unless it is "-1"; only "裝備"
    /// items show a grade.
    /// </summary>
    void ShowWpInfo(WupinData wpDate)
    {
        wpInfo.SetActive(true);
        currentMid = wpDate.uWpId;
        currentName = wpDate.name;
        currentWpIcon.overrideSprite = JhUtils.getWuPiIcon(wpDate.wpId);
        currentWPName.text = wpDate.name;
        currentWpType.text = "類型: " + wpDate.type;

        string zhuangbeitText = JHDataTools.getZhuangBeiShuXing(wpDate);
        currentWPDes.text = wpDate.description + "\n<color=#0EFF00FF>" + zhuangbeitText + "</color>";
        if (wpDate.type == "盤古石")
        {
            string skid = wpDate.skils.Split('|')[1];
            if (skid!="-1")
            {
                currentWPDes.text += "(" + UserInfoJH.Skills[skid].race + ")"
                                    + "\n<color=#FFC256FF>" + UserInfoJH.Skills[skid].description + "</color>";
            }
        }
        if (wpDate.type == "裝備")
        {
            currentWpGrade.gameObject.SetActive(true);
            currentWpGrade.text = JhDataInfo.getZhuangBeiPinJi(wpDate.wpLevel);
        }
        else
        {
            currentWpGrade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Records the monster as the selection and fills the stat panel; skill icons are reset to the
    /// default before being refilled.
    /// </summary>
    void showInfo(Monsters mos)
    {
        currentMid = mos.userMoId;
        currentName = mos.name;
        for (int i = 0; i < skils.Count; i++)
        {
            skils[i].overrideSprite = AppGlobal.UM.defaultSkIcon;
        }
        monImg.overrideSprite = JhUtils.getMonseterModel(mos.mid);
        if (mos.isBY == "1")
        {
            JhDataInfo.setByColor(mos.byColor, monImg);
        }
        else
        {
            monImg.material = null;
        }
        monImg.SetNativeSize();
        zhongzu.text = "種族:" + mos.zhongzu;
        level.text = "等級:" + mos.level + "\n(" + mos.exp + "/" + mos.needExp + ")";
        // Each growth bonus is colored by its value and printed to one decimal place, e.g. 2.35
        // gives "+2.4".
        liliang.text = "力量:" + mos.liliang + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.liliangAdd) + "'>+" + mos.liliangAdd.ToString("f1") + "</color>)";
        moli.text = "魔力:" + mos.moli + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.moliAdd) + "'>+" + mos.moliAdd.ToString("f1") + "</color>)";
        minji.text = "敏捷:" + mos.minjie + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.minjieAdd) + "'>+" + mos.minjieAdd.ToString("f1") + "</color>)";
        lingqi.text = "靈氣:" + mos.lingQi;
        tegong.text = "特攻:" + mos.teGong;
        shengMing.text = "生命:" + mos.shengming;
        huJia.text = "護甲:" + mos.sHujia;
        faKang.text = "法抗:" + mos.sFakang; ;
        mofa.text = "魔法:" + mos.mofa;
        ack.text = "攻擊:" + mos.sAttack;
        speed.text = "速度:" + mos.speed;
        string[] skillIds = mos.Skills.Split('|');
        nameJh.text = mos.name;
        pinzhi.text = JhDataInfo.getPingJia(mos.pingJia);
        if (mos.isBY == "1")
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(false);
        }
        // Index 0 of the skill list is skipped: "x|a|b" puts a in skils[0] and b in skils[1], and
        // at most ten skills (indices 1 to 10) are shown.
        if (skillIds.Length > 1)
        {

            for (int i = 1; i < skillIds.Length; i++)
            {
                if (i > 10)
                {
                    break;
                }
                skils[i - 1].overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[skillIds[i]].id);
            }
        }

    }

    public List<Image> skils = new List<Image>();

    private string currentMid = "-1";

    /// <summary>
    /// Closes first, then sends the token. Its fields are split by ChatGetMessage.addMeg on '¤'
    /// into four parts, so the name must not contain '¤'.
    /// </summary>
    public void sendMsg()
    {
        closeSel();
        if (isWorldChat)
        {
            if (isShowMon)
            {
                CGM.sendMsgJh("¤" + currentMid + "¤【" + currentName + "】¤SW");
            }
            else
            {
                CGM.sendMsgJh("¤" + currentMid + "¤【" + currentName + "】¤WP");
                wpInfo.SetActive(false);
            }
        }
        else
        {
            if (isShowMon)
            {
                FC.sendMsgByMOS("¤" + currentMid + "¤【" + currentName + "】¤SW");
            }
            else
            {
                FC.sendMsgByMOS("¤" + currentMid + "¤【" + currentName + "】¤WP");
                wpInfo.SetActive(false);
            }
        }
    }
}
