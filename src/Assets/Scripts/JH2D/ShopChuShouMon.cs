/*
 * Shows the player's monsters for sale, fills in the selected one's stats, skills and suggested
 * price, and posts the sale to the server. Awake caches the ten skill slots and OnEnable rebuilds
 * the monster list from UserInfoJH.userMonsters. A list click calls ShowChoice and moSelect, which
 * sets currentUserMosId. That id is read by submit and by the result handler. On success the
 * handler removes the monster locally and hides the panel, so the list is rebuilt the next time
 * the panel opens.
 */
using UnityEngine;

using LitJson;
using UnityEngine.UI;
public class ShopChuShouMon : MonoBehaviour
{
    private Image[] skillsImg;

    public Transform skParent;
    public GameObject yixing;
    public Transform monParent;
    public Button monItem;
    public UIUtilManager UM;

    public PKCanMoInfoDown[] pKCanMoInfoDowns;
    public Text nameTxt;
    public Text liliang;
    public Text minjie;
    public Text moli;

    public Text pingjia;

    public InputField priceValueTxt;
    void Awake()
    {
        // The skill row must have at least ten children, each holding an Image on its first child
        // and a PKCanMoInfoDown on itself.
        skillsImg = new Image[10];
        pKCanMoInfoDowns = new PKCanMoInfoDown[10];
        for (int i = 0; i < 10; i++)
        {
            skillsImg[i] = skParent.GetChild(i).GetChild(0).GetComponent<Image>();
            pKCanMoInfoDowns[i] = skParent.GetChild(i).GetComponent<PKCanMoInfoDown>();
        }
    }

    void OnEnable()
    {
        init();
    }

    void init()
    {
        int oldCount = monParent.childCount;
        // Destroy is deferred to the end of the frame, so the old children still count here and
        // newly added items start at index oldCount.
        for (int i = 0; i < monParent.childCount; i++)
        {
            Destroy(monParent.GetChild(i).gameObject);
        }
        int m = 0;
        foreach (Monsters mos in UserInfoJH.userMonsters.Values)
        {
            addMonsterItem(mos);
            if (m == 0)
            {
                // Only the first monster in dictionary order gets its details shown.
                moSelect(mos);
            }
            m++;
        }
        // Highlights the first new item, matching the monster moSelect just showed; nothing is
        // highlighted when the player has no monsters.
        if (monParent.childCount > oldCount)
        {
            monParent.GetChild(oldCount).Find("In").gameObject.SetActive(true);
        }

    }


    public string currentUserMosId;

    void addMonsterItem(Monsters m)
    {
        Button bt = Instantiate(monItem).GetComponent<Button>();
        MonsterItemScript mi = bt.gameObject.GetComponent<MonsterItemScript>();
        Sprite sp = JhUtils.getMonseterIcon(m.mid);

        mi.headImg.overrideSprite = sp;
        mi.nameTxt.text = m.name;
        mi.levelTxt.text = m.level.ToString();

        if (m.pkPostion > 0)
        {
            mi.isChuZhan.SetActive(true);
        }

        bt.transform.SetParent(monParent, false);
        bt.onClick.AddListener(() =>
        {
            ShowChoice(bt.transform);
            moSelect(m);
        });
    }

    void ShowChoice(Transform tf)
    {
        for (int i = 0; i < monParent.childCount; i++)
        {
            monParent.GetChild(i).Find("In").gameObject.SetActive(false);
        }
        tf.Find("In").gameObject.SetActive(true);
    }

    /// <summary>
    /// Maps a rating to a suggested price by thresholds checked from the top down, e.g. 19 passes
    /// &gt;= 18 and gives 800, and anything under 12 gives 0.
    /// </summary>
    int getPrice(float pj)
    {
        if (pj >= 24f)
        {
            return 5000;
        }
        else if (pj >= 20f)
        {
            return 2000;
        }
        else if (pj >= 18f)
        {
            return 800;
        }
        else if (pj >= 15f)
        {
            return 300;
        }
        else if (pj >= 12f)
        {
            return 100;
        }
        return 0;
    }

