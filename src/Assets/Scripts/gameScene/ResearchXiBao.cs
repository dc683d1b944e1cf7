/*
 * Runs a once-a-day pick-a-cell, find-the-beaker game. On enable it posts everyDayResearch with
 * encrypted type "0"; a reply state other than "1" marks the day as already researched. The cells
 * then slide into a row, and clicking one picks it. A star flies into a random beaker, and the
 * beakers are shuffled with seven animated swaps. The player must then click the right beaker, and
 * a wrong pick reruns the shuffle. A right pick posts type "1" with the cell index, and a
 * successful reply plays the reward animation. The flags hasSetXiBao, havenResearch and
 * finsishConfuse gate every click, and mask is active during each animation and request.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
/// <summary>
/// 研究窗口
/// </summary>
public class ResearchXiBao : MonoBehaviour {
    public GameObject mask;
    public GameObject starEffect;
    public Transform xibaoParent;
    private Transform[] xibaoBts;
    public GameObject clickXiBaoEffect;
    public Transform[] beakers;
    //0左1中2右（）
    public Text beakerTip;

    private bool havenResearch;//是否今天已經研究過了
    private Image propImage;

    public AudioClip audioXiBaoMove;
    public AudioClip audioMonShow;

    private bool isNewPlayer;
    private bool hasSetXiBao;//是否已經選了細胞
    private int correctXiBao;//正確的細胞0-5
    private int correctBeaker;//正確的試驗瓶，0-2

    /// <summary>
    /// Holds which beaker currently sits in the left, middle and right slot; the shuffle swaps
    /// these entries, while the beakers array is never reordered, so correctBeaker keeps naming the
    /// same transform through every shuffle.
    /// </summary>
    private Transform[] posFixs =new Transform[3];//位置固定

    private bool finsishConfuse;//是否已經完成打亂
    private string propName;
    private string wpNumTxt;

    void Awake()
    {
        xibaoBts = new Transform[xibaoParent.childCount];
        // Makes the tip pulse forever between its alpha and 0.4, with each half of the loop taking
        // 0.6 seconds.
        beakerTip.DOFade(0.4f,0.6f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
        propImage = transform.Find("bg/PropPanel/PropImage").GetComponent<Image>();
        for (int i = 0; i < xibaoParent.childCount; i++)
        {
            xibaoBts[i]=xibaoParent.GetChild(i);
            // The icon id is the child index plus one, so child 0 shows item "1".
            xibaoBts[i].GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon((i + 1).ToString(), false);
        }
        for (int i = 0; i < beakers.Length; i++)
        {
           // Copies i so each listener captures its own value; capturing the loop variable would
           // give every lambda its final value.
           int index = i;
           beakers[i].GetComponent<Button>().onClick.AddListener(() => { ClickBeaker(index); });
        }
    }

    void OnEnable ()
    {
        AppGlobal.UM.playBtClickAudio();
        InquireInfo();
    }

    void InquireInfo()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();

        WWWForm wf = new WWWForm();
        wf.AddField("type", JHCodeUtil.Encrypt("0", AppGlobal.MMKey));
        hu.resultHandler += hu_resultInquireInfo;
        hu.post(AppGlobal.SERVER_IP + ServerAction.everyDayResearch, wf);
    }

    void hu_resultInquireInfo(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // Load failures destroy the window, unlike the submit handler, which only releases mask.
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            Destroy(gameObject);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            Destroy(gameObject);
            return;
        }
        // Setting havenResearch makes ClickXiBao and ClickBeaker ignore input, yet moveXiBao below
        // still runs so the cells animate anyway.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            havenResearch = true;
            beakerTip.text = "你今天已經研究過了，明天再來吧";
            beakerTip.gameObject.SetActive(true);
            if (AppGlobal.UM.newPlayerGuide.isFirstToYanJiu)
            {
                AppGlobal.UM.newPlayerGuide.addEvent2(transform.Find("bg/close").GetComponent<Button>(), AppGlobal.UM.newPlayerGuide.OverYanJiu, 0.13f);
                isNewPlayer = true;
            }
        }
        moveXiBao();
    }

    //移动细胞
    void moveXiBao()
    {
        AppGlobal.UM.playAudio(audioXiBaoMove);
        mask.SetActive(true);
        for (int i = 0; i < xibaoBts.Length; i++)
        {
            int index = i;
            // Cell i slides to x = 55 + i*105, y = -58 over one second after an i*0.05 s delay;
            // for example, i = 2 goes to x 265 and starts 0.1 s late.
            xibaoBts[i].GetComponent<RectTransform>().DOAnchorPos(new Vector3(55+i*105, -58.0f, 0.0f), 1.0f, false).SetDelay(i*0.05f).OnComplete(() =>
            {
                xibaoBts[index].DOScale(1.0f + Random.Range(0.01f, 0.05f), Random.Range(0.9f, 1.2f)).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
                // The last cell has the longest delay and finishes last, so its completion alone
                // releases mask and shows the pick prompt.
                if (index == xibaoBts.Length - 1)
                {
                    mask.SetActive(false);
                    if (!havenResearch)
                    {
                        beakerTip.gameObject.SetActive(true);
                        beakerTip.text = "請選擇今天要進行研究的細胞";
                        if (AppGlobal.UM.newPlayerGuide.isFirstToYanJiu)
                        {
                            AppGlobal.UM.newPlayerGuide.InYanJiu1();
                            isNewPlayer = true;
                        }
                    }
                }
            });
            xibaoBts[i].GetComponent<Button>().onClick.AddListener(() =>
            {
                ClickXiBao(index);
            });
        }
    }
    //点击细胞
    void ClickXiBao(int num)
    {
        // Accepts only the first pick, and only on a day not yet researched.
        if (!hasSetXiBao && !havenResearch)
        {
            Instantiate(clickXiBaoEffect, xibaoBts[num]);
            StartCoroutine(moveStar(num));
            correctXiBao = num;
            hasSetXiBao = true;
            beakerTip.gameObject.SetActive(false);
        }
    }
    //移动星星
    IEnumerator moveStar(int num)
    {
        mask.SetActive(true);
        // The one-frame wait also matters because ClickXiBao assigns correctXiBao only after
        // StartCoroutine returns at this yield, and the lines below read it.
        yield return null;
        //随机得到试验瓶
        int randomNum = Random.Range(0, 3);
        correctBeaker = randomNum;

        GameObject starEffectGo = Instantiate(starEffect, transform.Find("bg/CarGrid"));
        starEffectGo.transform.position = xibaoBts[num].position;
        xibaoBts[correctXiBao].GetComponent<Image>().DOFade(0.0f, 0.6f);
        xibaoBts[correctXiBao].GetChild(0).GetComponent<ParticleSystem>().Stop();

        //延迟移动
        yield return new WaitForSeconds(1.0f);
        starEffectGo.transform.DOMove(beakers[randomNum].position+new Vector3(0.0f,1.5f,0.0f), 0.5f, false).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.5f);
        starEffectGo.GetComponent<ParticleSystem>().Stop();
        StartCoroutine(moveBeakers(false));
    }

    IEnumerator moveBeakers(bool isAgain)
    {
        mask.SetActive(true);
        for (int i = 0; i < beakers.Length; i++)
        {
            // Sibling order is reset to array order; posFixs is seeded only on the first run,
            // because on a retry the beakers already stand in shuffled slots and the existing
            // mapping must be kept.
            beakers[i].SetSiblingIndex(i);
            if (!isAgain)
                posFixs[i] = beakers[i];
        }
        //正确那个亮一会儿后不亮了
        beakers[correctBeaker].Find("effect").GetComponent<ParticleSystem>().Play();
        Image xiBaoImage = beakers[correctBeaker].Find("xiBao").GetComponent<Image>();
        if (!isAgain)
            xiBaoImage.overrideSprite = JhUtils.getWuPiIcon((correctXiBao + 1).ToString(), false);
        xiBaoImage.DOFade(0.7f, 0.3f);
        Shake(beakers[correctBeaker]);
        yield return new WaitForSeconds(2.0f);
        xiBaoImage.DOFade(0.0f, 0.3f);
        beakers[correctBeaker].Find("effect").GetComponent<ParticleSystem>().Stop();
        yield return new WaitForSeconds(0.3f);
        beakerTip.gameObject.SetActive(false);
        // Seven swaps, each taking 0.27 s plus a 0.05 s pause.
        int time = 7;
        List<int> randomRecord = new List<int>();
        while (time > 0)
        {
            // Type 0 swaps the left and middle slots, and type 1 swaps the middle and right slots.
            // Once three picks are recorded and the two older ones match, the newest is forced to
            // the other type, so no type runs three times in a row; for example, 0,0,0 becomes
            // 0,0,1.
            int moveType = Random.Range(0, 2);
            randomRecord.Add(moveType);
            if(randomRecord.Count>2)
            {
                if(randomRecord[0]==randomRecord[1])
                {
                    Debug.Log("重新賦值");
                    if (randomRecord[1]==0)
                    {
                        moveType = 1;
                    }
                    else
                    {
                        moveType = 0;
                    }
                    randomRecord[2] = moveType;
                }
                randomRecord.RemoveAt(0);//将第一个元素删除，因为最后一个作为重复的 永远是第一个
            }
            if (moveType == 0)
            {
                // The outer beaker moves to x 0 while the middle one goes to -250; setting the
                // middle one as first sibling draws it behind. The slot entries are swapped only
                // after the tween time has passed.
                posFixs[0].DOLocalMoveX(0.0f, 0.27f, false);
                posFixs[1].SetAsFirstSibling();
                posFixs[1].DOLocalMoveX(-250, 0.27f, false);
                yield return new WaitForSeconds(0.27f);
                Transform relay = posFixs[0];
                posFixs[0] = posFixs[1];
                posFixs[1] = relay;
            }
            else
            {
                posFixs[2].DOLocalMoveX(0.0f, 0.27f, false);
                posFixs[1].SetAsFirstSibling();
                posFixs[1].DOLocalMoveX(250.0f, 0.27f, false);
                yield return new WaitForSeconds(0.27f);
                Transform relay = posFixs[2];
                posFixs[2] = posFixs[1];
                posFixs[1] = relay;
            }
            yield return new WaitForSeconds(0.05f);
            time--;
        }
        finsishConfuse = true;
        mask.SetActive(false);
        beakerTip.gameObject.SetActive(true);
        beakerTip.text = "請點擊裝有細胞的試驗瓶進行研究";
        // For a guided newcomer, the guide routes a click on the correct beaker to
        // NewPlayerClickYanJiu.
        if (isNewPlayer)
            AppGlobal.UM.newPlayerGuide.addEvent(beakers[correctBeaker].GetComponent<Button>(), NewPlayerClickYanJiu, 0.13f);
    }


    void NewPlayerClickYanJiu()
    {
        AppGlobal.UM.newPlayerGuide.clearClick(NewPlayerClickYanJiu);
        // This still has to pass the three-flag guard in ClickBeaker.
        ClickBeaker(correctBeaker);
    }

    void ClickBeaker(int beakerNum)
    {
        // Clicks are ignored until a cell is picked and the shuffle has finished, and also on a
        // day already researched.
        if(hasSetXiBao && !havenResearch && finsishConfuse)
        {
            if(beakerNum==correctBeaker)
            {
                GetCorrectBeaker();
                mask.SetActive(true);
            }
            else
            {
                beakerTip.text = "選擇錯誤，請重新選取試驗瓶";
                // On a wrong pick, the correct beaker flashes again and a fresh seven-swap shuffle
                // starts from the current positions.
                StartCoroutine(moveBeakers(true));
                finsishConfuse = true;
            }
        }
    }

    //前后震动
    void Shake(Transform tf)
    {
        // Rises 50 units in 0.2 s, then tilts to -15 degrees, swings to +15 and back, and returns
        // to 0 in about 0.6 s. It then drops 50 from wherever it is at that moment, which is
        // normally the raised height, so it lands on its start height.
        tf.DOLocalMoveY(tf.localPosition.y+50.0f, 0.2f, false);
        tf.DOLocalRotate(new Vector3(0, 0, -15), 0.1f, RotateMode.Fast).OnComplete(
            ()=>{ tf.DOLocalRotate(new Vector3(0, 0, 15), 0.2f, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).OnComplete(()=>
              {
                  tf.DOLocalRotate(Vector3.zero, 0.1f, RotateMode.Fast).OnComplete(() =>
                  {
                      tf.DOLocalMoveY(tf.localPosition.y-50.0f, 0.2f, false);
                  });
              }); }
            );
    }
    /// <summary>
    /// 链接后台
    /// </summary>
    void GetCorrectBeaker()
    {
        beakerTip.gameObject.SetActive(false);
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();

        WWWForm wf = new WWWForm();
        Debug.Log(correctXiBao.ToString());
        wf.AddField("type", JHCodeUtil.Encrypt("1", AppGlobal.MMKey));
        // Sends the chosen cell index 0-5, not the icon id, which is one higher.
        wf.AddField("xbId", JHCodeUtil.Encrypt((correctXiBao).ToString(), AppGlobal.MMKey));
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.everyDayResearch, wf);
    }

    /// <summary>
    /// On failure only mask is released; hasSetXiBao and finsishConfuse stay true and havenResearch
    /// stays false, so clicking the correct beaker sends the request again.
    /// </summary>
    void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            mask.SetActive(false);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            mask.SetActive(false);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            mask.SetActive(false);
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // Adds the returned item to the user's items and replaces UserInfoJH.ShuLianDus with
        // shulianArr.
        JHDataTools.addUserWuPin(jd["wpData"]);
        UserInfoJH.ShuLianDus = jd["shulianArr"];
        //更新物品数量
        JsonData wpData = jd["wpData"];
        string propId = wpData["wupinId"].ToString();
        propName = wpData["name"].ToString();
        // The ct value is kept as text for the final message.
        wpNumTxt = jd["ct"].ToString();
        propImage.overrideSprite = JhUtils.getWuPiIcon(propId, false);
        //已經研究過了
        havenResearch = true;
        
        
        // havenResearch was set before the animation starts, so every beaker click is ignored from
        // here on.
        StartCoroutine(GetRewardAnim());
    }

    /// <summary>
    /// 獲得獎勵動畫
    /// </summary>
    IEnumerator GetRewardAnim()
    {
        mask.SetActive(true);
        AppGlobal.UM.playAudio(audioMonShow);
        yield return null;
        // The other beakers fade out over 0.2 s and are then deactivated, while the chosen one
        // moves to local (0, 50).
        for (int i = 0; i < beakers.Length; i++)
        {
            int index = i;
            if (i != correctBeaker)
                beakers[i].GetComponent<Image>().DOFade(0.0f, 0.2f).OnComplete(()=> { beakers[index].gameObject.SetActive(false); });
            else
                beakers[i].DOLocalMove(new Vector3(0, 50, 0), 0.2f, false);
        }
        // Waits just past the 0.2 s tweens so the shake starts from the moved position.
        yield return new WaitForSeconds(0.21f);
        Shake(beakers[correctBeaker]);
        beakers[correctBeaker].Find("xiBao").GetComponent<Image>().DOFade(0.7f, 0.2f);
        beakers[correctBeaker].Find("effect").GetComponent<ParticleSystem>().Play();
        // 1.1 s covers the shake of about 0.6 s plus the rise before the reward item is shown.
        yield return new WaitForSeconds(1.1f);
        propImage.gameObject.SetActive(true);
        propImage.rectTransform.DOLocalMoveY(propImage.rectTransform.localPosition.y + 10.0f, 0.9f, false).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
        beakerTip.gameObject.SetActive(true);
        beakerTip.text = "恭喜你研究出了【" + propName + "】×" + wpNumTxt;
        beakers[correctBeaker].gameObject.SetActive(false);
        mask.SetActive(false);
        // Newcomers are sent to the close button, as on the already-researched path.
        if (isNewPlayer)
            AppGlobal.UM.newPlayerGuide.addEvent2(transform.Find("bg/close").GetComponent<Button>(), AppGlobal.UM.newPlayerGuide.OverYanJiu, 0.13f);
    }

    /// <summary>
    /// Clears the newcomer flag and hands the window to AppGlobal.UM.destroyGm.
    /// </summary>
    public void Close()
    {
        if (isNewPlayer)
            isNewPlayer = false;
        AppGlobal.UM.destroyGm(gameObject);
    }
}
