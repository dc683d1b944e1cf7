/*
 * Holds the player's current and maximum HP and MP for the explore, each stored encrypted as a
 * string and parsed with getValueByStr whenever arithmetic is needed. addHp and addMp clamp the
 * new value into [0, max] and refresh the sliders and texts, and HP reaching zero ends the explore
 * with ExitGame(false). showSelectUI opens a monster picker and blocks map touch. enterSelect and
 * closeSelect restore touch, and enterSelect also sets the chosen monster's icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class playerMzgInfo : MonoBehaviour
{
    public string userMonId = "-1";
    private string _Hp;
    private string _Mp;
    private string _MaxHp;
    private string _MaxMp;

    public Slider hpSliser;
    public Slider mpSlider;
    public Text playerPos;
    public Image image;
    public Text hpText;
    public Text mpText;
    /// <summary>
    /// Each read decrypts and each write re-encrypts, so convert with getValueByStr before doing
    /// arithmetic.
    /// </summary>
    public string Hp
    {
        get { return JHCodeUtil.Decrypt(_Hp, "YOUR_ENCRYPTION_KEY"); }
        set { _Hp = JHCodeUtil.Encrypt(value, "YOUR_ENCRYPTION_KEY"); }
    }

    public string Mp
    {
        get { return JHCodeUtil.Decrypt(_Mp, "YOUR_ENCRYPTION_KEY"); }
        set { _Mp = JHCodeUtil.Encrypt(value, "YOUR_ENCRYPTION_KEY"); }
    }

    public string MaxHp
    {
        get { return JHCodeUtil.Decrypt(_MaxHp, "YOUR_ENCRYPTION_KEY"); }
        set { _MaxHp = JHCodeUtil.Encrypt(value, "YOUR_ENCRYPTION_KEY"); }
    }

    public string MaxMp
    {
        get { return JHCodeUtil.Decrypt(_MaxMp, "YOUR_ENCRYPTION_KEY"); }
        set { _MaxMp = JHCodeUtil.Encrypt(value, "YOUR_ENCRYPTION_KEY"); }
    }

    /// <summary>
    /// Sets current and maximum to the same values. A non-positive hp is logged and changes
    /// nothing, while mp is not checked.
    /// </summary>
    public void initHpAndMp(int hp, int mp)
    {
        if (hp <= 0)
        {
            Debug.Log("生命不能小于等于0");
            return;
        }
        Hp = hp.ToString();
        MaxHp = hp.ToString();//恢复时的最大值
        Mp = mp.ToString();
        MaxMp = mp.ToString();


        hpSliser.maxValue = hp;
        hpSliser.value = hp;

        mpSlider.maxValue = mp;
        mpSlider.value = mp;
    }
    /// <summary>
    /// Clamps to [0, MaxHp]: with max 100 and current 80, +30 gives 100, while −90 gives 0 and then
    /// ends the explore.
    /// </summary>
    public void addHp(int hp)
    {
        int maxHp = getValueByStr(MaxHp);
        int tHp = getValueByStr(Hp);

        tHp += hp;
        tHp = Mathf.Min(Mathf.Max(0, tHp), maxHp);
        Hp = tHp.ToString(); 
        updateSlider();

        if (tHp<=0)
        {
            Explore.Instance.ExitGame(false);
        }
    }
    public void addMp(int mp)
    {
        int maxMp = getValueByStr(MaxMp);
        int tMp = getValueByStr(Mp);

        tMp += mp;
        tMp = Mathf.Min(Mathf.Max(0, tMp), maxMp);
        Mp = tMp.ToString();
        updateSlider();
    }
    /// <summary>
    /// TryParse yields 0 on failure, so null, empty or non-numeric text reads as 0.
    /// </summary>
    public static int getValueByStr(string v)
    {
        int num = 0;
        int.TryParse(v, out num);
        return num;
    }
    /// <summary>
    /// The texts append "%" to the raw value without dividing by the maximum; slider ranges come
    /// from the init methods.
    /// </summary>
    public void updateSlider()
    {
        hpSliser.value = getValueByStr(Hp);
        hpText.text = getValueByStr(Hp) + "%";

        mpSlider.value = getValueByStr(Mp);
        mpText.text = getValueByStr(Mp) + "%";
    }
    /// <summary>
    /// Lets current and maximum differ, e.g. 40 of 100 HP; it uses the same hp guard as the
    /// two-argument version.
    /// </summary>
    public void initHpAndMp(int hp,int mhp, int mp,int mmp)
    {
        if (hp <= 0)
        {
            Debug.Log("生命不能小于等于0");
            return;
        }
        Hp = hp.ToString();
        MaxHp = mhp.ToString();//恢复时的最大值
        Mp = mp.ToString();
        MaxMp = mmp.ToString();

        hpSliser.maxValue = (int)mhp;
        hpSliser.value = (int)hp;

        mpSlider.maxValue = (int)mmp;
        mpSlider.value = (int)mp;
    }
    /// <summary>
    /// userMonId is stored even when the id is missing from userMonsters, and in that case the icon
    /// is left unchanged. A byColor of "0" resets the material, and any other value is applied
    /// through setByColor.
    /// </summary>
    public void setMonId(string monid) {
        userMonId = monid;
        Monsters user = null;
        UserInfoJH.userMonsters.TryGetValue(userMonId, out user);
        if (user!=null)
        {
            image.overrideSprite = JhUtils.getMonseterIcon(user.mid);
            if (user.byColor != "0")
            {
                JhDataInfo.setByColor(user.byColor, image);
            }
            else
            {
                image.material = null;
            }
        }
    }
    CoMonSelectUI comSelectUI;
    /// <summary>
    /// 展开选择界面
    /// </summary>
    public void showSelectUI() {
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        // A new picker is instantiated on every call and placed under this object's parent.
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform.parent, false);
        comSelectUI.showComSelectUI(enterSelect, closeSelect,"選擇生物", "-1");
    }
    /// <summary>
    /// 确认选择
    /// </summary>
    /// <param name="id"></param>
    private void enterSelect(string id) {
        // "-1" is the picker's "nothing selected" value. A monster's level must not exceed twice
        // the player's level text, e.g. level 10 allows up to 20. Map touch comes back only on
        // success, so a rejected choice keeps the picker open.
        if (id == "-1") {
            AppGlobal.UM.messageRect.showMessage("請先選擇生物!");
            return;
        }
        if (!UserInfoJH.userMonsters.ContainsKey(id))
        {
            AppGlobal.UM.messageRect.showMessage("怪物數據異常,請重新登錄!");
            return;
        }
        Monsters monsters = UserInfoJH.userMonsters[id];
        if ((2 * int.Parse(AppGlobal.UM.level.text)) < monsters.level)
        {
            AppGlobal.UM.messageRect.showMessage("你最多只能上陣" + (2 * int.Parse(AppGlobal.UM.level.text)) + "級的生物");
            return;
        }
        setMonId(id);
        comSelectUI.noClick();
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
    }
    private void closeSelect()
    {
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
    }
}
