/*
 * Runs the first-login screen, where the player picks one of the starting characters and a
 * nickname and then registers them with the server. selectMon drives each pick: it plays the
 * character's sound, restyles the old and new buttons and moves the particle effect. It also
 * slides the portrait and info panel out and back, and swaps their content through SetMonInfo and
 * updateDes while they are off screen. The isMoving flag is shared between selectMon and the tween
 * callbacks, and it rejects new picks until the portrait's return slide ends. submitNickName
 * checks the name and posts it with currentIndexMo, and hu_resultHandler applies the server's
 * reply.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class FirstLogin : MonoBehaviour {

    public InputField nickNameTxt;
    //选中的角色
    public RectTransform currentMon;

    private RectTransform comeMon;
    private RectTransform returnMon;

    public ParticleSystem selectEffect;
    /// <summary>
    /// 当前妹子的下标
    /// </summary>
    private int currentIndexMo = 1;
    /// <summary>
    /// nowMon starts at -1, which matches no button index, so the first selectMon call from Start
    /// is never rejected as a repeat. currentIndexMo holds the value later sent to the server as
    /// the chosen character.
    /// </summary>
    private int nowMon = -1;
    private Image effectBg;

    public GameObject loginGm;

    public GameObject enSurePanel;

    private Transform infoPanel;
    /// <summary>
    /// True from the start of a selection until the portrait's second slide completes, about 0.4 s
    /// later. selectMon ignores every call while it is set.
    /// </summary>
    private bool isMoving = false;
    private Image currentMonImage;
    //选择角色的音效
    public AudioClip[] moSounds;
    //选中的按钮背影图片
    public Image[] choiceBtList;
    //上次按钮
    private RectTransform oldChoiceBt;
    //本次按钮
    private RectTransform newChoiceBt;

    public Text raceText;
    public Text desOfRaceText;
    public Image raceImg;
    public Sprite[] raceImgSprites;

    void Awake()
    {
       
        // Fills the race panel for index 1, so it has content before Start's random pick replaces
        // it halfway through the slide.
        updateDes(1);
        infoPanel = enSurePanel.transform.Find("info");
        currentMonImage = currentMon.Find("Mon").GetComponent<Image>();
        effectBg = transform.Find("Choiction/bg").GetComponent<Image>();
    }

    void Start()
    {
        // Seeds newChoiceBt with button 1, so the first selectMon has an old button to dim even
        // when the random pick is a different one.
        newChoiceBt = choiceBtList[1].GetComponent<RectTransform>();
        // Random.Range with int bounds excludes the max, so the opening pick is 0 to 3. Index 4 is
        // reachable only through a direct selectMon call.
        int index = UnityEngine.Random.Range(0, 4);
        this.selectMon(index);
        // Endless yoyo that stretches the inner Mon image to 1.025 on Y and back every 1.3 s. It
        // runs on the child image, so the slides on currentMon don't interrupt it.
        currentMonImage.rectTransform.DOScaleY(1.025f, 1.3f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);



    }

    /// <summary>
    /// 选中角色
    /// </summary>
    /// <param name="index"></param>
    public void selectMon(int index)
    {
        // Skips a repeat of the current character and any call made while a slide is still
        // running.
        if (index == nowMon || isMoving)
        {
            return;
        }
        isMoving = true;
        AudioSource audio = this.gameObject.GetComponent<AudioSource>();
        audio.Stop();
        // moSounds is indexed by character, so it needs an entry for every index that callers
        // pass.
        audio.clip = moSounds[index];
        audio.Play();
        currentIndexMo = index;
        nowMon = index;
        // The current button moves to old before the new one is looked up, so the two tweens below
        // style different buttons.
        oldChoiceBt = newChoiceBt;
        newChoiceBt = choiceBtList[index].GetComponent<RectTransform>();

        //操作色按钮
        if (oldChoiceBt != null)
        {
            // Dims the previous button to grey 100/255 and shrinks it back to normal size, while
            // the new one goes to full white at 1.15 scale.
            oldChoiceBt.GetComponent<Image>().DOColor(new Color(100 / 255.0f, 100 / 255.0f, 100 / 255.0f, 1), 0.2f);
            oldChoiceBt.DOScale(new Vector3(1, 1, 1), 0.2f);
        }

        //操作操作按钮
        newChoiceBt.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.2f);
        newChoiceBt.DOScale(new Vector3(1.15f, 1.15f, 1), 0.2f);

        // The single particle system is reparented under the new button, and its local position
        // and scale are reset, so it plays centred on that button.
        selectEffect.transform.SetParent(newChoiceBt);
        selectEffect.transform.localPosition = Vector3.zero;
        selectEffect.transform.localScale = Vector3.one;
        selectEffect.Play();

        //操作背影
        effectBg.DOFade(0, 0.2f);
        // The portrait leaves to x -230 over 0.2 s. Sprite and name are swapped only when it
        // arrives, then it returns to 230 and releases isMoving.
        currentMon.DOAnchorPosX(-230, 0.2f).SetEase(Ease.InSine).OnComplete(delegate
        {
            SetMonInfo(index);
            currentMon.DOAnchorPosX(230, 0.2f).SetEase(Ease.OutSine).OnComplete(delegate
            {
                isMoving = false;
            });
        });

        //操作信息
        infoPanel.DOLocalMoveX(940, 0.2f).SetEase(Ease.InSine).OnComplete(delegate
        {
            // The race text is swapped while the panel sits at x 940, then the panel slides back
            // to 450. This tween does not touch isMoving.
            updateDes(index);
            infoPanel.DOLocalMoveX(450, 0.2f).SetEase(Ease.OutSine);

        });
    }

    /// <summary>
    /// Each case sets the background tint with alpha 0 and fades it to 1, so it reappears after
    /// selectMon faded it out. Each case also loads a model sprite by a fixed id, sizes it to
    /// native, enlarges it 1.2 times and sets the name label. An index outside 0 to 4 changes
    /// nothing.
    /// </summary>
    private void SetMonInfo(int index)
    {
        switch (index)
        {
            case 0:
                {
                    effectBg.color = new Color(1, 100 / 255.0f, 69 / 255.0f, 0);
                    effectBg.DOFade(1, 0.2f);
                    currentMonImage.overrideSprite = JhUtils.getMonseterModel(1 + "");
                    currentMonImage.SetNativeSize();
                    // Example: a native sprite of 300 by 400 ends at 360 by 480.
                    currentMonImage.rectTransform.sizeDelta = new Vector2(currentMonImage.rectTransform.sizeDelta.x * 1.2f, currentMonImage.rectTransform.sizeDelta.y * 1.2f);
                    currentMon.Find("Text").GetComponent<Text>().text = "半獸人戰士";
                }
                break;
            case 1:
                {
                    effectBg.color = new Color(157 / 255.0f, 0 / 255.0f, 255 / 255.0f, 0);
                    effectBg.DOFade(1, 0.2f);
                    currentMonImage.overrideSprite = JhUtils.getMonseterModel(10 + "");
                    currentMonImage.SetNativeSize();
                    currentMonImage.rectTransform.sizeDelta = new Vector2(currentMonImage.rectTransform.sizeDelta.x * 1.2f, currentMonImage.rectTransform.sizeDelta.y * 1.2f);
                    currentMon.Find("Text").GetComponent<Text>().text = "幽靈";
                }
                break;
            case 2:
                {
                    effectBg.color = new Color(255 / 255.0f, 184 / 255.0f, 77 / 255.0f, 0);
                    effectBg.DOFade(1, 0.2f);
                    currentMonImage.overrideSprite = JhUtils.getMonseterModel(8 + "");
                    currentMonImage.SetNativeSize();
                    currentMonImage.rectTransform.sizeDelta = new Vector2(currentMonImage.rectTransform.sizeDelta.x * 1.2f, currentMonImage.rectTransform.sizeDelta.y * 1.2f);
                    currentMon.Find("Text").GetComponent<Text>().text = "泥潭傀儡";
                }
                break;
            case 3:
                {
                    effectBg.color = new Color(94 / 255.0f, 175 / 255.0f, 255 / 255.0f, 0);
                    effectBg.DOFade(1, 0.2f);
                    currentMonImage.overrideSprite = JhUtils.getMonseterModel(14 + "");
                    currentMonImage.SetNativeSize();
                    currentMonImage.rectTransform.sizeDelta = new Vector2(currentMonImage.rectTransform.sizeDelta.x * 1.2f, currentMonImage.rectTransform.sizeDelta.y * 1.2f);
                    currentMon.Find("Text").GetComponent<Text>().text = "娜迦海妖";
                }
                break;
            case 4:
                {
                    effectBg.color = new Color(94 / 255.0f, 255 / 255.0f, 122 / 255.0f, 0);
                    effectBg.DOFade(1, 0.2f);
                    currentMonImage.overrideSprite = JhUtils.getMonseterModel(50 + "");
                    currentMonImage.SetNativeSize();
                    currentMonImage.rectTransform.sizeDelta = new Vector2(currentMonImage.rectTransform.sizeDelta.x * 1.2f, currentMonImage.rectTransform.sizeDelta.y * 1.2f);
                    currentMon.Find("Text").GetComponent<Text>().text = "特維斯蒂";
                }
                break;
        }

    }

    /// <summary>
    /// 确认名字
    /// </summary>
    public void submitNickName()
    {
        // The trimmed text is written back, so both the field and the name later shown in the main
        // UI lack surrounding spaces.
        nickNameTxt.text = nickNameTxt.text.Trim();
        // Accepts lengths 2 to 6 inclusive after trimming. For example, "  ab " becomes "ab" with
        // length 2 and passes, while seven characters fail.
        if (nickNameTxt.text.Length < 2 || nickNameTxt.text.Length > 6)
        {
            AppGlobal.UM.messageRect.showMessage("勇士，你的名字應該大于2個字符小于6位");
            return;
        }
        // checkZString returns null for an acceptable name; otherwise it returns the message to
        // show.
        string msg = JhUtils.checkZString(nickNameTxt.text);
        if (msg != null)
        {
            AppGlobal.UM.messageRect.showMessage(msg);
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        // Sends the last index accepted by selectMon. Both fields are encrypted with
        // AppGlobal.MMKey before posting.
        wf.AddField("selectId", JHCodeUtil.Encrypt("" + currentIndexMo, AppGlobal.MMKey));
        wf.AddField("nickName", JHCodeUtil.Encrypt(nickNameTxt.text, AppGlobal.MMKey));
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.setNickName, wf);
    }

    private void hu_resultHandler(WWW www, JsonData jd)
    {
        // The loading overlay opened in submitNickName is closed first, so it is dismissed on
        // every outcome.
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
        // Only state "1" counts as success. Any other state shows the server's msg and leaves the
        // screen open for another try.
        string state = jd["state"].ToString();
        if (state == "1")
        {
            //初始化怪物图鉴
            JsonData mj = jd["mos"];
          JHDataTools.initAllMonsters(mj);
          
            //修改主界面昵称 头像
            AppGlobal.UM.nickName.text = nickNameTxt.text;
            AppGlobal.UM.HeadId = jd["headGid"].ToString();
            //打开游戏主界面
            AppGlobal.UM.setActiveForAnim(loginGm.transform.parent.Find("ScenceWinowMain").gameObject,true,0,true,true);
            JhSDKUtils.doSetData("createrole");
            // loginGm is destroyed after a 2 s delay rather than at once.
            Destroy(loginGm, 2);
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    /// <summary>
    /// Sets the race icon from raceImgSprites[index] and fills in the race name and description.
    /// Index 4 and any other value outside 0 to 3 fall to the default case, but raceImgSprites must
    /// still hold that index.
    /// </summary>
    private void updateDes(int index)
    {
        raceImg.overrideSprite = raceImgSprites[index];
        switch (index)
        {
            case 0:
                {
                    raceText.text = "獸族";
                    desOfRaceText.text = "獸族戰士技能偏重物理能力,有前排的肉也有攻擊較高的物理輸出,適合新人。\n\n特點：<color=YELLOW>額外暴擊+5%;\n</color>簡單，暴力，腦力需求值較低";
                }
                break;
            case 1:
                {
                    raceText.text = "亡靈";
                    desOfRaceText.text = "亡靈偏會使用毒,切后排,魔法攻擊,擅長各種減益BUFF，制造混亂，反間計等！強大的【不死尸魂】使得他們不會輕易的死亡。\n\n特點：<color=YELLOW>額外魔法值+15;</color>\n技能套路多，搭配需求高，腦子需求值極高";
                }
                break;
            case 2:
                {
                    raceText.text = "巨巖";
                    desOfRaceText.text = "巨巖偏重物理防守，屬于肉盾類型,輸出一般,前排的佼佼者，但是特別該種族大多的生物都懼怕魔法攻擊。\n\n特點：<color=YELLOW>額外生命值10%;</color>\n簡單，堅硬，腦力需求值較低";
                }
                break;
            case 3:
                {
                    raceText.text = "娜迦";
                    desOfRaceText.text = "娜迦種族偏重魔法輸出,大部分魔法輸出,面對高護甲的敵人物理輸出打不動的時候，娜迦種族的魔法技能就是他們的克星。\n\n特點：<color=YELLOW>額外特攻+5%;</color>\n極高的魔法傷害能力，但這往往需要冒險者們更強健的大腦去搭配她們！";
                }
                break;
            default:
                {
                    raceText.text = "精靈";
                    desOfRaceText.text = "精靈偏重輔助，大部分技能是輔助技能，加血,加攻擊各種增益buff讓他們非常強大的后排輔助。\n\n特點：<color=YELLOW>額外觸發率+5%;</color>\n好的輔助在腦力值到120的玩家手里就是一個縱橫天下，搭配需求高。智力過低的玩家請勿選擇";
                }
                break;
        }
    }

    /// <summary>
    /// 随机名字
    /// </summary>
    public void decideRandomName()
    {
        // Overwrites whatever the player has typed.
        nickNameTxt.text = getRandomName();
    }

    /// <summary>
    /// 获取随机名字
    /// </summary>
    /// <returns></returns>
    private string getRandomName()
    {
        // Loads rand_dic_name from Resources on every call. The JSON is read as an array: the
        // first element's name field holds comma-separated first parts, and the second element's
        // holds second parts.
        TextAsset ta = Resources.Load<TextAsset>("rand_dic_name");
        string txt = ta.text;

        JsonData g = JHJsonUtils.getJson(txt);

        JsonData g1 = g[0];
        string name1 = JHJsonUtils.optionString(g1,"name");
        string[] name1Arr = name1.Split(',');

        // Random.Range excludes the upper bound, so d is always a valid index. For example,
        // "A,B,C" gives 3 parts and d falls in 0 to 2.
        int d = UnityEngine.Random.Range(0, name1Arr.Length);

        JsonData g2 = g[1];
        string name2 = JHJsonUtils.optionString(g2,"name");
        string[] name2Arr = name2.Split(',');

        int k = UnityEngine.Random.Range(0, name2Arr.Length);


        ta = null;

        // Example: picking "B" from the first list and "y" from the second returns "By".
        return name1Arr[d] + name2Arr[k];
    }

}