    void moSelect(Monsters mos)
    {
        if (mos.pkPostion > 0)
        {
            UM.messageRect.showMessage("上陣的怪物不能出售");
        }

        priceValueTxt.text = getPrice(mos.pingJia).ToString();
        // A deployed monster leaves the id null, so submit refuses to sell it.
        currentUserMosId = mos.pkPostion > 0 ? null : mos.userMoId;
        nameTxt.text = mos.name;

        if (mos.isBY == "1")
        {
            yixing.SetActive(true);
        }
        else {
            yixing.SetActive(false);
        }

        liliang.text = "力量:" + mos.liliang + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.liliangAdd) + "'>+" + mos.liliangAdd.ToString("f1") + "</color>)";
        moli.text = "魔力:" + mos.moli + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.moliAdd) + "'>+" + mos.moliAdd.ToString("f1") + "</color>)";
        minjie.text = "敏捷:" + mos.minjie + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.minjieAdd) + "'>+" + mos.minjieAdd.ToString("f1") + "</color>)";

        // Clears all ten slots first so skills left from the previous monster do not stay visible.
        for (int i = 0; i < 10; i++)
        {
            skillsImg[i].overrideSprite = UM.defaultSkIcon;
            pKCanMoInfoDowns[i].skid = null;
        }

        // Skill entry 0 is skipped, and entries 1 to 10 fill slots 0 to 9; e.g. "x|a|b" puts a in
        // slot 0 and b in slot 1, and extra entries are ignored.
        string[] skis = mos.Skills.Split('|');

        pingjia.text = JhDataInfo.getPingJia(mos.pingJia);
        if (skis.Length > 1)
        {
            for (int n = 1; n < skis.Length; n++)
            {
                if (n < 11)
                {
                    skillsImg[n - 1].overrideSprite = JhUtils.getSkillIcon(skis[n]);
                    pKCanMoInfoDowns[n - 1].skid = skis[n];
                }
            }
        }
    }

	public void submit(){
        // Checks run in this order: player level at least 22, a non-empty price, a price from 10
        // to 900000, then a selected monster.
        if (int.Parse (UM.level.text) < 22) {
			UM.messageRect.showMessage ("食物鏈達到22才可以出售生物噢！先好好提升自己吧！");
			return;
		}
		if (priceValueTxt.text.Trim().Length<1) {
			UM.messageRect.showMessage ("價格至少為10鑽石");
			priceValueTxt.text="0";
			return;
		}
		long price = System.Convert.ToInt64 (priceValueTxt.text.Trim ());
		if (price<10) {
			UM.messageRect.showMessage ("價格至少為10鑽石");
			return;
		}
		if (price > 900000) {
			UM.messageRect.showMessage ("價格最多為900000鑽石");
			priceValueTxt.text="900000";
			return;
		}
        if (currentUserMosId == null) {
            UM.messageRect.showMessage("沒有選擇怪物");
            return;
        }

        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm form = new WWWForm();
        // Both the monster id and the price are encrypted with AppGlobal.MMKey before posting.
        form.AddField("userMid", JHCodeUtil.Encrypt(currentUserMosId,AppGlobal.MMKey));
        form.AddField("pic", JHCodeUtil.Encrypt(price.ToString(), AppGlobal.MMKey));
        http.resultHandler += peiPeiClick_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.chuShouMons, form);
        
    }

    private void peiPeiClick_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        }
        else
        {
            if (jd == null)
            {
                UnityEngine.Debug.Log("json空的");
            }
            else
            {
                UM.messageRect.showMessage(jd["msg"].ToString());
                // Only state "1" changes local data: it updates the diamond count, drops the sold
                // monster and closes the panel.
                if (jd["state"].ToString() == "1")
                {
					UM.zuanShi.text = jd ["zuanshi"].ToString ();
                    UserInfoJH.userMonsters.Remove(currentUserMosId);
                    this.gameObject.SetActive(false);
                }
            }

        }
    }
}
