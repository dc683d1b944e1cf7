/*
 * Lets the player put three cells from the bag into slots, sends their ids to the server to create
 * a monster, and then plays a timed reveal of the result. Each time the component is enabled,
 * initRestart re-reads the bag counts and clears the slots. addYs fills the slots in order, and
 * submit posts the three ids. On success, hu_resultHandler updates the cached user data and starts
 * the CreateAnimation coroutine. closing puts the animated objects back in their start poses so
 * the next reveal begins from the same layout. The same component also shows or blocks the
 * training and fusion features, based on the adventure level and the food-chain level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class CreateMoester : MonoBehaviour
{
    /// <summary>
    /// 细包文字
    /// </summary>
    public Text[] txtCount;

    /// <summary>
    /// 细包
    /// </summary>
    private int[] countYs;

    public UIUtilManager UM;
    /// <summary>
    /// Index of the next free slot, from 0 to 3; when it reaches 3 all slots are full and addYs
    /// refuses more cells.
    /// </summary>
    private int mindex;
    /// <summary>
    /// Slot images that show the chosen cells; initRestart sets them back to UM.defaultSkIcon.
    /// </summary>
    public Image[] makes = new Image[3];

    public GameObject resultGm;
    public Image resultMons;
    public GameObject info;
    public Text resultSuxin;

    /// <summary>
    /// 技能容器
    /// </summary>
    public Transform skParent;

    public GameObject ok;
    /// <summary>
    /// The "chuangZao" sibling under info's parent, cached in Start; it is shown during the reveal
    /// and hidden again by closing.
    /// </summary>
    private GameObject effect;

    /// <summary>
    /// One icon per cell kind; entry i shows the cell with id i+1.
    /// </summary>
    public Image[] sourceImgs = new Image[7];
    /// <summary>
    /// The three cell images that fly together during the reveal; closing moves them back to fixed
    /// start positions.
    /// </summary>
    private Transform[] xiBaoGroup = new Transform[3];

    public Button xunLianBt, rongHeBt;

    /// <summary>
    /// Cell id chosen for each slot, where 0 means the slot is empty; submit needs all three to be
    /// non-zero.
    /// </summary>
    private int[] jyList = new int[3];

    public Transform xiBaoPlace;
    public GameObject rongHePlace;
    /// <summary>
    /// Holds three particle systems; the reveal spins it and shrinks it to zero, and closing
    /// restores its angle and scale.
    /// </summary>
    private Transform rotateParent;
    public Image monShadow;
    public Text resultTitle;
    public Text mingWangText;
    public AudioClip audioXiBaoMove;
    public AudioClip audioMonShow;
    public Text resultDesTxt;

    /// <summary>
    /// Cleared once the second creation step of the new-player guide has been reported, so that
    /// step is only sent once.
    /// </summary>
    public bool isNewPlayer10;

    public Text pjTxt;

    void Start()
    {
        //细胞群On
        for (int i = 0; i < 3; i++)
        {
            // Looked up by name, so the prefab must have children named XiBao1 to XiBao3, or the
            // animation will hit null.
            xiBaoGroup[i] = xiBaoPlace.Find("XiBao" + (i + 1));
        }

        for (int i = 0; i < sourceImgs.Length; i++)
        {
            // Icons are looked up by the 1-based id as a string, so sourceImgs[0] shows cell "1".
            sourceImgs[i].overrideSprite = JhUtils.getWuPiIcon((i + 1).ToString());
        }
        rotateParent = xiBaoPlace.Find("xuanZhuan");

        effect = info.transform.parent.Find("chuangZao").gameObject;

        //添加按钮监听
        xunLianBt.onClick.AddListener(OpenXunLian);
        rongHeBt.onClick.AddListener(OpenRongHe);
    }

    void OnEnable()
    {
        initRestart();
    }

    private void initCount()
    {
        //取得背包中细胞的数量
        countYs = new int[7];
        // Assumes every wpId of type "細胞" is a number from 1 to 7, which maps to countYs[id-1];
        // cell kinds the player does not own stay at 0.
        foreach (WupinData wu in UserInfoJH.userWupinList.Values)
        {
            if (wu.type == "細胞")
            {
                int i = int.Parse(wu.wpId);
                countYs[i - 1] = wu.count;
            }
        }
        // Bounded by txtCount.Length, so there can be no more labels than the 7 entries in
        // countYs.
        for (int i = 0; i < txtCount.Length; i++)
        {
            txtCount[i].text = countYs[i] + "";
        }
    }

    public Transform skItem;
    /// <summary>
    /// 细胞添加
    /// </summary>
    /// <param name="index"></param>
    public void addYs(int index)
    {
        if (mindex > 2)
        {
            UM.messageRect.showMessage("材料已滿，請創造");
            return;
        }
        if (countYs[index] > 0)
        {
            if (mindex <= 2)
            {
                UM.playAudio(UM.audioManager.b_ding);
                // Only the local count goes down; the bag itself changes only after the server
                // confirms, and initRestart re-reads the bag, which undoes any unsent picks.
                countYs[index] = countYs[index] - 1;
                txtCount[index].text = countYs[index] + "";
                makes[mindex].sprite = sourceImgs[index].overrideSprite;
                // Stores the 1-based id; for example, the button with index 2 puts 3 into the
                // current slot.
                jyList[mindex] = (index + 1);
                mindex++;
            }

        }
        else
        {
            UM.messageRect.showMessage("材料不足,可以去商店購買細胞");
            // Opens the diamond exchange for this cell id; its callback runs initRestart, so the
            // new counts appear and any partly filled slots are cleared.
            UM.diamondExchangeUICtrl.openDialog((index + 1) + "", () =>
            {
                initRestart();
            });
        }
    }

    /// <summary>
    /// 开始重新进入
    /// </summary>
    public void initRestart()
    {
        initCount();
        mindex = 0;
        makes[0].sprite = UM.defaultSkIcon;
        makes[1].sprite = UM.defaultSkIcon;
        makes[2].sprite = UM.defaultSkIcon;
        jyList[0] = 0;
        jyList[1] = 0;
        jyList[2] = 0;
        // Only changes the button label; OpenXunLian repeats the same level check before opening
        // anything.
        if (UM.maoxianLevel < 23)
        {
            xunLianBt.transform.GetChild(0).GetComponent<Text>().text = "訓練\n<size=25>冒險等級22解鎖</size>";
        }
        else
        {
            xunLianBt.transform.GetChild(0).GetComponent<Text>().text = "訓練";
        }
        // The level label is parsed as an int, so it must hold a plain number here and in
        // OpenRongHe.
        if (int.Parse(UM.level.text) < 29)
        {
            rongHeBt.transform.GetChild(0).GetComponent<Text>().text = "融合\n<size=25>食物鏈29解鎖</size>";
        }
        else
        {
            rongHeBt.transform.GetChild(0).GetComponent<Text>().text = "融合";
        }

    }

    public void submit()
    {
        for (int i = 0; i < 3; i++)
        {
            // Any slot still at 0 stops the request before the loading screen appears.
            if (jyList[i] == 0)
            {
                UM.messageRect.showMessage("請先添加3個細胞");
                return;
            }
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        // Each id is encrypted on its own with AppGlobal.MMKey and sent in slot order as jy1, jy2
        // and jy3.
        wf.AddField("jy1", JHCodeUtil.Encrypt(jyList[0] + "", AppGlobal.MMKey));
        wf.AddField("jy2", JHCodeUtil.Encrypt(jyList[1] + "", AppGlobal.MMKey));
        wf.AddField("jy3", JHCodeUtil.Encrypt(jyList[2] + "", AppGlobal.MMKey));
        // A new HttpUtil is made for each submit, so the handler is attached to that one request
        // only.
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.createMonster, wf);
    }

    private void hu_resultHandler(WWW www, JsonData tempjd)
    {
        //关闭LodingGm
        UM.loding.closeLoding();
        // The checks run in order: transport error, then missing JSON, then the server's state
        // field.
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (tempjd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // A state of "1" means success; any other value shows the server's msg field and leaves
        // the slots filled.
        if (tempjd["state"].ToString() == "1")
        {
            UserInfoJH.ShuLianDus = tempjd["shuLianArr"];
            JsonData data = tempjd["mos"];
            Monsters mon = JHDataTools.getMonster(data);
            CreateMoResult.currentUserMosId = mon.userMoId;
            //1加入卡包
            UserInfoJH.userMonsters.Add(mon.userMoId, mon);
            //2.去除背包中的细胞
            JsonData needRemoveIds = tempjd["needRemoveId"];
            // The server names the three items that were used up, and one of each is removed from
            // the cached bag.
            JHDataTools.removeUserWuPin(needRemoveIds[0].ToString(), 1);
            JHDataTools.removeUserWuPin(needRemoveIds[1].ToString(), 1);
            JHDataTools.removeUserWuPin(needRemoveIds[2].ToString(), 1);

            //创造开始静态细胞图
            xiBaoGroup[0].GetComponent<Image>().overrideSprite = makes[0].sprite;
            // The sprites are copied into the animated cells before initRestart, because
            // initRestart sets the slot images back to the default icon.
            xiBaoGroup[1].GetComponent<Image>().overrideSprite = makes[1].sprite;
            xiBaoGroup[2].GetComponent<Image>().overrideSprite = makes[2].sprite;

            //3.界面重新置零
            initRestart();
            rongHePlace.SetActive(false);
            xiBaoPlace.gameObject.SetActive(true);
            // The server's adMsg is shown later under the result.
            StartCoroutine(CreateAnimation(mon, tempjd["adMsg"].ToString()));

        }
        else
        {
            UM.messageRect.showMessage(tempjd["msg"].ToString());
        }
    }

    /// <summary>
    /// Waits of 1.3, 0.45, 2 and 0.9 seconds put the OK button about 4.65 s after the start;
    /// closing undoes what this sets up.
    /// </summary>
    IEnumerator CreateAnimation(Monsters ms, string adMsg)
    {
        pjTxt.text = JhDataInfo.getPingJia(ms.pingJia);
        resultMons.overrideSprite = JhUtils.getMonseterModel(ms.mid);

        // The monster starts at half size and almost transparent grey, and later tweens to full
        // size and white.
        resultMons.SetNativeSize();
        resultMons.rectTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
        resultMons.color = new Color(0.5f, 0.5f, 0.5f, 0.1f);
        // The shadow is 90% of the monster's native width; for example, a width of 400 gives a 360
        // by 50 shadow.
        monShadow.rectTransform.sizeDelta = new Vector2(resultMons.rectTransform.sizeDelta.x * 0.9f, 50f);
        resultGm.SetActive(true);
        UM.playAudio(audioXiBaoMove);
        xiBaoGroup[0].gameObject.SetActive(true);
        xiBaoGroup[1].gameObject.SetActive(true);
        xiBaoGroup[2].gameObject.SetActive(true);
        xiBaoGroup[0].DOLocalMoveY(90f, 1.2f).SetEase(Ease.OutBack);
        xiBaoGroup[1].DOLocalMoveY(-138f, 1.2f).SetEase(Ease.OutBack);
        xiBaoGroup[2].DOLocalMoveY(101f, 1.2f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(1.3f);
        //粒子效果
        for (int i = 0; i < 3; i++)
        {
            rotateParent.GetChild(i).GetComponent<ParticleSystem>().Play();
        }
        yield return new WaitForSeconds(0.45f);
        xiBaoGroup[0].gameObject.SetActive(false);
        xiBaoGroup[1].gameObject.SetActive(false);
        xiBaoGroup[2].gameObject.SetActive(false);
        // Spins 300 degrees about the local axis while shrinking to zero over the same 2 s wait
        // that follows.
        rotateParent.DORotate(new Vector3(0, 0, 300), 2, RotateMode.LocalAxisAdd).SetEase(Ease.InSine);
        rotateParent.DOScale(Vector3.zero, 2f).SetEase(Ease.InSine);
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < 3; i++)
        {
            rotateParent.GetChild(i).GetComponent<ParticleSystem>().Stop();
        }
        monShadow.gameObject.SetActive(true);
        UM.playAudio(audioMonShow);
        effect.SetActive(true);
        resultMons.gameObject.SetActive(true);
        resultMons.DOColor(Color.white, 0.3f);
        // After the monster reaches full size, an endless yoyo gently stretches its height;
        // closing stops it with DOKill.
        resultMons.rectTransform.DOScale(Vector3.one, 0.4f).SetEase(Ease.InSine).OnComplete(() =>
        {
            resultMons.rectTransform.DOScaleY(1.025f, 1.3f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        });

        info.SetActive(true);
        // An isBY of "1" gets the special title, a colour from byColor and child 0 made visible.
        if (ms.isBY == "1")
        {
            resultTitle.text = "恭喜創造出萬中無一的異形寵  <color=#00FF0CFF>" + ms.name + "</color>";
            JhDataInfo.setByColor(ms.byColor, resultMons);
            resultMons.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            resultTitle.text = "恭喜創造出  " + ms.name;
            // Clears the material so a colour set for an earlier isBY result does not carry over.
            resultMons.material = null;
            resultMons.transform.GetChild(0).gameObject.SetActive(false);
        }
        mingWangText.gameObject.SetActive(true);
        mingWangText.text = adMsg;
        // Each stat shows its base value plus its bonus, and the bonus is coloured by
        // getMonsterAttColor.
        resultSuxin.text = "力量:" + ms.liliang + "(<color=#" + JhDataInfo.getMonsterAttColor(ms.liliangAdd) + ">+" + ms.liliangAdd + "</color>) "
            + "\n敏捷:" + ms.minjie + "(<color=#" + JhDataInfo.getMonsterAttColor(ms.minjieAdd) + ">+" + ms.minjieAdd + "</color>) "
            + "\n魔力:" + ms.moli + "(<color=#" + JhDataInfo.getMonsterAttColor(ms.moliAdd) + ">+" + ms.moliAdd + "</color>)";

        //技能展示
        for (int i = 0; i < skParent.childCount; i++)
        {
            // Destroy only takes effect at the end of the frame, so the old icons are still
            // children while the new ones are added.
            Destroy(skParent.GetChild(i).gameObject);
        }
        // These references are set on the template, so every clone made below already has them.
        skItem.GetComponent<PKCanMoInfoDown>().descriptionGm = skParent.transform.parent.Find("skillDescription/Text").GetComponent<Text>();
        skItem.GetComponent<PKCanMoInfoDown>().zhongzuImg = skParent.transform.parent.Find("skillDescription/zhongzu").GetComponent<Image>();

        // Segment 0 of Skills is skipped and at most 10 icons are made; for example, "x|a|b" gives
        // two icons, a and b.
        string[] sks = ms.Skills.Split('|');
        if (sks.Length > 1)
        {
            for (int i = 1; i < sks.Length; i++)
            {
                if (i < 11)
                {
                    Transform t1 = Instantiate(skItem);
                    t1.transform.SetParent(skParent, false);
                    t1.GetComponent<PKCanMoInfoDown>().skid = sks[i];
                    t1.GetChild(0).GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(sks[i]);
                }
            }
        }

        yield return new WaitForSeconds(0.9f);
        ok.gameObject.SetActive(true);

        // Reports the relevant new-player guide steps once the reveal has finished.
        if (UM.maxShangZhen == "1")
        {
            AppGlobal.UM.newPlayerGuide.OverFirstChuangZhao();
        }
        if (UM.maoxianLevel == 10 && isNewPlayer10)
        {
            AppGlobal.UM.newPlayerGuide.OverSecendChuangZhao();
            isNewPlayer10 = false;
        }

        string tempTxt = string.Empty;
        // The two skill-count checks replace the text, so a value above 4 wins over above 3; every
        // later check appends a line. For example, 6 segments with bonuses 3, 4 and 3 give lines
        // for skills above 4, single stat above 4, total above 10 and skills above 5.
        if (ms.Skills.Split('|').Length > 3)
        {
            tempTxt = "技能大于3(潛力)";
        }
        if (ms.Skills.Split('|').Length > 4)
        {
            tempTxt = "技能大于4(稀有)";
        }
        if (ms.minjieAdd >= 4 || ms.liliangAdd >= 4 || ms.moliAdd >= 4)
        {
            tempTxt += "\n單屬性大于4(強力)";
        }
        if (ms.minjieAdd >= 5 || ms.liliangAdd >= 5 || ms.moliAdd >= 5)
        {
            tempTxt += "\n單屬性大于5(稀有)";
        }
        if (ms.minjieAdd + ms.liliangAdd + ms.moliAdd >= 10)
        {
            tempTxt += "\n總屬性大于10(稀有)";
        }
        if (ms.minjieAdd >= 6 || ms.liliangAdd >= 6 || ms.moliAdd >= 6)
        {
            tempTxt += "\n單屬性大于6(極品)";
        }
        if (ms.minjieAdd + ms.liliangAdd + ms.moliAdd >= 12)
        {
            tempTxt += "\n總屬性大于12(完美)";
        }
        if (ms.Skills.Split('|').Length > 5)
        {
            tempTxt += "\n技能大于5(極品)";
        }

        if (ms.Skills.Split('|').Length > 6)
        {
            tempTxt += "\n技能大于6(史詩)";
        }
        if (ms.minjieAdd + ms.liliangAdd + ms.moliAdd >= 15)
        {
            tempTxt += "\n總屬性大于15(天下無雙)";
        }

        if (ms.isBY == "1")
        {
            tempTxt += "\n異形！！！(超級極品)";
        }

        resultDesTxt.text = tempTxt;

        // From() starts the text at three times its size and shrinks it back to its current scale.
        resultDesTxt.transform.DOScale(3f, 1f).From();

    }
    /// <summary>
    /// Undoes the reveal: hides its parts and puts the cells and rotator back in the poses
    /// CreateAnimation expects.
    /// </summary>
    public void closing()
    {
        resultDesTxt.text = string.Empty;
        info.SetActive(false);
        ok.gameObject.SetActive(false);
        resultMons.transform.GetChild(0).gameObject.SetActive(false);
        effect.SetActive(false);
        resultMons.rectTransform.DOKill();
        mingWangText.gameObject.SetActive(false);
        xiBaoGroup[0].localPosition = new Vector3(286, 502, 0);
        xiBaoGroup[1].localPosition = new Vector3(-1, 457, 0);
        xiBaoGroup[2].localPosition = new Vector3(-249f, 504f, 0);
        rotateParent.localEulerAngles = new Vector3(60f, 0f, 0f);
        rotateParent.localScale = Vector3.one;
        resultMons.gameObject.SetActive(false);
        monShadow.gameObject.SetActive(false);
    }

    public void OpenXunLian()
    {
        if (AppGlobal.UM.maoxianLevel < 23)
        {
            UM.messageRect.showMessage("開啟訓練功能，需要冒險等級到達22級！");
            return;
        }
        // Sets the parent for the training dialog that is made next.
        UM.setParent(GameObject.Find("Window/dialog").transform);
        UM.instenceGm("dialog/jiaoPei");
    }

    public void OpenRongHe()
    {
        if (int.Parse(AppGlobal.UM.level.text) < 29)
        {
            UM.messageRect.showMessage("開啟融合功能，需食物鏈到達29級！");
            return;
        }
        // Blocked below level 29; otherwise the fusion panel is shown through UM.showGmScritp.
        UM.showGmScritp.showGM(rongHe);
    }
    public Talk TK;
    public InitScenceWindowMain ISWM;
    public GameObject rongHe;

}
