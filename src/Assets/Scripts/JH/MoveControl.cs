/*
 * Drives the on-screen battle for two sides of nine slots each; slot numbers in the JSON are
 * 1-based and are read everywhere as index p-1. init caches each slot's image, health and mana
 * sliders and idle sequence, then resets their positions. startAttack resolves the attacker and
 * defender widgets and calls goAkAnim, which picks a movement (weapon melee, bow, staff, charge or
 * skill flight); when that movement completes it starts animAk. animAk applies buffs, passive
 * reactions, number popups, deaths, revives, follow-up skills and slot moves for every defender
 * entry, adds up a wait, then sends the attacker back through pkOverGoBack and waitAnimOver, which
 * raise animOver. changeGw and zhaohuanSkilss are separate flows that end in PC.goPking or
 * animOver, while pkDispose clears the shared caches (pkPostion, lostModles, tempEffectRes,
 * tempBuffRes and the reparent lists) between battles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using System;
/// <summary>
/// Public scene references and prefab fields must all be set before init or startAttack run,
/// because the methods below dereference them without checks.
/// </summary>
public class MoveControl : MonoBehaviour {
	public Transform leftParent; //战斗场左侧
	public Transform rightParent; //战斗场右侧
	/// <summary>
	/// Filled by init in child order, so index i is slot i+1; lefts and rights are the keys used in
	/// pkPostion and lostModles.
	/// </summary>
	public List<Image> lefts=new List<Image>(); //左边的人
	public List<Image> rights=new List<Image>(); //右边的人
    /// <summary>
    /// One wuQi key per slot, read by startAttack and matched in nomalActtick and goAkAnim;
    /// changeGw and postionWeiYi overwrite entries, and an unset entry stays null, which matches no
    /// weapon case.
    /// </summary>
    private string[] leftsWuQi = new string[9]; //左边的武器
    private string[] rightsWuQi = new string[9]; //右边的武器
    public Image skillMoveImage; //战斗中技能场的施法影像
    /// <summary>
    /// Pool read by GetMoveImg from the front; nothing in this class puts images back into it.
    /// </summary>
    public List<Image> moveImgs=new List<Image>(); // 道具影像
    /// <summary>
    /// Parallel to lefts and rights: index i of each slider list belongs to the image at index i,
    /// as init adds them in one loop.
    /// </summary>
    public List<Slider> leftXueTiaos=new List<Slider>(); // 左侧生命条
	public List<Slider> leftMoTiaos=new List<Slider>(); //左侧魔法值
	public List<Slider> rightXueTiaos=new List<Slider>();//右侧生命条
	public List<Slider> rightMoTiaos=new List<Slider>();//右侧魔法
	/// <summary>
	/// Parent of the acting attacker during its move; startAttack mirrors its x scale for the right
	/// side, which also flips the local offsets used by the move tweens.
	/// </summary>
	public Transform animView; //施法的点  在战斗场中间
	/// <summary>
	/// Defenders are reparented here by ShowBlackGround so they draw over backBg, and are put back
	/// by waitAnimOver or pkOverGoBack.
	/// </summary>
	public Transform beAttackView;  //被攻击者的显示层
	public Image te; //伤害时特殊层 顶层
	public GameObject shanghaiTxt; // 伤害字
	/// <summary>
	/// One looping idle sequence per slot, appended by animAdle in the order init calls it;
	/// goAkAnim pauses the attacker's entry and plays it again when the move ends.
	/// </summary>
	public List<Sequence> leftAdleList=new List<Sequence>(); //怪物待机动画
	public List<Sequence> rightAdleList=new List<Sequence>();
	/// <summary>
	/// World position of every slot image, captured once on the first init; init snaps images back
	/// to it and goFuHuo tweens a revived image home to it.
	/// </summary>
	private Dictionary<Image, Vector3> pkPostion= new Dictionary<Image, Vector3>();
	public Transform skillsView;// 技能显示层
	public Sprite deathIcon; //死之后 怪物模型
    /// <summary>
    /// Model id per slot image, written by changeGw when gwId &gt; 0; fuhuoAtTime and goFuHuo read
    /// it to restore a revived sprite, so a slot revived through those paths needs an entry here.
    /// </summary>
    public Dictionary<Image, string> lostModles = new Dictionary<Image, string>();
    public GameObject skillNameGm; // 技能出场 技能名称
    public PKControl PC;
    public ShangNumber SN;
    /// <summary>
    /// Effect prefabs keyed by name; code here reads the fixed keys beiDong, guiJi, XuLiEffect,
    /// namalAttick, lengJing and reXue, plus effectField names from the JSON, and only clears the
    /// map in pkDispose.
    /// </summary>
    public Dictionary<string, PkEffect> tempEffectRes = new Dictionary<string, PkEffect>();
    /// <summary>
    /// Buff prefabs keyed by the buffEff string; addBuff instantiates from it when a target does
    /// not yet hold a buff of that name.
    /// </summary>
    public Dictionary<string, GameObject> tempBuffRes = new Dictionary<string, GameObject>();

    
    /// <summary>
    /// Guards the one-time caching in init; pkPostion.Add would throw on a second add of the same
    /// key.
    /// </summary>
    private bool isFirst = true;
    /// <summary>
    /// Parallel to beAttackTranform: entry i is the original parent of beAttackTranform[i], so the
    /// two lists must be appended and cleared together.
    /// </summary>
    private List<Transform> beAttackOldParent = new List<Transform>();
    private List<Transform> beAttackTranform = new List<Transform>();
    public RectTransform RenEffect; //剑走时剑气特效
    public RectTransform Bang; //鞭子走时 鞭子
    public RectTransform bangEffect; //鞭走时鞭子特效
    public RectTransform fuTou; //斧头走时 斧头
    public RectTransform fuTouEffect; //斧头走停火花特效
    public RectTransform qiang; //枪 
    public RectTransform qiangEffect; //枪扎出去特效
    public RectTransform concrete; //抓
    public RectTransform concreteEffect; //爪子
    public RectTransform dao; //刀普通攻击 刀
    public RectTransform daoEffect; //刀走特效
    public RectTransform quan; //拳头飞出去
    public RectTransform moBang; //魔棒
    public RectTransform moLiBall; //魔力球
    public RectTransform gongJian; // 弓箭
    public RectTransform jianEffect; //剑特效
    public Image backBg; // 黑色透明背景

    /// <summary>
    /// Returns and replaces the array itself, so a caller can fill slot wuQi keys before
    /// startAttack reads them with gongji-1.
    /// </summary>
    public string[] LeftsWuQi
    {
        get { return leftsWuQi; }
        set { leftsWuQi = value; }
    }

    public string[] RightsWuQi
    {
        get { return rightsWuQi; }
        set { rightsWuQi = value; }
    }

    /// <summary>
    /// 取一个移动影像 缓存中没有就新建
    /// </summary>
    public Image GetMoveImg(){
        // A pooled image is activated and taken from the front; otherwise a clone of
        // skillMoveImage is made under animView with worldPositionStays false, so it keeps its
        // local layout.
        if (moveImgs.Count > 0)
        {
            Image temp = moveImgs[0];
            temp.gameObject.SetActive(true);
            moveImgs.RemoveAt(0);
            return temp;
        }
        else {
            GameObject tempGm = Instantiate(skillMoveImage.gameObject) as GameObject;
            tempGm.transform.SetParent(animView, false);
            tempGm.SetActive(true);
            Image sprite = tempGm.GetComponent<Image>();
            return sprite;
        }    
    }
       
    /// <summary>
    /// 根据pk的不同将战场还原 并缓存一些东西
    /// </summary>
    public void init(){
        // The caching block runs only on the first call; later calls only restore positions and
        // hide the slots.
        if (isFirst)
        {
            isFirst = false;
            // Child i of leftParent and rightParent is slot i+1, and each needs a gw child holding
            // Image and BuffModel components with shengming and mofa Slider children and LineBg
            // and buffs children; a missing name makes Find return null and the next call throw.
            for (int i = 0; i < 9; i++)
            {
                Image lf = leftParent.GetChild(i).Find("gw").GetComponent<Image>();
                lefts.Add(lf);
                pkPostion.Add(lf, lf.rectTransform.position);
                Image rt = rightParent.GetChild(i).Find("gw").GetComponent<Image>();
                rights.Add(rt);
                pkPostion.Add(rt, rt.rectTransform.position);
                // Idle sequences are made here in slot order, which keeps leftAdleList[i] aligned
                // with lefts[i].
                animAdle(lefts[i].rectTransform, true);
                animAdle(rights[i].rectTransform, false);
                leftXueTiaos.Add(lefts[i].rectTransform.Find("shengming").GetComponent<Slider>());
                leftMoTiaos.Add(lefts[i].rectTransform.Find("mofa").GetComponent<Slider>());
                rightXueTiaos.Add(rights[i].rectTransform.Find("shengming").GetComponent<Slider>());
                rightMoTiaos.Add(rights[i].rectTransform.Find("mofa").GetComponent<Slider>());
            }
            // The slot at index 4 (slot 5) gives each side's centre anchor; startAttack passes it
            // to goAkAnim and animAk for effects that cover a whole side.
            leftCenterImg = lefts[4].rectTransform.parent as RectTransform;
            rightCentImg = rights[4].rectTransform.parent as RectTransform;
        }

        // The pivot is set to bottom centre before the position is restored, so the stored world
        // position is applied to that pivot; changeGw's new image uses the same pivot.
        foreach (Image img in pkPostion.Keys)
        {
            img.rectTransform.pivot = new Vector2(0.5f, 0.0f);
            img.rectTransform.position = pkPostion[img];
        }

        // Every slot and its Shadow sibling start hidden; setup of a battle must show the occupied
        // ones.
        for (int i = 0; i < 9; i++)
        {
            lefts[i].gameObject.SetActive(false);
            lefts[i].transform.parent.Find("Shadow").gameObject.SetActive(false);
            rights[i].gameObject.SetActive(false);
            rights[i].transform.parent.Find("Shadow").gameObject.SetActive(false);
        }
    }

    private RectTransform leftCenterImg;
    private RectTransform rightCentImg;

    /// <summary>
    /// 清空战斗缓存
    /// </summary>
    public  void pkDispose(){
        // Assumes init has run, because it indexes nine entries in each idle list and each image
        // list.
        for (int i = 0; i < 9; i++)
        {
            leftAdleList[i].Pause();
            rightAdleList[i].Pause();
        }

        // Destroy is deferred to the end of the frame, so childCount does not shrink during this
        // loop and every child of skillsView is visited.
        for (int i = 0; i < skillsView.transform.childCount; i++) {
            Destroy(skillsView.transform.GetChild(i).gameObject);
        }
        // Each buff's deleteRes runs before its map is cleared, since after Clear the BuffData
        // entries are no longer reachable from the slot.
        for (int i = 0; i < 9; i++)
        {
            Dictionary<string, BuffData> templeftBuff = lefts[i].GetComponent<BuffModel>().buffs;
            Dictionary<string, BuffData> tempRightBuff = rights[i].GetComponent<BuffModel>().buffs;
            foreach (BuffData bf in templeftBuff.Values)
            {
                bf.deleteRes();
            }
            foreach (BuffData bf in tempRightBuff.Values)
            {
                bf.deleteRes();
            }
            templeftBuff.Clear();
            tempRightBuff.Clear();
        }
        lostModles.Clear();
        tempEffectRes.Clear();
        tempBuffRes.Clear();
        PC.monsterLeftList.Clear();
        PC.monsterRightList.Clear();
        // Runs after the prefab maps are cleared, so assets that only those maps referenced can be
        // unloaded.
        Resources.UnloadUnusedAssets();
    }
    
    /// <summary>
    /// 给怪物添加呼吸动画
    /// </summary>
    /// <param name="img"></param>
    public void animAdle(RectTransform img,bool isLeft){
        // Each half of the breath takes a random 0.7 to 1.1 s, so slots built in the same frame do
        // not breathe in step.
        Sequence sq = DOTween.Sequence();
        float num=UnityEngine.Random.Range(0.7f, 1.1f);
        // The Y scale goes to 0.98 and back to 1.0; with infinite loops (-1) and Yoyo the sequence
        // plays back and forth until paused.
        Tweener t=img.DOScaleY(0.98f,num).SetEase(Ease.InOutSine);
        sq.Append(t);
        t=img.DOScaleY(1.0f, num);
        sq.Append(t);
        sq.SetLoops(-1,LoopType.Yoyo);
        sq.Insert(1, null);
        // The side list only lines up with slot numbers if calls come in slot order, as in init.
        if (isLeft)
        {
            leftAdleList.Add(sq);
        }
        else
        {
            rightAdleList.Add(sq);
        }
        // Created paused; goAkAnim and the later Play calls control when a slot breathes.
        sq.Pause();
    }

    /// <summary>
    /// 显示怪物的奖励： 主要是类似于通天塔这样的怪物增加奖励时所需要的动态
    /// </summary>
    /// <param name="p">从1开始</param>
    /// <param name="jd">对应怪物位置P的JSON格式数据</param>
    public void showJiangLin(int p, JsonData jd,bool isLeft)
    {
        // p is 1-based; isLeft picks lefts and leftMoTiaos, otherwise rights and rightMoTiaos.
        Image img=null;
        Slider mpSlider;
        if (isLeft)
        {
            img = lefts[p-1];
            mpSlider = leftMoTiaos[p-1];
        }
        else {
            mpSlider = rightMoTiaos[p - 1];
            img = rights[p - 1];
        }
        // Subtracts needMofa from the bar's current value, for example 80 - 30 leaves 50;
        // int.Parse throws if needMofa is not an integer string.
        mpSlider.value =mpSlider.value- int.Parse(jd["needMofa"].ToString());
        Vector3 showPoint = img.transform.position;
        // The skill name is placed 2.5 units above the slot by showSkilName, and the beiDong
        // effect plays on the slot.
        showSkilName(jd["skname"].ToString(),jd["skId"].ToString(), showPoint);
        BeiDongEffect(img.rectTransform);
    }
    /// <summary>
    /// 吟唱 以及技能名称显示
    /// </summary>
    /// <param name="name"></param>
    public void showSkilName(string name,string skId, Vector3 mubiao)
    {
        // The name prefab goes under skillsView, so pkDispose destroys any left over; it needs an
        // SKillName component.
        GameObject tempGm = Instantiate(skillNameGm) as GameObject;
        SKillName skScript = tempGm.GetComponent<SKillName>();
        tempGm.transform.SetParent(skillsView, false);
        tempGm.transform.position = new Vector3(mubiao.x, mubiao.y + 2.5f, mubiao.z);
        skScript.showSkNmae(name, skId);
    }

    public delegate void animOvHandler();

    /// <summary>
    /// Raised by waitAnimOver and zhaohuanSkilss with no null check, so a handler must be attached
    /// before either runs.
    /// </summary>
    public event animOvHandler animOver;

    /// <summary>
    /// Lets callers stagger skill names by time, such as huiheTime + 0.8 s per passive in
    /// doSkillsStart.
    /// </summary>
    public IEnumerator showSkNameTool(float waitTime,Vector3 tagImg,string name,string id)
    {
        yield return new WaitForSeconds(waitTime);
        showSkilName(name, id,tagImg);
    }

    /// <summary>
    /// 开始进化： 简单说就是换怪物模型 ==包括一些动画
    /// </summary>
    /// <param name="huiheTime">回合前等待的时间</param>
    /// <param name="gwP">哪个怪兽做了进化</param>
    /// <param name="gwId">怪兽模型ID</param>
    /// <param name="isPlayer2">是否是玩家2</param>
    public IEnumerator changeGw( float huiheTime, int gwP, int gwId, JsonData bgjData, bool isPlayer2,JsonData gjData,bool isZhaoHuan=false)
    {
        // gwP is 1-based; isPlayer2 picks rights, otherwise lefts.
        yield return new WaitForSeconds(huiheTime);
        Image gw = null;
        if (!isPlayer2)
        {
            gw = lefts[gwP - 1];
        }
        else
        {
            gw = rights[gwP - 1];
        }
        // The old sprite name reloads the same model for the copy that fades out, and vOld keeps
        // its texture size for the shrink step.
        string oldImageNum = gw.overrideSprite.name;
        Vector2 vOld = new Vector2(gw.overrideSprite.texture.width, gw.overrideSprite.texture.height);
        // Go only serves as a template for Image2 and Image3 and is destroyed at the end; Image2
        // (gw2, the old look) sits under gw, and Image3 (gw3, the new look) sits under skillsView.
        GameObject Go = new GameObject();
        GameObject Image2 = Instantiate(Go);
        GameObject Image3 = Instantiate(Go);
        Image2.transform.SetParent(gw.transform, false);
        Image2.name="進化2圖";
        Image3.transform.SetParent(skillsView, false);
        Image2.name = "進化3圖";
        Image gw2 = Image2.AddComponent<Image>();
        Image gw3 = Image3.AddComponent<Image>();
        gw2.overrideSprite = JhUtils.getMonseterModel(oldImageNum);
        gw2.rectTransform.sizeDelta = gw.rectTransform.sizeDelta;
        showDianEffects(gw.rectTransform, "jh", isPlayer2);
        showSkilName("進化", "0", gw.rectTransform.position);
        Sprite tempSprite = gw.overrideSprite;
        // With gwId > 0 the new model is loaded and, if gjData has a wuQi key, that slot's wuQi is
        // replaced; with gwId <= 0 the current sprite is kept and only the effect plays.
        if (gwId > 0)
        {
            tempSprite = JhUtils.getMonseterModel(gwId.ToString());
            if (JHJsonUtils.optionJson(gjData, "wuQi") != null) {
                if (!isPlayer2)
                {
                    leftsWuQi[gwP - 1] = gjData["wuQi"].ToString();
                }
                else {
                    rightsWuQi[gwP - 1] = gjData["wuQi"].ToString();
                }
            }
        }
        // A null model lookup falls back to the current sprite, so the rest of the method still
        // has a texture size to use.
        if (tempSprite == null)
        {
            UnityEngine.Debug.Log(gwId + "    --------");
            tempSprite = gw.overrideSprite;
        }
        Vector2 vNew = new Vector2(tempSprite.texture.width, tempSprite.texture.height);
        gw3.overrideSprite = tempSprite;
        gw3.rectTransform.sizeDelta = vNew;
        RectTransform RT3 = gw3.GetComponent<RectTransform>();
        // A bottom-centre pivot matches the slot images set in init, so placing gw3 at gw.position
        // below lines up their bottoms.
        RT3.pivot = new Vector2(0.5f, 0.0f);
        RT3.anchoredPosition = new Vector2(RT3.anchoredPosition.x, RT3.anchoredPosition.y - RT3.sizeDelta.y / 2);
        // The right side is mirrored with x scale -1, like the right slots.
        if (isPlayer2)
        {
            RT3.localScale = new Vector3(-1, 1, 1);
        }
        // gw is hidden while gw2 (opaque) and gw3 (transparent) play the swap, and is shown again
        // further down.
        gw2.color = new Color(1, 1, 1, 1);
        gw.enabled = false;
        gw3.color = new Color(1, 1, 1, 0);
        gw3.transform.position = gw.transform.position;
        // Steps: 0.2 s old rises 50 and shrinks to 80%; 0.2 s old fades to 0.1 while new grows to
        // 160% and shows; four 0.14 s flickers swap alphas and shake new by 5; 0.2 s new moves
        // onto gw at native size; about 1.16 s in total.
        Sequence sq = DOTween.Sequence();
        Tweener t = gw2.rectTransform.DOLocalMoveY(gw2.transform.localPosition.y + 50, 0.2f);
        sq.Append(t);
        t = gw2.rectTransform.DOSizeDelta(new Vector2(vOld.x * 0.8f, vOld.y * 0.8f), 0.2f);
        sq.Join(t);
        t = gw2.DOColor(new Color(1, 1, 1, 0.1f), 0.2f);
        sq.Append(t);
        t = gw3.rectTransform.DOSizeDelta(new Vector2(vNew.x * 1.6f, vNew.y * 1.6f), 0.2f);
        sq.Join(t);
        t = gw3.DOColor(new Color(1, 1, 1, 0.9f), 0.2f);
        sq.Join(t);
        t = gw2.DOColor(new Color(1, 1, 1, 0.9f), 0.14f);
        sq.Append(t);
        t = gw3.DOColor(new Color(1, 1, 1, 0.5f), 0.14f);
        sq.Join(t);
        t = gw3.rectTransform.DOLocalMoveX(gw3.rectTransform.localPosition.x+5, 0.14f);
        sq.Join(t);
        t = gw2.DOColor(new Color(1, 1, 1, 0.1f), 0.14f);
        sq.Append(t);
        t = gw3.DOColor(new Color(1, 1, 1, 0.9f), 0.14f);
        sq.Join(t);
        t = gw3.rectTransform.DOLocalMoveX(gw3.rectTransform.localPosition.x-5, 0.14f);
        sq.Join(t);
        t = gw2.DOColor(new Color(1, 1, 1, 0.9f), 0.14f);
        sq.Append(t);
        t = gw3.DOColor(new Color(1, 1, 1, 0.5f), 0.14f);
        sq.Join(t);
        t = gw3.rectTransform.DOLocalMoveX(gw3.rectTransform.localPosition.x + 5, 0.14f);
        sq.Join(t);
        t = gw2.DOColor(new Color(1,1, 1, 0.1f), 0.14f);
        sq.Append(t);
        t = gw3.DOColor(new Color(1, 1, 1, 0.9f), 0.14f);
        sq.Join(t);
        t = gw3.rectTransform.DOLocalMoveX(gw3.rectTransform.localPosition.x, 0.07f);
        sq.Join(t);
        t =gw3.rectTransform.DOMove(gw.transform.position, 0.2f);
        sq.Append(t);
        t = gw3.rectTransform.DOSizeDelta(new Vector2(vNew.x * 1f, vNew.y * 1f), 0.2f);
        sq.Join(t);
        // These waits do not follow the sequence: gw is shown again after 1.0 s, and gw3 is
        // destroyed 0.3 s after that, at about 1.3 s.
        yield return new WaitForSeconds(0.5f);
        // The Resources prefab share/jhAttUp appears 1.5 above the slot, scales in from 3, starts
        // rising 4 units after 0.5 s and is destroyed at 2 s.
        Transform jhAttUp = Instantiate(Resources.Load<Transform>("share/jhAttUp"));
        jhAttUp.SetParent(skillsView, false);
        jhAttUp.position = new Vector3(gw.transform.position.x, gw.transform.position.y + 1.5f, gw.transform.position.z);
        jhAttUp.DOScale(3f, 0.3f).From();
        jhAttUp.DOMoveY(gw.transform.position.y + 4, 2f).SetDelay(0.5f);
        Destroy(jhAttUp.gameObject, 2f);
        yield return new WaitForSeconds(0.5f);
        Image shadowImage = gw.transform.parent.Find("Shadow").GetComponent<Image>();
        gw.enabled = true;
        // Only a real evolution commits the new sprite and records its id in lostModles so a
        // revive can restore it; the material is cleared as well.
        if (gwId > 0)
        {
            lostModles[gw] = gwId.ToString();
            
            gw.material = null;
            gw.overrideSprite = tempSprite;
        }
        gw.rectTransform.sizeDelta = vNew;
        gw.color = new Color(1, 1, 1, 1);
        // The shadow width follows the new texture, at 70% of its width with a height of 23, for
        // example 200 wide gives 140.
        shadowImage.rectTransform.sizeDelta = new Vector2(vNew.x * 0.7f, 23);
        Destroy(Image2);
        Destroy(Image3, 0.3f);
        Destroy(Go);
        yield return new WaitForSeconds(0.8f);
        // Each evolution skill is shown 0.8 s apart; showJiangLin takes isLeft, so !isPlayer2 is
        // passed.
        if (gwId > 0)
        {
            JsonData jhSkills = JHJsonUtils.optionJson(gjData, "jhSkills");
            if (jhSkills != null)
            {
                for (int i = 0; i < jhSkills["sk"].Count; i++)
                {
                    UnityEngine.Debug.Log(jhSkills["sk"][i]);
                    showJiangLin(gwP, jhSkills["sk"][i], !isPlayer2);
                    yield return new WaitForSeconds(0.8f);
                }
            }
        }
        // With isZhaoHuan the flow continues into zhaohuanSkilss, which raises animOver itself;
        // otherwise control goes back to PC.goPking with the same data and slot.
        if (isZhaoHuan)
        {
            StartCoroutine(zhaohuanSkilss(huiheTime, gwP, isPlayer2,gjData));
        }
        else
        {
            PC.goPking(0, bgjData, isPlayer2,gjData,gwP);
        }
    }
    /// <summary>
    /// 被动特效
    /// </summary>
    /// <param name="RT"></param>
    public void BeiDongEffect(RectTransform RT) {
        // The beiDong key must be in tempEffectRes; the clone goes under skillsView at the
        // target's world position.
        PkEffect prGm = tempEffectRes["beiDong"];
        PkEffect gm = Instantiate(prGm) as PkEffect;
        gm.transform.SetParent(skillsView, false);
        gm.transform.position = RT.position;
    }


    public IEnumerator zhaohuanSkilss(float huiheTime, int gwP, bool isPlayer2,JsonData gjData) {
        Image gjGw = null;
        Image tagM = null;
        // neMonInfo.pkPostion is the 1-based slot on the acting side where tagM is taken, and the
        // guiJi and effectField effects are aimed there.
        JsonData neMonInfo = gjData["neMonInfo"];
        int pkPostion = int.Parse(neMonInfo["pkPostion"].ToString());
        Slider gjLan;
        Slider gjXue;
        if (!isPlayer2)
        {
            gjGw = lefts[gwP - 1];
            tagM = lefts[pkPostion-1];
            gjLan = leftMoTiaos[gwP - 1];
            gjXue = rightXueTiaos[gwP - 1];

        }
        else
        {
            gjGw = rights[gwP - 1];
            tagM = rights[pkPostion - 1];
            gjLan = rightMoTiaos[gwP - 1];
            gjXue = leftXueTiaos[gwP - 1];
        }
        JsonData skills = gjData["beiGjTji"];
        // The passives play first; the wait covers their names at 0.8 s each plus huiheTime, for
        // example 2 passives and 1 s give 2.6 s.
        doSkillsStart(gjGw.rectTransform, gjLan,isPlayer2, skills, huiheTime, gjXue);
        yield return new WaitForSeconds(skills.Count*0.8f + huiheTime);
        PkEffect pgm = tempEffectRes["guiJi"];
        PkEffect gm = Instantiate(pgm) as PkEffect;
        gm.transform.SetParent(gjGw.transform, false);
        gm.transform.position = gjGw.transform.position;
        // The core child of the effect is mirrored for the right side so it faces the other way.
        gm.transform.Find("core").localScale = new Vector3(isPlayer2 ? -1 : 1, 1, 1);
       // A hop: up 1.2 in 0.3 s, to 1.1, back to 1.2, then down to the local y captured while the
       // sequence was built.
       Sequence sq = DOTween.Sequence();
       Tweener t= gjGw.transform.DOMoveY(gjGw.transform.position.y +1.2f, 0.3f).SetEase(Ease.OutSine);
       sq.Append(t);
       t = gjGw.transform.DOMoveY(gjGw.transform.position.y + 1.1f, 0.2f).SetEase(Ease.OutSine);
       sq.Append(t);
       t= gjGw.transform.DOMoveY(gjGw.transform.position.y + 1.2f, 0.2f).SetEase(Ease.OutSine);
       sq.Append(t);
       t = gjGw.transform.DOLocalMoveY(gjGw.transform.localPosition.y, 0.2f).SetEase(Ease.OutSine);
       sq.Append(t);
        showSkilName(gjData["skName"].ToString(),gjData["skId"].ToString(), gjGw.rectTransform.position);
        showDianEffects(tagM.rectTransform, gjData["effectField"].ToString(), isPlayer2);
        yield return new WaitForSeconds(0.8f);
        // The mana bar is set to the absolute mofa value from gjData, not reduced by it.
        gjLan.value = int.Parse(gjData["mofa"].ToString());
        // PC.addMonsToSence receives neMonInfo; one second later animOver ends this flow.
        PC.addMonsToSence(neMonInfo);
        yield return new WaitForSeconds(1f);
        animOver();
    }
    /// <summary>
    /// 怪物复活 就展现一个奇怪的效果而已
    /// </summary>
    /// <param name="time"></param>
    /// <param name="img"></param>
    /// <param name="skName"></param>
    /// <param name="skId"></param>
    /// <param name="xue"></param>
    /// <param name="bgjXue"></param>
    /// <param name="bgjLan"></param>
    /// <param name="mofa"></param>
    /// <param name="effectName"></param>
    /// <param name="isPlayer2"></param>
    /// <param name="pos"></param>
    private IEnumerator fuhuoAtTime(float time, Image img, string skName, string skId, string xue, Slider bgjXue,Slider bgjLan, string mofa, string effectName, bool isPlayer2,int pos) {
        // Waits time, then turns the slot's bars and LineBg back on before showing the revive
        // effect and name.
        yield return new WaitForSeconds(time);
        img.transform.Find("shengming").gameObject.SetActive(true);
        img.transform.Find("mofa").gameObject.SetActive(true);
        img.transform.Find("LineBg").gameObject.SetActive(true);
        showDianEffects(img.rectTransform, effectName, isPlayer2);
        showSkilName(skName,skId,img.rectTransform.position);
        // Mana is set to the given value, and health goes through showShanghai with isShanghai
        // false, so the popup is drawn as a heal and the slot does not recoil.
        bgjLan.value=int.Parse(mofa);
        // The sprite comes back from lostModles, so the slot needs an entry there or the lookup
        // throws.
        Sprite tempSprite = JhUtils.getMonseterModel(lostModles[img]);
        showShanghai(isPlayer2, xue, img.rectTransform, bgjXue, int.Parse(xue), false, false, 0f);
        img.overrideSprite = tempSprite;
        img.gameObject.SetActive(true);
    }
    /// <summary>
    /// 展现不同技能之前的动画
    /// </summary>
    /// <param name="atType"></param>
    /// <param name="img"></param>
    /// <param name="gjXue"></param>
    /// <param name="gjLan"></param>
    /// <returns></returns>
    private Sequence showSkAnim(int atType, ref RectTransform img, Slider gjXue, Slider gjLan,bool isRight) {
        // Builds the attacker's pre-hit motion for skill attacks; the caller appends OnComplete to
        // the returned sequence.
        Sequence sq = DOTween.Sequence();
        Tweener t;
        Image sprite = img.GetComponent<Image>();
        int right = 1;
        if (isRight)
        {
            right = -1;
        }
        // atType 2 plays in place: a guiJi effect attached to the image, a 100-unit rise and a
        // scale to 1.5 over 0.5 s, then an early return.
        if (atType == 2)
        {
            PkEffect pgm = tempEffectRes["guiJi"];
            PkEffect gm = Instantiate(pgm) as PkEffect;
            gm.transform.SetParent(img, false);
            gm.transform.position = img.position;
            gm.transform.Find("core").localScale = new Vector3(isRight ? -1 : 1, 1, 1);
            t = img.DOLocalMoveY(img.localPosition.y + 100, 0.5f).SetEase(Ease.InOutSine);
             sq.Append(t);
             t = img.DOScale(new Vector3(1.5f, 1.5f, 1.0f), 0.5f);
             sq.Join(t);
             return sq;
        }
        // Other types grow to 2x, fade to half alpha and tilt 10 degrees, with the tilt sign
        // flipped for the right side by right = -1.
        t=img.DOScale(new Vector3(2, 2, 1.0f), 0.2f).SetEase(Ease.OutSine);
        sq.Append(t);
        t=sprite.DOColor(new Color(1, 1, 1, 0.5f), 0.2f);
        sq.Join(t);
         t = img.DORotate(new Vector3(0, 0, 10*right), 0.2f);
        sq.Join(t);
        // The path points are fixed offsets from the local position read here, for example base
        // (0,0) goes through (300,-180), (350,0) and (270,250) in 0.23 s; under a mirrored
        // animView these x offsets point the other way in world space.
        Vector3 basePos = img.localPosition;
        t=img.DOLocalPath(new Vector3[]
                { 
                    new Vector3(basePos.x+300,basePos.y-180,0),
                    new Vector3(basePos.x+350,basePos.y,0),
                    new Vector3(basePos.x+270,basePos.y+250,0)
                }, 0.23f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.Flash);
        sq.Append(t);
        t=img.DOScale(new Vector3(1.6f, 1.6f, 1.0f), 0.1f).SetEase(Ease.Flash);
        sq.Join(t);
        t=sprite.DOColor(new Color(1, 1, 1, 0.7f), 0.1f);
        sq.Join(t);
        t = img.DORotate(new Vector3(0, 0, 0), 0.1f);
        sq.Join(t);
        // The last scale and alpha steps start 0.08 s into the final 0.1 s group, so the image
        // returns to full size and opacity as the flight ends.
        t=img.DOScale(new Vector3(1, 1, 1), 0.1f).SetDelay(0.08f).SetEase(Ease.Flash);
        sq.Join(t);
        t=sprite.DOColor(new Color(1, 1, 1, 1), 0.1f).SetDelay(0.08f);
        sq.Join(t);
        return sq;
    }
    /// <summary>
    /// 显示伤害的时候 获取被攻击方的图像、血条、魔法条和待机动画
    /// </summary>
    /// <param name="bgjPlayer"></param>
    /// <param name="isShanghai"></param>
    /// <param name="beigongji"></param>
    /// <param name="tagImg"></param>
    /// <param name="bgjXue"></param>
    /// <param name="sq"></param>
    /// <param name="bgjMofa"></param>
    private void getSanghaiPoint(int bgjPlayer, bool isShanghai, int beigongji, ref Image tagImg, ref Slider bgjXue, ref Sequence sq, ref Slider bgjMofa)
    {
        // bgjPlayer 2 picks the right side; any other value picks the left; beigongji is 1-based.
        if (bgjPlayer == 2)
        {
            tagImg = rights[beigongji - 1];
            bgjXue = rightXueTiaos[beigongji - 1];
            bgjMofa = rightMoTiaos[beigongji - 1];
            sq = rightAdleList[beigongji - 1];
        }
        else
        {
            tagImg = lefts[beigongji - 1];
            bgjXue = leftXueTiaos[beigongji - 1];
            bgjMofa = leftMoTiaos[beigongji - 1];
            sq = leftAdleList[beigongji - 1];
        }
    }
    /// <summary>
    /// 添加buff
    /// </summary>
    /// <param name="skId"></param>
    /// <param name="tagetImage"></param>
    /// <param name="buffName"></param>
    /// <param name="buffEff"></param>
    /// <param name="bfCount"></param>
    /// <param name="pkPostion"></param>
    private void addBuff(string skId, RectTransform tagetImage, string buffName, string buffEff, int bfCount, int pkPostion, float wait = 0.5f)
    {
        // The buff map is keyed by buffName, so a name already present is refreshed in place
        // rather than duplicated.
        Dictionary<string, BuffData> tempBuff = tagetImage.GetComponent<BuffModel>().buffs;
        if (tempBuff.ContainsKey(buffName))
        {
            // The refresh overwrites the count, slot and icon sprite, then calls init again; no
            // new object is created.
            tempBuff[buffName].buffName = buffName;
            tempBuff[buffName].bfCcount = bfCount;
            tempBuff[buffName].pkPostion = pkPostion;
            tempBuff[buffName].gmImg.GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(skId);
            tempBuff[buffName].init();
            
        }
        else
        {
            // buffEff must be a key of tempBuffRes; the clone starts inactive under the target's
            // buffs child.
            GameObject tempResBfData = tempBuffRes[buffEff];
            if (tempResBfData != null)
            {
                GameObject tempGm = Instantiate(tempResBfData) as GameObject;
                tempGm.SetActive(false);
                tempGm.transform.SetParent(tagetImage.Find("buffs").transform, false);
                BuffData bd = tempGm.AddComponent<BuffData>();
                bd.buffName = buffName;
                bd.bfCcount = bfCount;
                bd.pkPostion = pkPostion;
                // initSkImg returns the icon object under shengming/buffImgs; it is shown together
                // with the buff after wait seconds.
                GameObject buffImg = bd.initSkImg( skId, tagetImage.Find("shengming/buffImgs").transform);
                bd.init();
                tempBuff.Add(buffName,bd);
                StartCoroutine(showGmforTime(tempGm,buffImg, wait));
            }
        }
    }
    /// <summary>
    /// 等待wait秒后显示buff
    /// </summary>
    /// <param name="gm"></param>
    /// <returns></returns>
    private IEnumerator showGmforTime(GameObject gm,GameObject buffImg,float wait) {
        yield return new WaitForSeconds(wait);
        // A Unity object destroyed during the wait compares equal to null, so a buff removed
        // before wait ends is not shown.
        if (gm != null)
        {
            gm.SetActive(true);
            buffImg.SetActive(true);
        }
    }

    /// <summary>
    /// 触发被攻击方的被动技能：反击、闪避、治疗
    /// </summary>
    private void triggerBeiDong(Slider gjlan, JsonData bgjArrSks, RectTransform img, RectTransform tagImg, Slider bgjLan, Slider bgjjXue, Slider gjxue, ref bool gjIsDeath, ref bool isShowShangHai, int iszhaohuan, int bgjxueValue, bool isPlayer2, int pos, bool isNear, float offset)
    {
        // Runs every passive reaction of one defender; names appear 0.8 s apart, and the defender
        // mana bar ends at the last entry's mofa value.
        if (bgjArrSks != null && bgjArrSks.Count > 0)
        {
            for (int i = 0; i < bgjArrSks.Count; i++)
            {
                int mofa = int.Parse(bgjArrSks[i]["mofa"].ToString());
                int skillsVal = int.Parse(bgjArrSks[i]["skillsVal"].ToString());
                string effectField = JHJsonUtils.optionString(bgjArrSks[i], "effectField");
                if (effectField != null)
                {
                    showDianEffects(tagImg, effectField, isPlayer2);
                }
                bgjLan.value = mofa;
                StartCoroutine(showSkNameTool(0.8f * i, tagImg.position, bgjArrSks[i]["skName"].ToString(), bgjArrSks[i]["skId"].ToString()));
                // For fanji, a number shows on the attacker's image with gjShengMing as the
                // attacker's remaining health, delayed i + 0.3 s, for example 0.3 s for the first
                // entry and 1.3 s for the second; shType "2" picks the mf number set.
                if (bgjArrSks[i]["action"].ToString() == "fanji")
                {
                    string fanjiVal = bgjArrSks[i]["skillsVal"].ToString();
                    int gjShengMing = int.Parse(bgjArrSks[i]["gjShengMing"].ToString());
                    string shType = bgjArrSks[i]["shType"].ToString();
                    bool isbaoji = false;
                    if (bgjArrSks[i]["skBaoJi"].ToString() == "1")
                    {
                        isbaoji = true;
                    }
                    showShanghai(isPlayer2, fanjiVal, img, gjxue, gjShengMing, isbaoji, true, i + 0.3f, false, isNear, offset, shType == "2");
                    // A counter that brings the attacker to zero or below schedules its death and
                    // sets gjIsDeath, which sends animAk to Death instead of the return move.
                    if (gjShengMing <= 0)
                    {
                        Image gjSprite = img.GetComponent<Image>();
                        setDeath(gjxue, gjlan, gjSprite, iszhaohuan, i + 0.5f, pos, !isPlayer2);
                        gjIsDeath = true;
                    }
                }
                // shanbi clears isShowShangHai so animAk skips the defender's main number.
                if (bgjArrSks[i]["action"].ToString() == "shanbi")
                {
                    isShowShangHai = false;
                }
                // zhiliao shows skillsVal as a heal on the defender after 0.5 s and sets its bar
                // to bgjxueValue.
                if (bgjArrSks[i]["action"].ToString() == "zhiliao")
                {
                    showShanghai(isPlayer2, skillsVal + "", tagImg, bgjjXue, bgjxueValue, false, false, 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// 被攻击者回到原位 隐藏黑色背景 等待后通知动画结束
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public IEnumerator waitAnimOver(float time)
    {
        // Puts each reparented defender back under its recorded parent, then clears both lists so
        // a second call does nothing.
        for (int i = 0; i < beAttackTranform.Count; i++)
        {
            beAttackTranform[i].SetParent(beAttackOldParent[i]);
        }
        beAttackTranform.Clear();
        beAttackOldParent.Clear();
        // The backdrop fades to clear in 0.3 s, and animOver is raised after time seconds.
        backBg.DOColor(new Color(0, 0, 0, 0), 0.3f);
        yield return new WaitForSeconds(time);
        animOver();
    }

    /// <summary>
    /// 所有动画都播放完之后 回到初始位置 并显示相应该显示的东西  
    /// </summary>
    /// <param name="img"></param>
    /// <param name="parent"></param>
    /// <param name="runTime"></param>
    /// <returns></returns>

    public Tweener gobackPostion(RectTransform img,Vector3 parent,float runTime=0.2f) {
        // A world-space move with an InOutSine ease; the Tweener is returned so animAk can chain
        // pkOverGoBack on completion.
        return img.DOMove(parent, runTime).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// 在我施法完成 动画播放之后 显示伤害
    /// </summary>
    /// <param name="isPlayer2"></param>
    /// <param name="shNum"></param>
    /// <param name="img"></param>
    /// <param name="xueSlider"></param>
    /// <param name="sliderValue"></param>
    /// <param name="isbaoji"></param>
    /// <param name="isShanghai"></param>
    /// <param name="wait"></param>
    public void showShanghai(bool isPlayer2, string shNum, RectTransform img, Slider xueSlider, int sliderValue,bool isbaoji=false, bool isShanghai=true, float wait=0f,bool isDong=true,bool isNear=false,float offset=0f,bool ismf=false)
    {
        // Starts a coroutine so the caller's wait can delay the popup without blocking.
        StartCoroutine(IEshowShanghai( isPlayer2,  shNum,  img,  xueSlider,  sliderValue,  isbaoji,  isShanghai,  wait,isDong,isNear,offset,ismf));
    }

    private IEnumerator IEshowShanghai(bool isPlayer2, string value, RectTransform img, Slider xueSlider, int xueValue,bool isbaoji=false, bool isShanghai=true, float wait=0,bool isDong=true,bool isNear=false,float Attackoffset=0,bool ismf=false) {
        // The popup point is 2.5 units above the target, and yuanshi keeps the start position for
        // the move back.
        Vector3 shanghPoint = new Vector3(img.position.x, img.position.y + 2.5f, img.position.z);
        Vector3 yuanshi=img.position;
        Sequence sq = DOTween.Sequence();
        Image sprite = img.GetComponent<Image>();
        Tweener t;
        // The recoil runs only when isDong and isShanghai are both true; movex is +0.7 when
        // isPlayer2 is false and -0.7 when true.
        if (isDong)
        {
            float movex = -0.7f;
            if (!isPlayer2)
            {
                movex = 0.7f;
            }
            if (isShanghai)
            {
                
                // Over 0.11 s the target tilts -15, squashes to 0.85 width, turns red, shifts 0.7
                // * movex and drops 0.5; over 0.13 s it goes to the full movex offset, tilts 20
                // and rises back; targets are read from the start position, for example x 3 gives
                // 3.49 then 3.7 on the left.
                t = img.DOLocalRotate(new Vector3(0, 0, -15), 0.11f);
                sq.Append(t);
                t = img.DOScaleX(0.85f, 0.11f);
                sq.Join(t);
                t = sprite.DOColor(new Color(1, 0, 0, 1.0f), 0.11f);
                sq.Join(t);
               
                t = img.DOMoveX(img.position.x + movex*0.7f, 0.11f);
                sq.Join(t);
                t = img.DOMoveY(img.position.y - 0.5f, 0.11f);
                sq.Join(t);
                t = img.DOMoveX(img.position.x + movex, 0.13f).SetEase(Ease.OutSine);
                sq.Append(t);
                t = img.DOLocalRotate(new Vector3(0, 0, 20), 0.13f).SetEase(Ease.OutSine);
                sq.Join(t);
                t = img.DOMoveY(img.position.y, 0.13f);
                sq.Join(t);
            }
            
        }
        yield return new WaitForSeconds(wait);
        // The extra 0.24 s equals the 0.11 s and 0.13 s recoil steps, so the later steps and the
        // popup come after the recoil.
        if (isDong&&isShanghai)
        {
            yield return new WaitForSeconds(0.24f);
            t = img.DOMoveX(img.position.x + 0.5f, 0.1f);
            sq.Append(t);
            t = img.DOLocalRotate(new Vector3(0, 0, 0), 0.1f);
            sq.Join(t);
            t = sprite.DOColor(new Color(1, 1, 1, 1), 0.1f);
            sq.Join(t);
            t = img.DOScaleX(1, 0.1f);
            sq.Join(t);
            t = img.DOMove(yuanshi, 0.12f).SetDelay(0.05f).SetEase(Ease.OutSine);
            sq.Append(t);
        }
        // The popup gets its number sprite sets from SN; ismf picks the mf* sets for the bj, sh
        // and baoji fields, and the other fields are always the same.
        Transform txt = Instantiate(shanghaiTxt).transform;
        Shanghai txt1 = txt.GetComponent<Shanghai>();
        if (ismf)
        {
            txt1.bjNumbers = SN.mfbjNumbers;
            txt1.shNumbers = SN.mfshNumbers;
            txt1.baojiGm = SN.mfBaoJiGm;
        }
        else {
            txt1.bjNumbers = SN.bjNumbers;
            txt1.shNumbers = SN.shNumbers;
            txt1.baojiGm = SN.baojiGm;
        }
        txt1.baojiGmJiaXue = SN.baojiGmJiaXue;
        txt1.numImg = SN.numImg;
        txt1.numbers = SN.numbers;
        txt.SetParent(skillsView, false);
        // With isNear the popup moves sideways by 2.2 + Attackoffset, to the right when isPlayer2
        // and to the left otherwise; for example, zhua's offset of -1.5 gives 0.7.
        if (isNear)
        {
            if (isPlayer2)
            {
                txt.position = new Vector3(shanghPoint.x + 2.2f + Attackoffset, shanghPoint.y, shanghPoint.z);
            }
            else {
                txt.position = new Vector3(shanghPoint.x - (2.2f + Attackoffset), shanghPoint.y, shanghPoint.z);
            }
        }
        else
        {
            txt.position = shanghPoint;
        }
        // value must parse as an int; the slider is set to the absolute xueValue rather than
        // reduced by the shown number.
        txt1.setText(int.Parse(value), isbaoji, isShanghai);
        xueSlider.value = xueValue;
    }

    /// <summary>
    /// 普攻的时候 给动作添加残影
    /// </summary>
    /// <param name="img"></param>
    /// <returns></returns>
    private IEnumerator ShowMoveShadow(Image img,float waitTime=0) {
        // Makes 10 half-alpha copies 0.025 s apart, about a 0.25 s trail, each copying the current
        // sprite, size, rotation, scale and position.
        yield return new WaitForSeconds(waitTime);
        int temp = 10;
        while (temp>0)
        {
            // Copies are cloned from skillMoveImage directly, not taken from the moveImgs pool,
            // and MoveShadowBack destroys each one 0.13 s later.
            Image _image = Instantiate(skillMoveImage);
            _image.transform.SetParent(animView, false);
            _image.rectTransform.sizeDelta = img.rectTransform.sizeDelta;
            _image.color = new Color(1, 1, 1,0.5f);
            _image.transform.rotation = img.transform.rotation;
            _image.transform.localScale = img.transform.localScale;
            _image.overrideSprite = img.overrideSprite;
            _image.transform.position = img.transform.position;
            _image.DOColor(new Color(1, 1, 1, 0.5f),0.05f);
            StartCoroutine(MoveShadowBack(_image));
            yield return new WaitForSeconds(0.025f);
            temp--;
        }
    }
    private IEnumerator MoveShadowBack(Image shadowImage) {
        yield return new WaitForSeconds(0.13f);
        Destroy(shadowImage.gameObject);
    }
    /// <summary>
    /// 普通攻击动画 根据武器类型选择不同的动作
    /// </summary>
    /// <param name="img"></param>
    /// <param name="tagImg"></param>
    /// <param name="isRight"></param>
    /// <returns></returns>
    public Sequence nomalActtick(RectTransform img,RectTransform tagImg,bool isRight,int shangHaiType,string wuQi,ref float offset) {
        // right is -1 for the left side and 1 for the right side; the Nomall methods use it as ro
        // to mirror offsets and rotations.
        Image sprite = img.GetComponent<Image>();
        int right = -1;
        if (isRight)
        {
            right = 1;
        }
        // The wuQi cases apply only when shangHaiType is 0 and wuQi is not zhuang; each case
        // writes the offset animAk later uses to place the popup.
        if (shangHaiType == 0 && wuQi != "zhuang")
        {
            // A null or unknown wuQi matches no case and falls through to the charge motion below.
            switch (wuQi) {
                case "zhua":
                    offset = -1.5f;
                    return NomallZhuaAttack(img, tagImg,right);
                case "kandao":
                    offset = -0.7f;
                    return NomallDaoAttack(img, tagImg, right);
                case "quantou":
                    offset = -1.5f;
                    return NomallQuanAttack(img, tagImg, right);
                case "qiang":
                    offset = -1.5f;
                    return NomallQiangAttack(img, tagImg, right);
                case "futou":
                    offset = -0.7f;
                    return NomallFuAttack(img, tagImg, right);
                case "bangzi":
                    offset = -0.9f;
                    return NomallBangAttack(img, tagImg, right);
                case "bishou":
                    offset = 0.4f;
                    return NomallRenAttack(img, sprite, tagImg, right);
            }
        }
        Sequence sq = DOTween.Sequence();
        // The charge motion sets offset to 1.2 and attaches an XuLiEffect at half the image
        // height; the effect needs at least two children, since child 1 is rotated.
        offset = 1.2f;
        Tweener t;
        PkEffect effectGm = Instantiate(tempEffectRes["XuLiEffect"]);
        effectGm.transform.SetParent(img, false);
        effectGm.transform.localPosition = new Vector3(0, img.sizeDelta.y / 2, 0);
        effectGm.transform.GetChild(1).DORotate(new Vector3(0, 0, 15), 0.35f).SetEase(Ease.Flash);
        t = img.DOLocalMoveY(img.localPosition.y + 50, 0.08f);
        t = img.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.08f);
        sq.Join(t);
        sq.Append(t);
        // After a 0.3 s delay the image drops back in 0.07 s, shrinks to 1.1 and lunges 260 local
        // units in x.
        t = img.DOLocalMoveY(img.localPosition.y, 0.07f).SetDelay(0.3f).SetEase(Ease.InSine);
        sq.Append(t);
        t = img.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.05f);
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x+ 260, 0.1f).SetEase( Ease.InSine);
        sq.Join(t);
        return sq;
    }

    private Sequence NomallRenAttack(RectTransform img, Image sprite, RectTransform tagImg, int ro) {
        Sequence sq = DOTween.Sequence();
        // Every target is read from the start position when the tween is built, so the steps go to
        // +40/+25 and then +210/-10 from the start, not from the previous step.
        Tweener t = img.DOLocalMoveX(img.localPosition.x + 40, 0.11f);
        sq.Append(t);
        t = img.DOLocalMoveY(img.localPosition.y + 10 + 15, 0.11f);
        sq.Join(t);
        t = img.DOScale(new Vector3(1.5f, 1.5f, 1.0f), 0.11f);
        sq.Join(t);
        t = sprite.DOColor(new Color(1, 1, 1, 0.6f), 0.11f);
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 90 + 120, 0.08f);
        sq.Append(t);
        t = img.DOLocalMoveY(img.localPosition.y - 10, 0.08f);
        sq.Join(t);
        // The 0.01 s step delayed by 0.07 s only triggers RenEffect at the target, facing y 0 when
        // ro is -1 and 180 otherwise, destroyed after 0.4 s.
        t = img.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.01f).SetDelay(0.07f).OnComplete(() =>
        {
            RectTransform moBangGo = Instantiate(RenEffect) as RectTransform;
            moBangGo.SetParent(skillsView, false);
            moBangGo.position = new Vector3(tagImg.position.x - ro * 0.2f, tagImg.position.y + 0.7f, tagImg.position.z);
            moBangGo.eulerAngles = new Vector3(0, ro == -1 ? 0 : 180, 0);
            StartCoroutine(moBangGo.GetComponent<PkEffect>().showAudio());
            Destroy(moBangGo.gameObject, 0.4f);
        });
        sq.Join(t);
        return sq;
    }

    private Sequence NomallBangAttack(RectTransform img, RectTransform tagImg, int ro) {
        // The Bang clone sits under the attacker at half its width and 60 up, and starts
        // transparent so it fades in with the swing.
        RectTransform bangGo = Instantiate(Bang) as RectTransform;
        bangGo.SetParent(img, false);
        float x = img.sizeDelta.x / 2;
       
        bangGo.anchoredPosition = new Vector3(x , 60 , 0);
        StartCoroutine(bangGo.GetComponent<PkEffect>().showAudio());
        Image bangSprite = bangGo.GetComponent<Image>();
        bangSprite.color = new Color(1, 1, 1, 0);
        Sequence sq = DOTween.Sequence();
        // WorldAxisAdd adds the angle to the current rotation: a 100-degree wind-up against ro in
        // 0.2 s while the attacker hops 40 forward and 70 up.
        Tweener t = bangGo.DORotate(new Vector3(0, 0, ro * (-100)), 0.2f, RotateMode.WorldAxisAdd).SetEase(Ease.Flash);
        sq.Append(t);
        t = bangSprite.DOColor(new Color(1, 1, 1, 1), 0.15f);
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 40, 0.2f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = img.DOLocalMoveY(img.localPosition.y + 70, 0.2f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = bangGo.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f);
        sq.Join(t);
        // The 200-degree swing takes 0.05 s; when it ends the weapon is destroyed after 0.2 s, and
        // bangEffect appears on the target, flipped by local y 180 when ro is 1 and destroyed
        // after 0.65 s.
        t = bangGo.DORotate(new Vector3(0, 0, ro * 200), 0.05f, RotateMode.WorldAxisAdd).SetEase(Ease.InSine).OnComplete(() =>
        {
            Destroy(bangGo.gameObject, 0.2f);
            bangSprite.DOColor(new Color(1, 1, 1, 0), 0.1f).SetDelay(0.1f);
            RectTransform moBangGo = Instantiate(bangEffect) as RectTransform;
            moBangGo.SetParent(skillsView, false);
            moBangGo.position = new Vector3(tagImg.position.x, tagImg.position.y, tagImg.position.z);
            moBangGo.localEulerAngles = new Vector3(moBangGo.localEulerAngles.x, moBangGo.localEulerAngles.y + (ro == -1 ? 0 : 180), moBangGo.localEulerAngles.z);
            
            StartCoroutine(moBangGo.GetComponent<PkEffect>().showAudio());
            Destroy(moBangGo.gameObject, 0.65f);
        });
        sq.Append(t);
        t = bangGo.DOScale(new Vector3(1.4f, 1.4f, 1.4f), 0.05f);
        sq.Join(t);
        // The attacker finishes 100 forward and 10 below its start, both measured from the start.
        t = img.DOLocalMoveX(img.localPosition.x + 100, 0.06f).SetEase(Ease.InSine);
        sq.Join(t);
        t = img.DOLocalMoveY(img.localPosition.y - 10, 0.06f).SetEase(Ease.InSine);
        sq.Join(t);
        return sq;
    }

    private Sequence NomallFuAttack(RectTransform img, RectTransform tagImg, int ro) {
        // The axe sits at half width and 60 up, and starts at 0.4 alpha.
        RectTransform fuTouGo = Instantiate(fuTou) as RectTransform;
        fuTouGo.SetParent(img, false);
        float x = img.sizeDelta.x / 2;
        fuTouGo.anchoredPosition = new Vector3(x, 60 , 0 );
        StartCoroutine(fuTouGo.GetComponent<PkEffect>().showAudio());
        Image fuTouSprite = fuTouGo.GetComponent<Image>();
        fuTouSprite.color = new Color(1,1,1,0.4f);
        Sequence sq = DOTween.Sequence();
        // When the 30-degree wind-up ends, fuTouEffect appears at the target offset by -ro * 0.4
        // in x and -0.15 in y, and is destroyed after 0.65 s.
        Tweener t = fuTouGo.DORotate(new Vector3(0, 0, ro * (-30)), 0.15f, RotateMode.WorldAxisAdd).SetEase(Ease.OutSine).OnComplete(() =>
        {
            RectTransform moBangGo = Instantiate(fuTouEffect) as RectTransform;
            moBangGo.SetParent(skillsView, false);
            moBangGo.position = new Vector3(tagImg.position.x -  ro  * 0.4f, tagImg.position.y - 0.15f, tagImg.position.z);
            StartCoroutine(moBangGo.GetComponent<PkEffect>().showAudio());
            Destroy(moBangGo.gameObject, 0.65f);
        });
        sq.Append(t);
        t = fuTouSprite.DOColor(new Color(1, 1, 1, 0.7f), 0.1f);
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 40, 0.2f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = img.DOLocalMoveY(img.localPosition.y + 70, 0.2f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = fuTouGo.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f);
        sq.Join(t);

        // The 175-degree chop takes 0.07 s; the axe fades and is destroyed 0.2 s after it ends
        // while the attacker lands 120 forward at its starting y.
        t = fuTouGo.DORotate(new Vector3(0, 0, ro * (175)), 0.07f, RotateMode.WorldAxisAdd).SetEase(Ease.InSine).OnComplete(() =>
        {
            Destroy(fuTouGo.gameObject,0.2f);
            fuTouSprite.DOColor(new Color(1, 1, 1, 0), 0.1f).SetDelay(0.1f);
        });
        sq.Append(t);
        t = fuTouSprite.DOColor(new Color(1, 1, 1, 1), 0.03f);
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 120, 0.06f).SetEase(Ease.InSine);
        sq.Join(t);
        t = img.DOLocalMoveY(img.localPosition.y, 0.06f).SetEase(Ease.InSine);
        sq.Join(t);
        return sq;
    }

    private Sequence NomallQiangAttack(RectTransform img, RectTransform tagImg, int ro)
    {
        // The spear sits at half width and a third of the height, starts transparent, and needs a
        // PkEffect for its sound.
        RectTransform qiangGo = Instantiate(qiang) as RectTransform;
        qiangGo.SetParent(img, false);
        float x = img.sizeDelta.x / 2;
        float y = img.sizeDelta.y / 3;
        qiangGo.anchoredPosition=new Vector3(x,y,0);
        Image qiangImage = qiangGo.GetComponent<Image>();
        qiangImage.color = new Color(1,1,1,0);
        StartCoroutine(qiangGo.GetComponent<PkEffect>().showAudio());
        Sequence sq = DOTween.Sequence();
        // In 0.25 s the attacker pulls back 40 while the spear slides 240 back in its local x.
        Tweener t = img.DOLocalMoveX(img.localPosition.x - 40, 0.25f);
        sq.Append(t);
        t = qiangImage.DOColor(new Color(1, 1, 1, 1), 0.1f);
        sq.Join(t);
        t = qiangGo.DOLocalMoveX(qiangGo.localPosition.x - 240, 0.25f);
        sq.Join(t);
        // After a 0.2 s delay the 30-unit thrust starts, and OnStart spawns qiangEffect at the
        // target's x (offset -ro * 0.2) and the spear's y, turned -ro * 90 on y and destroyed
        // after 0.35 s.
        t = img.DOLocalMoveX(img.localPosition.x + 30, 0.1f).SetDelay(0.2f).OnStart(() =>
        {
            RectTransform moBangGo = Instantiate(qiangEffect) as RectTransform;
            moBangGo.SetParent(skillsView, false);
            moBangGo.position = new Vector3(tagImg.position.x - ro*0.2f, qiangGo.position.y, tagImg.position.z);
            moBangGo.eulerAngles = new Vector3(0, -ro * 90, 0);
            StartCoroutine(moBangGo.GetComponent<PkEffect>().showAudio());
            Destroy(moBangGo.gameObject, 0.35f);
        });
        sq.Append(t);
        t = qiangGo.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f);
        sq.Join(t);
        t = qiangGo.DOLocalMoveX(qiangGo.localPosition.x - 10, 0.1f).OnComplete(() =>
        {
            Destroy(qiangGo.gameObject,0.2f);
        });
        sq.Join(t);
        return sq;
    }

    private Sequence NomallZhuaAttack(RectTransform img,RectTransform tagImg,int conRoat) {
        // The claw is placed at the target, 0.4 up, not on the attacker, and faces y 0 when
        // conRoat is -1 and 180 otherwise.
        RectTransform concreteGo = Instantiate(concrete) as RectTransform;
        concreteGo.SetParent(skillsView, false);
        concreteGo.position = new Vector3(tagImg.position.x,tagImg.position.y+0.4f,tagImg.position.z);
        concreteGo.eulerAngles = new Vector3(0, conRoat == -1 ? 0 : 180, 1);
        Sequence sq = DOTween.Sequence();
        Image concreteImage = concreteGo.GetComponent<Image>();
        // The attacker goes 150 forward and then to 50 forward, both from the start, so it steps
        // in and partly back.
        Tweener t = img.DOLocalMoveX(img.localPosition.x + 150, 0.15f);
        sq.Append(t);
        t = concreteImage.DOColor(new Color(1, 1, 1, 0.9f), 0.1f).SetEase(Ease.Flash);
        sq.Join(t);
        // The claw rises to 1.4 above the target, offset by -conRoat * 0.5, and grows to 1.6; it
        // then drops to 0.4 up in 0.08 s, spawning concreteEffect with x scale conRoat.
        t = concreteGo.DOMove(new Vector3(tagImg.position.x - conRoat *0.5f, tagImg.position.y + 1.4f, tagImg.position.z), 0.15f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = concreteGo.DOScale(new Vector3(1.6f, 1.6f, 1.6f), 0.15f);
        sq.Join(t);
        t = concreteImage.DOColor(new Color(1, 1, 1, 0), 0.02f).SetEase(Ease.Flash).SetDelay(0.06f);
        sq.Append(t);
        t = concreteGo.DOMove(new Vector3(tagImg.position.x, tagImg.position.y + 0.4f, tagImg.position.z), 0.08f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            RectTransform moBangGo = Instantiate(concreteEffect) as RectTransform;
            moBangGo.SetParent(skillsView, false);
            moBangGo.position = new Vector3(tagImg.position.x - conRoat * 0.3f, tagImg.position.y + 0.6f, tagImg.position.z);
            moBangGo.localScale = new Vector3(conRoat, 1, 1);
            StartCoroutine(moBangGo.GetComponent<PkEffect>().showAudio());
            Destroy(moBangGo.gameObject, 0.6f);
        });
        sq.Join(t);
        t = concreteGo.DOScale(new Vector3(1, 1, 1), 0.08f).OnComplete(() =>
        {
            Destroy(concreteGo.gameObject, 0.15f);
        });
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 50, 0.08f).SetEase(Ease.InSine);
        sq.Join(t);
        return sq;
    }

    private Sequence NomallDaoAttack(RectTransform img, RectTransform tagImg, int ro)
    {
        // The blade sits at half width and 60 up and starts transparent.
        RectTransform daoGo = Instantiate(dao) as RectTransform;
        daoGo.SetParent(img, false);
        float x = img.sizeDelta.x / 2;
        daoGo.anchoredPosition = new Vector3(x, 60, 0);
        Image daoSprite = daoGo.GetComponent<Image>();
        daoSprite.color = new Color(1, 1, 1, 0);
        StartCoroutine(daoGo.GetComponent<PkEffect>().showAudio());
        Sequence sq = DOTween.Sequence();
        // When the 40-degree wind-up ends, daoEffect appears at the target and is turned 86.5 on x
        // and ro * 90 + 90 on y, which is 0 for ro -1 and 180 for ro 1.
        Tweener t = daoGo.DORotate(new Vector3(0, 0, ro * (-40)), 0.1f, RotateMode.WorldAxisAdd).SetEase(Ease.OutSine).OnComplete(() =>
        {
            RectTransform moBangGo = Instantiate(daoEffect) as RectTransform;
            moBangGo.SetParent(skillsView, false);
            moBangGo.position = new Vector3(tagImg.position.x - ro * 0.4f, tagImg.position.y - 0.15f, daoGo.position.z);
            moBangGo.eulerAngles = new Vector3(86.5f, ro * 90 + 90, 0);
            StartCoroutine(moBangGo.GetComponent<PkEffect>().showAudio());
            Destroy(moBangGo.gameObject, 0.5f);
        });
        sq.Append(t);
        t = daoSprite.DOColor(new Color(1, 1, 1, 0.7f), 0.1f);
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 40, 0.1f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = img.DOLocalMoveY(img.localPosition.y + 60, 0.1f).SetEase(Ease.OutSine);
        sq.Join(t);
        // The 145-degree slash takes 0.06 s and the attacker lands 120 forward at its starting y;
        // the blade is destroyed 0.2 s after it ends.
        t = daoGo.DORotate(new Vector3(0, 0, ro * (145)), 0.06f, RotateMode.WorldAxisAdd).SetEase(Ease.InSine).OnComplete(() =>
        {
            Destroy(daoGo.gameObject, 0.2f);
            daoSprite.DOColor(new Color(1, 1, 1, 0), 0.1f).SetDelay(0.08f);
        });
        sq.Append(t);
        t = daoSprite.DOColor(new Color(1, 1, 1, 1), 0.04f);
        sq.Join(t);
        t = daoGo.DOScale(new Vector3(1.4f, 1.4f, 14f), 0.06f);
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 120, 0.06f).SetEase(Ease.InSine);
        sq.Join(t);
        t = img.DOLocalMoveY(img.localPosition.y, 0.06f).SetEase(Ease.InSine);
        sq.Join(t);
        return sq;
    }

    private Sequence NomallQuanAttack(RectTransform img, RectTransform tagImg, int ro) {
        // The fist starts 2 * ro beside and 4 above the target, tilted -45 on z and flipped on y
        // for ro 1, and fades in over 0.3 s.
        RectTransform quanGo = Instantiate(quan) as RectTransform;
        quanGo.SetParent(skillsView, false);
        quanGo.position = new Vector3(tagImg.position.x + 2 * ro , tagImg.position.y + 4, tagImg.position.z);
        quanGo.eulerAngles = new Vector3(0, ro == -1 ? 0 : 180, -45);
        Image quanImage = quanGo.GetComponent<Image>();
        quanImage.DOColor(new Color(1, 1, 1, 0.9f), 0.3f);
        StartCoroutine(quanGo.GetComponent<PkEffect>().showAudio());
        Sequence sq = DOTween.Sequence();
        // When the attacker's 1-unit rise ends, the fist drops onto the target, 0.7 up, in 0.1 s,
        // then fades and is destroyed after 0.4 s.
        Tweener t = img.DOMove(new Vector3(img.position.x, img.position.y + 1.0f, img.position.z), 0.2f).OnComplete(() =>
        {
            quanGo.DOMove(new Vector3(tagImg.position.x, tagImg.position.y + 0.7f, tagImg.position.z), 0.1f).SetEase(Ease.InSine).OnComplete(() =>
            {
                quanImage.DOColor(new Color(1, 1, 1, 0), 0.1f).SetDelay(0.05f);
                Destroy(quanGo.gameObject, 0.4f);
            });
        });
        sq.Append(t);
        // The added rotations are -20 * ro and then +30 * ro, a net 10 * ro, with a final shift of
        // -ro * 0.5 from the start x.
        t = img.DORotate(new Vector3(0, 0, ro * (-20)), 0.2f, RotateMode.WorldAxisAdd);
        sq.Join(t);
        t = img.DORotate(new Vector3(0, 0, ro * (30)), 0.1f, RotateMode.WorldAxisAdd).SetEase(Ease.InSine);
        sq.Append(t);
        t = img.DOMove(new Vector3(img.position.x + -ro * 0.5f, img.position.y, img.position.z), 0.1f).SetEase(Ease.InSine);
        sq.Join(t);
        return sq;
    }

    private Sequence NomallMagicAttack(RectTransform img,RectTransform tagImg ,bool isPlayer2,int shanghaiType) {
        // The staff sits at the attacker's full height; ro is 1 for the right side and -1 for the
        // left.
        RectTransform moBangGo = new RectTransform();
        RectTransform moLiBallGo = new RectTransform();
        Sequence sq = DOTween.Sequence();
        moBangGo = Instantiate(moBang) as RectTransform;
        moBangGo.SetParent(img, false);
        float y = img.sizeDelta.y;
        moBangGo.localPosition = new Vector3(0,y,0);
        Image moBangSprite = moBangGo.GetComponent<Image>();
        moBangSprite.color = new Color(1,1,1,0.5f);
        int ro=1;
        if (!isPlayer2)
        {
            ro = -1;
        }
        Tweener t = moBangSprite.DOColor(new Color(1, 1, 1, 1), 0.1f);
        sq.Append(t);
        // When the first swing ends, the ball is made at the staff's point child; the lambdas
        // capture the moLiBallGo variable itself, so the later callbacks use the ball made here.
        t=moBangGo.DORotate(new Vector3(0, 0, -ro * 50), 0.25f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            StartCoroutine(moBangGo.GetComponent<PkEffect>().showAudio());
            moLiBallGo = Instantiate(moLiBall) as RectTransform;
            moLiBallGo.SetParent(moBangGo.Find("point"), false);
            moLiBallGo.position = moBangGo.Find("point").position;
        });
        sq.Join(t);
         t = moBangGo.DOLocalMoveY(moBangGo.localPosition.y-100, 0.25f).SetEase(Ease.OutSine);
        sq.Join(t);
        // When the return swing ends, the ball moves under skillsView and flies to 0.5 above the
        // target in 0.1 s.
        t = moBangGo.DORotate(new Vector3(0, 0, ro * 10), 0.1f).SetEase(Ease.InSine).OnComplete(() =>
        {
            moLiBallGo.SetParent(skillsView, false);
            moLiBallGo.position = moBangGo.Find("point").position;
            moLiBallGo.DOMove(new Vector3(tagImg.position.x, tagImg.position.y + 0.5f, tagImg.position.z), 0.1f).SetEase(Ease.OutSine);
        });
        sq.Append(t);
        t = moBangGo.DORotate(new Vector3(0, 0, ro * 100), 0.1f).SetEase(Ease.OutSine);
        sq.Append(t);
        t = moBangSprite.DOColor(new Color(1, 1, 1, 0), 0.1f).SetDelay(0.1f);
        sq.Join(t);
        t = img.DOMoveY(img.position.y, 0.2f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = img.DOMoveY(img.position.y + 0.1f, 0.2f);
        // The callback at the end of the sequence destroys the staff at once and the ball 0.4 s
        // later.
        sq.AppendCallback(() =>
        {
            Destroy(moBangGo.gameObject);
            Destroy(moLiBallGo.gameObject,0.4f);
        });
        return sq;
    }

    private Sequence NomallRowAttack(RectTransform img,RectTransform tagImg ,bool isPlayer2,int shanghaiType,float runTime) {
        // The bow prefab needs Jian, Point, xian1 and xian2 children; point is read once here and
        // used as the arrow's start.
        RectTransform gongJianGo = Instantiate(gongJian) as RectTransform;
        gongJianGo.SetParent(img, false);
        RectTransform jianGo = gongJianGo.Find("Jian").GetComponent<RectTransform>();
        Image jianSprite = jianGo.GetComponent<Image>();
        Image gongJianGoSprite = gongJianGo.GetComponent<Image>();
        Vector3 point = gongJianGo.Find("Point").position;
        GameObject xian1 = gongJianGo.Find("xian1").gameObject;
        GameObject xian2 = gongJianGo.Find("xian2").gameObject;
        gongJianGo.anchoredPosition=new Vector3( img.sizeDelta.x*0.8f, 0, 0);
        gongJianGoSprite.color = new Color(1, 1, 1, 0);
        jianSprite.color = new Color(1, 1, 1, 0);
        int ro = 1;
        int jianRota = 0;
        if (isPlayer2)
        {
            ro = -1;
            jianRota = 180;
        }
        Sequence sq = DOTween.Sequence();
        Tweener t;
        // sq2 plays on its own beside sq: the bow drops 30 and fades in with the arrow while the
        // attacker steps back 30.
        Sequence sq2 = DOTween.Sequence();
        t = gongJianGo.DOLocalMoveY(gongJianGo.localPosition.y - 30, 0.2f);
        sq2.Append(t);
        t = gongJianGoSprite.DOColor(new Color(1, 1, 1, 1), 0.2f);
        sq2.Join(t);
        t = jianSprite.DOColor(new Color(1, 1, 1, 1), 0.2f);
        sq2.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x - 30, 0.2f);
        sq2.Join(t);
        t = gongJianGo.DORotate(new Vector3(0, 0, ro * 20), 0.3f).OnPlay(() =>
        {
            StartCoroutine(gongJianGo.GetComponent<PkEffect>().showAudio());
        });
        sq.Append(t);
        t = jianGo.DOLocalMoveX(0, 0.3f).OnComplete(() =>
        {
            xian1.SetActive(true);
            xian2.SetActive(true);
        });
        sq.Join(t);
        // After a 0.4 s delay the arrow moves to 80 and is removed, and an arrow effect flies from
        // point to 0.5 above the target in runTime.
        t = jianGo.DOLocalMoveX(80, 0.1f).SetDelay(0.4f).SetEase(Ease.InSine).OnComplete(() =>
        {
            xian1.SetActive(false);
            xian2.SetActive(false);
            Destroy(jianGo.gameObject);
            RectTransform JianEffectGo = Instantiate(jianEffect) as RectTransform;
            JianEffectGo.SetParent(skillsView, false);
            JianEffectGo.position = point;
            // Vector3.Angle gives 0 to 180 and is folded to 0 to 90, then negated when the start
            // is above the target; for example, from (0,1) to (3,0) gives 161.6, then 18.4, then
            // -18.4.
            float y = Vector3.Angle(JianEffectGo.position - tagImg.position, Vector3.right);
            if (y>90)
            {
                y = 180 - y;
            }
            if (JianEffectGo.position.y>tagImg.position.y) {
                y = -y;
            }
            // jianRota 180 mirrors the arrow on y for the right side, with the folded angle on z.
            JianEffectGo.rotation=Quaternion.Euler(0,jianRota,y);
            JianEffectGo.DOMove(new Vector3(tagImg.position.x, tagImg.position.y + 0.5f, tagImg.position.z), runTime).SetEase(Ease.Flash).OnComplete(() =>
            {
                Destroy(JianEffectGo.gameObject, 0.3f);
            });
        });
        sq.Append(t);
        t = gongJianGoSprite.DOColor(new Color(1, 1, 1, 0), 0.15f).SetDelay(0.05f).OnComplete(() =>
        {
            Destroy(gongJianGo.gameObject);
        });
        sq.Append(t);
        // The attacker returns to its start x over runTime while the bow fades and is destroyed.
        t = img.DOLocalMoveX(img.localPosition.x, runTime);
        sq.Join(t);
        return sq;
    }

    public void showActtick(Vector3 tagImg, float wait, bool isRight) {
        // The namalAttick key must be in tempEffectRes; the effect plays its sound and is flipped
        // 180 on y for the right side.
        PkEffect gm = Instantiate(tempEffectRes["namalAttick"]);
        StartCoroutine(gm.showAudio());
        gm.transform.SetParent(skillsView, false);
        gm.transform.position = tagImg;
        if (isRight)
        {
            gm.transform.Rotate(new Vector3(0, 180, 0));
        }
    }

    /// <summary>
    /// 其他的单人技能 伴随的动画
    /// </summary>
    /// <param name="tagetImage"></param>
    /// <param name="effectName"></param>
    /// <param name="isRight"></param>
    public void showDianEffects(RectTransform tagetImage, string effectName, bool isRight)
    {
        StartCoroutine(ieEffect( tagetImage, effectName,isRight));
    }

    private IEnumerator ieEffect(RectTransform tagetImage, string effectName, bool isRight) {
        // A blank or whitespace effect name only logs; otherwise the name must be a key of
        // tempEffectRes.
        if (effectName.Trim() == string.Empty)
        {
            UnityEngine.Debug.Log(effectName + "特效為空");
            yield return 0;
        }
        else
        {
            PkEffect pgm = tempEffectRes[effectName];
            if (pgm == null)
            {
                UnityEngine.Debug.LogWarning("effectError2make");
            }
            else
            {
                PkEffect gm = Instantiate(pgm) as PkEffect;
                StartCoroutine(gm.showAudio());
                gm.transform.SetParent(skillsView, false);
                // The effect is placed at the target's world position under skillsView, and is
                // flipped 180 on y when isRight.
                gm.transform.position = tagetImage.position;
                if (isRight)
                {
                    gm.transform.Rotate(new Vector3(0, 180, 0));
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Maps a 1-based slot to its column: 1-3 give 1, 4-6 give 2 and 7-9 give 3; for example, slot
    /// 5 gives 2, and values of 0 or below give 1.
    /// </summary>
    private int attackLayerNum(int place) {
        if (place <= 3)
        {
            return 1;
        }
        if (place > 3 && place <= 6)
        {
            return 2;
        }
        if (place > 6)
        {
            return 3;
        }
        return 0;
    }
    /// <summary>
    /// 根据类型播放施法动画
    /// </summary>
    /// <param name="img"></param>
    /// <param name="skills"></param>
    /// <param name="bgjdata"></param>
    /// <param name="gjLan"></param>
    /// <param name="gjXue"></param>
    private void goAkAnim(float huiheTime, Transform defaultParent, int shanghaiType, RectTransform img, JsonData skills, int atType, Slider gjLan, Slider gjXue, float shTime, JsonData gjData, RectTransform centerImg, JsonData bgjdata, bool isPlayer2, bool isShanghai, Image tagImg, Slider bgjXue, Slider bgjMofa,int gongJi,string wuQi)
    {
        // Any ishunluan value, not only a particular one, shortens the stop distance, turns off
        // the defender's recoil and flips the side used for deaths in animAk.
        string ishunluan = JHJsonUtils.optionString(gjData, "ishunluan");
        int bgjP = int.Parse(bgjdata[0]["bgjP"].ToString());
        int bgjPlayer = int.Parse(bgjdata[0]["bgjPlayer"].ToString());
        int offsetNum = this.attackLayerNum(bgjP) + attackLayerNum(gongJi);
        float runTime = 0.1f;
        // When bgjPlayer is on the attacker's own side, runTime depends only on the attacker's
        // column (0.1, 0.15 or 0.2); otherwise it depends on the sum of both columns, from 2
        // (0.125) to 6 (0.225).
        if ((isPlayer2 && bgjPlayer!=1) || (!isPlayer2 && bgjPlayer == 1))
        {
            if (attackLayerNum(gongJi)==1)
            {
                runTime = 0.1f;
            }
            if (attackLayerNum(gongJi) == 2)
            {
                runTime = 0.15f;
            }
            if (attackLayerNum(gongJi) == 3)
            {
                runTime = 0.2f;
            }
        }
        else {
            switch (offsetNum)
            {
                case 2:
                    runTime = 0.125f;
                    break;
                case 3:
                    runTime = 0.15f;
                    break;
                case 4:
                    runTime = 0.175f;
                    break;
                case 5:
                    runTime = 0.2f;
                    break;
                case 6:
                    runTime = 0.225f;
                    break;
            }
        }
        // Halved, for example slot 8 against enemy slot 2 gives 3 + 1 = 4, then 0.175, then 0.0875
        // s.
        runTime /= 2;
        // atType 3 moves the attacker to the target; the right side stops 2.5 to the target's
        // right and the left side 2.5 to its left, or 1.5 with ishunluan.
        if (atType == 3)
        {
            float movePositionX=2.5f;
            if (!isPlayer2)
            {
                movePositionX = -2.5f;
                leftAdleList[gongJi - 1].Pause();
            }
            else {
                rightAdleList[gongJi - 1].Pause();
            }
            if (ishunluan != null) {
                if (isPlayer2)
                {
                    movePositionX = 1.5f;
                }
                else {
                    movePositionX = -1.5f;
                }
            }
            Vector3 moveEndPostion=new Vector3(tagImg.rectTransform.position.x + movePositionX, tagImg.rectTransform.position.y, tagImg.rectTransform.position.z);
            int timesMove = 0;
            // Skill types add 1 s to the start delay, dim the background and add an afterimage
            // trail.
            if (shanghaiType != 0)
            {
                timesMove = 1;
                ShowBlackGround(isPlayer2, bgjdata, gongJi);
                // The delay skills.Count * 0.8 + timesMove + huiheTime waits out the passive names
                // from doSkillsStart; for example, 2 passives, a skill type and 0.5 give 3.1 s.
                StartCoroutine(ShowMoveShadow(img.GetComponent<Image>(), skills.Count * 0.8f + timesMove + huiheTime));
            }
            // gongjian and fazhang shoot from the slot, so animAk gets isNear false and a zero
            // offset.
            if (shanghaiType == 0 && wuQi == "gongjian")
            {
                NomallRowAttack(img, tagImg.rectTransform, isPlayer2, shanghaiType, runTime).SetDelay(skills.Count * 0.8f + timesMove + huiheTime).SetEase(Ease.Flash).OnComplete(() =>
                {
                    if (isPlayer2)
                    {
                        rightAdleList[gongJi - 1].Play();
                    }
                    else
                    {
                        leftAdleList[gongJi - 1].Play();
                    }
                    StartCoroutine(animAk(shanghaiType, ishunluan, defaultParent, atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai, tagImg, bgjXue, bgjMofa, gjXue, gjLan, img, shTime, gongJi, false,runTime,0f));
                });
            }
            else if (shanghaiType == 0 && wuQi == "fazhang")
            {
                NomallMagicAttack(img, tagImg.rectTransform, isPlayer2, shanghaiType).SetDelay(skills.Count * 0.8f + timesMove + huiheTime).SetEase(Ease.Flash).OnComplete(() =>
                {
                    if (isPlayer2)
                    {
                        rightAdleList[gongJi - 1].Play();
                    }
                    else
                    {
                        leftAdleList[gongJi - 1].Play();
                    }
                    
                    StartCoroutine(animAk(shanghaiType, ishunluan, defaultParent, atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai, tagImg, bgjXue, bgjMofa, gjXue, gjLan, img, shTime, gongJi, false,runTime,0f));
                });
            }
            else {
                // Other melee moves to moveEndPostion over runTime; on arrival zhuang shows a hit
                // effect, nomalActtick plays, and its completion starts animAk with isNear true
                // and that weapon's offset.
                StartCoroutine(AttackEffect(skills.Count * 0.8f + timesMove + huiheTime, img,false));
                img.transform.DOMove(moveEndPostion, runTime).SetDelay(skills.Count * 0.8f + timesMove + huiheTime).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    float nomallAttaackOffset = 0f;
                    if (shanghaiType == 0 && wuQi == "zhuang")
                    {
                        showActtick(tagImg.rectTransform.position, 0, isPlayer2);
                    }
                    // nowPos is read on arrival, so the small recovery steps below return to the
                    // stop point, not to the slot.
                    Vector3 nowPos = img.transform.localPosition;
                     nomalActtick(img, tagImg.rectTransform, isPlayer2, shanghaiType,wuQi, ref nomallAttaackOffset).SetEase(Ease.Flash).OnComplete(() =>
                    {
                        if (isPlayer2)
                        {
                            rightAdleList[gongJi - 1].Play();
                        }
                        else
                        {
                            leftAdleList[gongJi - 1].Play();
                        }

                        StartCoroutine(animAk(shanghaiType, ishunluan, defaultParent, atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai, tagImg, bgjXue, bgjMofa, gjXue, gjLan, img, shTime, gongJi, true,runTime,nomallAttaackOffset));
                        Sequence sq = DOTween.Sequence();
                        Image sprite = img.GetComponent<Image>();
                        Tweener t = img.DOLocalMoveX(img.localPosition.x - 10, 0.1f).SetEase(Ease.Flash);
                        sq.Append(t);
                        t = img.DOScale(new Vector3(1, 1, 1), 0.1f);
                        sq.Join(t);
                        t = sprite.DOColor(new Color(1, 1, 1, 1), 0.1f);
                        sq.Join(t);
                        t = img.DORotate(new Vector3(0, 0, 0), 0.1f);
                        sq.Join(t);
                        t = img.DOLocalMoveX(nowPos.x, 0.1f).SetEase(Ease.Flash);
                        sq.Append(t);
                        t = img.DOLocalMoveY(nowPos.y, 0.1f).SetEase(Ease.Flash);
                        sq.Join(t);
                    });
                });
            }
        }
        else {
            // Other types fly to 1.5 below animView's centre after an extra 1 s; atType 2 stays
            // put, since moving to its own position in 0 s only serves as the delay, and shows its
            // slot's shadow.
            Vector3 pos = new Vector3(animView.position.x, animView.position.y - 1.5f, animView.position.z);
            if (!isPlayer2)
            {
                leftAdleList[gongJi - 1].Pause();
                if (atType == 2)
                {
                    leftParent.GetChild(gongJi - 1).Find("Shadow").gameObject.SetActive(true);
                }
            }
            else {
                rightAdleList[gongJi - 1].Pause();
                if (atType == 2)
                {
                    rightParent.GetChild(gongJi - 1).Find("Shadow").gameObject.SetActive(true);
                }
            }
            StartCoroutine(ShowMoveShadow(img.GetComponent<Image>(), 1f + skills.Count * 0.8f + huiheTime));
            // atType 2 attaches lengJing and the others attach reXue, at the same time the move
            // starts.
            StartCoroutine(AttackEffect(1f + skills.Count *0.8f + huiheTime,img, atType == 2 ? true : false));
            img.transform.DOMove(atType == 2 ? img.transform.position : pos, 0f).SetDelay(1f + skills.Count * 0.8f + huiheTime).SetEase(Ease.OutSine).OnComplete(() =>
            {
                ShowBlackGround(isPlayer2,bgjdata,gongJi);
                showSkAnim(atType, ref img, gjLan, gjXue, isPlayer2).OnComplete(() =>
                {
                    // atType 1 shows effectField on the side centre here and lowers shTime by 1,
                    // which shortens every later wait in animAk.
                    if (atType == 1)
                    {
                        JsonData efdata = JHJsonUtils.optionJson(gjData, "effectField");
                        if (efdata != null)
                        {
                            showDianEffects(centerImg, efdata.ToString(), isPlayer2);
                            shTime--;
                        }
                    }
                    img.transform.DOScale(1, 0.12f);
                    // After the skill motion the attacker drops 1.3 in 0.15 s, its idle resumes,
                    // and animAk starts.
                    img.transform.DOMove(img.transform.position + Vector3.down * 1.3f, 0.15f).SetEase(Ease.InSine).OnComplete(() =>
                    {
                        if (isPlayer2)
                        {
                            rightAdleList[gongJi - 1].Play();
                        }
                        else
                        {
                            leftAdleList[gongJi - 1].Play();
                        }
                        StartCoroutine(animAk(shanghaiType, ishunluan, defaultParent, atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai, tagImg, bgjXue, bgjMofa, gjXue, gjLan, img, shTime, gongJi, false,runTime,0));
                    });
                });
            });
        }
    }

    private void ShowBlackGround(bool isPlayer2,JsonData bgjdata,int gongJi) {
        // The backdrop dims to 35% alpha in 0.3 s.
        backBg.DOColor(new Color(0, 0, 0, 0.35f), 0.3f);
        for (int i = 0; i < bgjdata.Count; i++)
        {
            // Entries without bgjPlayer "2" use lefts and others use rights; the attacker's own
            // slot on its own side is skipped so it is not pulled out of animView.
            if (bgjdata[i]["bgjPlayer"].ToString() != "2")
            {
                if (!isPlayer2)
                {
                    if (gongJi == int.Parse(bgjdata[i]["bgjP"].ToString()))
                    {
                        continue;
                    }
                    
                }
                // beAttackView's mirror is set for each entry, so the last entry decides it when a
                // target list covers both sides.
                beAttackView.transform.localScale = new Vector3(1, 1, 1);
                Transform beMove = lefts[int.Parse(bgjdata[i]["bgjP"].ToString()) - 1].transform;
                // The old parent is recorded before the move so waitAnimOver can restore it at the
                // same index.
                beAttackOldParent.Add(beMove.parent);
                beAttackTranform.Add(beMove);
                beMove.SetParent(beAttackView);
            }
            else
            {
                if (isPlayer2)
                {
                    if (gongJi == int.Parse(bgjdata[i]["bgjP"].ToString()))
                    {
                        continue;
                    }
                    
                }
                beAttackView.transform.localScale = new Vector3(-1, 1, 1);
                Transform beMove = rights[int.Parse(bgjdata[i]["bgjP"].ToString()) - 1].transform;
                beAttackOldParent.Add(beMove.parent);
                beAttackTranform.Add(beMove);
                beMove.SetParent(beAttackView);
            }
        }
    }

    /// <summary>
    /// After waitTime, mofa true attaches lengJing and false attaches reXue to the attacker at its
    /// position.
    /// </summary>
    private IEnumerator AttackEffect(float waitTime, RectTransform img,bool mofa) {
        if (mofa)
        {
            yield return new WaitForSeconds(waitTime);
            PkEffect gm3 = Instantiate(tempEffectRes["lengJing"]) as PkEffect;
            gm3.transform.SetParent(img, false);
            gm3.transform.position = img.transform.position;
        }
        else {
            yield return new WaitForSeconds(waitTime);
            PkEffect gm2 = Instantiate(tempEffectRes["reXue"]) as PkEffect;
            gm2.transform.SetParent(img, false);
            gm2.transform.position = img.transform.position;
        }
    }

    /// <summary>
    /// 位移：把怪物从老位置oldP移到新位置newP
    /// </summary>
    /// <param name="waitTime"></param>
    /// <param name="weiYi"></param>
    /// <param name="isPlayer2"></param>
    private IEnumerator postionWeiYi(float waitTime, JsonData weiYi, bool isPlayer2) {
        // isPlayer2 true moves a monster on the left side and false on the right; oldP and newP
        // are 1-based slots.
        yield return new WaitForSeconds(waitTime);
        int newP = JHJsonUtils.optionInt(weiYi, "newP");
        int oldP = JHJsonUtils.optionInt(weiYi, "oldP");
        UnityEngine.Debug.Log(oldP + ":" + newP);
        Image tOldImg;
        Image tNewImg;
        JsonData tJson;
        if (isPlayer2) {
            tOldImg = lefts[oldP - 1];
            tNewImg = lefts[newP - 1];
            leftParent.GetChild(oldP - 1).Find("Shadow").gameObject.SetActive(false);
            // The PC list entry moves from key oldP to key newP and its pkPostion field is
            // rewritten, before PC.addMonsToSence gets the updated JSON.
            PC.monsterLeftList[newP] = PC.monsterLeftList[oldP];
            PC.monsterLeftList.Remove(oldP);
            tJson = PC.monsterLeftList[newP];
            tJson["pkPostion"] = newP;
            leftsWuQi[newP - 1] = leftsWuQi[oldP - 1];
        }else{
            tOldImg = rights[oldP - 1];
            tNewImg = rights[newP - 1];
            rightParent.GetChild(oldP - 1).Find("Shadow").gameObject.SetActive(false);
            PC.monsterRightList[newP] = PC.monsterRightList[oldP];
            PC.monsterRightList.Remove(oldP);
            tJson = PC.monsterRightList[newP];
            tJson["pkPostion"] = newP;
            UnityEngine.Debug.Log(rightsWuQi[newP - 1] + ":" + rightsWuQi[oldP - 1]);
            rightsWuQi[newP - 1] = rightsWuQi[oldP - 1];
        }
        PC.addMonsToSence(tJson);
        if (isPlayer2)
        {
            leftsWuQi[newP - 1] = leftsWuQi[oldP - 1];
        }
        else {
            rightsWuQi[newP - 1] = rightsWuQi[oldP - 1];
        }
        // The bars, the jh text, sprite, size and scale are copied from the old slot to the new
        // one so the move shows no change.
        tNewImg.transform.Find("shengming").GetComponent<Slider>().value = tOldImg.transform.Find("shengming").GetComponent<Slider>().value;
        tNewImg.transform.Find("mofa").GetComponent<Slider>().value = tOldImg.transform.Find("mofa").GetComponent<Slider>().value;
        tNewImg.transform.Find("shengming/jh/Text").GetComponent<Text>().text = tOldImg.transform.Find("shengming/jh/Text").GetComponent<Text>().text;
        tNewImg.overrideSprite = tOldImg.overrideSprite;
        tNewImg.rectTransform.sizeDelta = tOldImg.rectTransform.sizeDelta;
        tNewImg.rectTransform.localScale = tOldImg.rectTransform.localScale;
        // The new slot gets its own copy of the buff map and the old one is cleared, so each buff
        // is listed by only one slot.
        tNewImg.GetComponent<BuffModel>().buffs = new Dictionary<string, BuffData>(tOldImg.GetComponent<BuffModel>().buffs);
        tOldImg.GetComponent<BuffModel>().buffs.Clear();
        Transform oldBuffTs = tOldImg.transform.Find("buffs");
        Transform newBuffTs = tNewImg.transform.Find("buffs");
        // SetParent takes the first child out of buffs each time, so childCount falls by one per
        // pass; every child must carry BuffData.
        while (oldBuffTs.childCount > 0) {
            UnityEngine.Debug.Log("11");
            BuffData temp= oldBuffTs.GetChild(0).GetComponent<BuffData>();
            temp.pkPostion = newP;
            temp.transform.SetParent(newBuffTs,false);
        }
        // The old slot is set to deathIcon with its bars hidden, then weiYi plays on the old slot
        // and weiYi2 on the new one.
        tOldImg.overrideSprite = deathIcon;
        tOldImg.transform.Find("LineBg").gameObject.SetActive(false);
        tOldImg.transform.Find("shengming").gameObject.SetActive(false);
        tOldImg.transform.Find("mofa").gameObject.SetActive(false);
        tOldImg.gameObject.SetActive(false);
        showDianEffects(tOldImg.rectTransform, "weiYi", isPlayer2);
        showDianEffects(tNewImg.rectTransform, "weiYi2", isPlayer2);
    }

    /// <summary>
    /// 动画播完了之后 开始检测是否伤害之类   最后要做的是打完一个 检测现有怪是否都命令已绝 来决定是结束战斗还是等待下个怪打了
    /// </summary>
    /// <param name="shangHaiType"></param>
    /// <param name="defaultParent"></param>
    /// <param name="atType"></param>
    /// <param name="gjData"></param>
    /// <param name="centerImg"></param>
    /// <param name="bgjdata"></param>
    /// <param name="isPlayer2"></param>
    /// <param name="isShanghai"></param>
    /// <param name="bgjImg"></param>
    /// <param name="bgjXue"></param>
    /// <param name="bgjMofa"></param>
    /// <param name="gjXue"></param>
    /// <param name="gjLan"></param>
    /// <param name="gonggJiImg"></param>
    /// <param name="shTime"></param>
    /// <param name="gongJi"></param>
    private IEnumerator animAk(int shangHaiType, string ishunluan, Transform defaultParent, int atType, JsonData gjData, RectTransform centerImg, JsonData bgjdata, bool isPlayer2, bool isShanghai, Image bgjImg, Slider bgjXue, Slider bgjMofa, Slider gjXue, Slider gjLan, RectTransform gonggJiImg, float shTime, int gongJi,bool isNear,float runTime,float nomallAttackOffsets=0 ) {
        // waitTGoBack starts at shTime and grows by fixed amounts the first time each optional
        // part appears in any defender entry.
        float waitTGoBack = shTime;
        int showEfAll = JHJsonUtils.optionInt(gjData, "showEfAll");
        JsonData effectField = JHJsonUtils.optionJson(gjData, "effectField");
        // showEfAll 1 plays one effect on the side centre; atType 1 is skipped because goAkAnim
        // already showed it.
        if (effectField != null && showEfAll == 1 && atType != 1)
        {
            showDianEffects(centerImg, effectField.ToString(), isPlayer2);
        }
        int xixuev = JHJsonUtils.optionInt(gjData, "xixueVal");
        // Slots: 0 holds the most bgjArrSks, 1 marks xixue, 2 marks isFuhuo, 3 marks fuHuoArrSk, 4
        // holds the most zhuiJiaData, 5 holds the most siWangSkData and 6 marks weiYiArr; the
        // flags add time once, and the counts add 0.8 s each at the end.
        int[] isWaitsed = new int[7];
        bool gjIsDeath = false;
        for (int i = 0; i < bgjdata.Count; i++)
        {
            int beigongji = int.Parse(bgjdata[i]["bgjP"].ToString());
            Sequence sq = null;
            int bgjPlayer = int.Parse(bgjdata[i]["bgjPlayer"].ToString());
            // Points bgjImg, bgjXue, bgjMofa and sq at this entry's defender, replacing the values
            // passed in.
            getSanghaiPoint(bgjPlayer, isShanghai, beigongji, ref bgjImg, ref bgjXue, ref sq, ref bgjMofa);
            // With showEfAll 0, atType 3 shows effectField on the first defender only, and other
            // types on every defender.
            if (effectField != null && showEfAll == 0 && atType != 1)
            {
                if (atType == 3)
                {
                    if (i == 0)
                    {
                        showDianEffects(bgjImg.rectTransform, effectField.ToString(), isPlayer2);
                    }
                }
                else
                {
                    showDianEffects(bgjImg.rectTransform, effectField.ToString(), isPlayer2);
                }

            }
            // The buff key must exist in each entry; a non-empty object adds one buff to the
            // defender, shown after shTime + 0.5 s.
            JsonData bff = bgjdata[i]["buff"];
            if (bff.Count > 0)
            {
                int bfCount = int.Parse(bff["buffCount"].ToString());
                addBuff(bff["skId"].ToString(), bgjImg.rectTransform,  bff["bfName"].ToString(), bff["buffEff"].ToString(), bfCount, beigongji, 0.5f + shTime);
            }
            // Empty entries and counts below 1 are skipped; mubiao ziji targets the defender and
            // anything else targets the attacker, while beigongji is passed as the slot in both
            // cases.
            JsonData addBuffarr = JHJsonUtils.optionJson(bgjdata[i], "beiGongJiBuff");
            if (addBuffarr != null)
            {
                for (int j = 0; j < addBuffarr.Count; j++)
                {
                    if (addBuffarr[j].Count < 1) {
                        continue;
                    }
                    int bfCount = JHJsonUtils.optionInt(addBuffarr[j], "buffCount");
                    if (bfCount < 1) {
                        continue;
                    }
                    if (addBuffarr[j]["mubiao"].ToString() == "ziji")
                    {
                        addBuff(addBuffarr[j]["skId"].ToString(), bgjImg.rectTransform,  addBuffarr[j]["bfName"].ToString(), addBuffarr[j]["buffEff"].ToString(), bfCount, beigongji, 0.5f + shTime);
                    }
                    else
                    {
                        addBuff(addBuffarr[j]["skId"].ToString(), gonggJiImg, addBuffarr[j]["bfName"].ToString(), addBuffarr[j]["buffEff"].ToString(), bfCount, beigongji, 0.5f + shTime);
                    }
                }
            }
            // Names listed in jianBuffyArr are removed from the defender with deleteRes; an
            // unknown name shows a message and logs instead.
            JsonData buffarr = JHJsonUtils.optionJson(bgjdata[i], "jianBuffyArr");
            if (buffarr != null && buffarr.Count > 0)
            {
                BuffModel model = bgjImg.GetComponent<BuffModel>();
                for (int j = 0; j < buffarr.Count; j++)
                {
                    if (!model.buffs.ContainsKey(buffarr[j].ToString()))
                    {
                        AppGlobal.UM.messageRect.showMessage("BUFF錯誤...4:" + buffarr[j].ToString());
                        UnityEngine.Debug.LogError("BUFF錯誤...4:" + buffarr[j].ToString());
                    }
                    else
                    {
                        BuffData tep = model.buffs[buffarr[j].ToString()];
                        model.buffs.Remove(buffarr[j].ToString());
                        tep.deleteRes();
                    }
                }
            }
            JsonData bgjArrSks = JHJsonUtils.optionJson(bgjdata[i], "bgjArrSks");
            if (bgjArrSks != null &&bgjArrSks.Count > isWaitsed[0])
            {
                isWaitsed[0] = bgjArrSks.Count;
            }
            bool isShowShangHai = true;
            int iszhaohuan = JHJsonUtils.optionInt(bgjdata[i], "isZhaoHuan");
            // isDeth holds the defender's remaining health; it sets the bar and decides the death
            // branch below.
            int bgjxue = int.Parse(bgjdata[i]["isDeth"].ToString());
            triggerBeiDong(gjLan, bgjArrSks, gonggJiImg, bgjImg.rectTransform, bgjMofa, bgjXue, gjXue, ref gjIsDeath, ref isShowShangHai, iszhaohuan, bgjxue, isPlayer2, gongJi,isNear,nomallAttackOffsets);
            int gjHp = int.Parse(bgjdata[i]["gjHp"].ToString());
            // The xixue number only shows on the last entry, delayed 0.5 s plus 0.8 s per reaction
            // of that entry, and sets the attacker's bar to gjHp.
            if (xixuev > 0 && i == bgjdata.Count - 1)
            {
                int bgjSkCount = bgjArrSks != null ? bgjArrSks.Count : 0;
                showShanghai(isPlayer2, xixuev + "", gonggJiImg, gjXue, gjHp, false, false, 0.5f + bgjSkCount* 0.8f,true,isNear,nomallAttackOffsets);
                if (isWaitsed[1] == 0)
                {
                    isWaitsed[1] = 1;
                    waitTGoBack += 0.5f;
                }
            }
            // The mana bars and the attacker's health bar are set at once, before the delayed
            // popups.
            bgjMofa.value = int.Parse(bgjdata[i]["bgjMp"].ToString());
            gjLan.value = int.Parse(gjData["mofa"].ToString());
            gjXue.value = gjHp;
            if (gjData["action"].ToString() == "zengyi")
            {
                isShowShangHai = false;
            }
            bool isbaoji = false;
            if (bgjdata[i]["isbaoji"].ToString() == "1")
            {
                isbaoji = true;
            }
            bool isshanqghai = true;
            if (ishunluan != null) {
                isshanqghai = false;
            }
            if (isShowShangHai)
            {
                // shangHaiType 2 picks the mf number set; isshanqghai false (with ishunluan) turns
                // off the recoil.
                showShanghai(isPlayer2, bgjdata[i]["shanghai"].ToString(), bgjImg.rectTransform, bgjXue, bgjxue, isbaoji, isShanghai, shTime, isshanqghai,false,0f,shangHaiType==2?true:false);
            }
            JsonData zhuiJiaArr = JHJsonUtils.optionJson(bgjdata[i], "zhuiJiaData");
            float alsTIme = 0f;
            if (zhuiJiaArr != null)
            {
                // alsTIme delays this defender's death by 0.8 s per follow-up; check is true only
                // for the first entry with zhuiJiaData, so skill names show once.
                alsTIme = zhuiJiaArr.Count * 0.8f;
                bool check = false;
                if (isWaitsed[4] == 0) {
                    check = true;
                }
                if (isWaitsed[4] < zhuiJiaArr.Count) {
                isWaitsed[4] = zhuiJiaArr.Count;
                }
                StartCoroutine(doZhuiJiaSkills(gonggJiImg, bgjMofa, beigongji, iszhaohuan, bgjImg.rectTransform, isPlayer2, zhuiJiaArr, bgjXue, check, shTime));
            }
            int isfuhuo = JHJsonUtils.optionInt(bgjdata[i], "isFuhuo");
            if (isfuhuo == 1)
            {
                StartCoroutine(goFuHuo(bgjImg, shTime, beigongji, isPlayer2));
                if (isWaitsed[2] == 0)
                {
                    isWaitsed[2] = 1;
                    waitTGoBack += 0.5f;
                }
            }
            float waittt = 0.5f;
            Image sprite = bgjImg.GetComponent<Image>();
            // With ishunluan the side flag is flipped on the isPlayer2 variable itself, so the
            // flip carries over to the later entries and calls in this loop.
            if (bgjxue <= 0)
            {
                if (ishunluan != null)
                {
                    isPlayer2 = isPlayer2 ? false : true;
                }
                setDeath(bgjXue, bgjMofa, sprite, iszhaohuan, shTime + waittt + alsTIme, beigongji, isPlayer2);
            }
            // A revive is scheduled at waitTGoBack + 0.5 + alsTIme, after the 0.7 s added for the
            // first revive, for example 1 + 0.7 + 0.5 = 2.2 s.
            JsonData fhArr = JHJsonUtils.optionJson(bgjdata[i], "fuHuoArrSk");
            if (fhArr != null)
            {
                string fhXue = fhArr["shengming"].ToString();
                string fhMoFa = fhArr["mofa"].ToString();
                if (isWaitsed[3] == 0)
                {
                    isWaitsed[3] = 1;
                    waitTGoBack += 0.7f;
                }
                StartCoroutine(fuhuoAtTime(waitTGoBack + waittt + alsTIme, sprite, fhArr["skName"].ToString(), fhArr["skId"].ToString(), fhXue, bgjXue, bgjMofa, fhMoFa, fhArr["effectField"].ToString(), isPlayer2, beigongji));
            }
            else
            {
                // Without a revive, siWangSkData plays from the defender onto the attacker, using
                // the attacker's bars and AKisZhaoHuan for its death.
                JsonData siwanArr = JHJsonUtils.optionJson(bgjdata[i], "siWangSkData");
                if (siwanArr != null)
                {
                    UnityEngine.Debug.Log(siwanArr.ToJson());
                    bool check = false;
                    if (isWaitsed[5] == 0)
                    {
                        check = true;
                    }
                    if (isWaitsed[5] < siwanArr.Count)
                    {
                        isWaitsed[5] = siwanArr.Count;
                    }
                    int gjzhaoh = JHJsonUtils.optionInt(bgjdata[i], "AKisZhaoHuan");
                    StartCoroutine(doZhuiJiaSkills(bgjImg.rectTransform, gjLan, beigongji, gjzhaoh, gonggJiImg, isPlayer2, siwanArr, gjXue, check, shTime));
                }
            }
            JsonData weiYiArr = JHJsonUtils.optionJson(bgjdata[i], "weiYiArr");
            if (weiYiArr != null)
            {
                if (isWaitsed[6] == 0)
                {
                    isWaitsed[6] = 1;
                    waitTGoBack += 0.2f;
                }
                StartCoroutine(postionWeiYi(waitTGoBack + waittt + alsTIme, weiYiArr, isPlayer2));
            }
        }
        // For example, shTime 1, xixue and two reactions on one defender give 1 + 0.5 + 1.6 + 0.22
        // = 3.32 s before the return.
        waitTGoBack = waitTGoBack + isWaitsed[0] * 0.8f +0.22f+ isWaitsed[4] * 0.8f + isWaitsed[5] * 0.8f;
        // An attacker killed by a counter skips the return move; Death reparents it and raises
        // animOver.
        if (gjIsDeath)
        {
            StartCoroutine(Death(gonggJiImg, defaultParent, gjLan));
            yield break;
        }
        else {
            yield return new WaitForSeconds(waitTGoBack);
            gobackPostion(gonggJiImg, defaultParent.position).OnComplete(() =>
            {
                StartCoroutine(pkOverGoBack(gjXue, gjLan, gonggJiImg, defaultParent, gjData, bgjImg));
            });
        }
    }
    /// <summary>
    /// 伤害处理完毕 回位
    /// </summary>
    /// <param name="gjXue"></param>
    /// <param name="gjLan"></param>
    /// <param name="gonggJiImg"></param>
    /// <param name="defaultParent"></param>
    /// <param name="gjData"></param>
    /// <param name="bgjImg"></param>
    /// <returns></returns>
    private IEnumerator pkOverGoBack(Slider gjXue,Slider gjLan,RectTransform gonggJiImg,Transform defaultParent,JsonData gjData,Image bgjImg) {
        // WaitForSecondsRealtime ignores Time.timeScale, unlike the other waits here.
        yield return new WaitForSecondsRealtime(0.1f);
        gjXue.gameObject.SetActive(true);
        gjLan.gameObject.SetActive(true);
        gonggJiImg.transform.Find("LineBg").gameObject.SetActive(true);
        gjLan.transform.parent.Find("info").gameObject.SetActive(true);
        gonggJiImg.SetParent(defaultParent);
        gonggJiImg.transform.parent.Find("Shadow").gameObject.SetActive(true);
        // waitAnimOver runs up to its first yield at once, so it restores the defenders and
        // empties the lists before the loop below, which then finds nothing.
        StartCoroutine(waitAnimOver(0.1f));
        // jh must be in gjData; its text is shown under the attacker's health slider.
        setjhTxtAnim(gjData["jh"].ToString(), gjXue);
        for (int i = 0; i < beAttackTranform.Count; i++)
        {
            beAttackTranform[i].SetParent(beAttackOldParent[i]);
        }
        beAttackTranform.Clear();
        beAttackOldParent.Clear();
        // The defender's shadow is shown again only if the defender image is still active, since a
        // summoned slot that died stays hidden.
        if (bgjImg.gameObject.activeSelf) {
            bgjImg.transform.parent.Find("Shadow").gameObject.SetActive(true);
        }
        animView.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 0.4f);
    }

    /// <summary>
    /// 展现后续技能 每个0.8秒
    /// </summary>
    /// <param name="gjRect"></param>
    /// <param name="bgjLan"></param>
    /// <param name="beigongji"></param>
    /// <param name="iszhaohuan"></param>
    /// <param name="bakRect"></param>
    /// <param name="isPlayer2"></param>
    /// <param name="zhuiData"></param>
    /// <param name="bgjXue"></param>
    /// <param name="shoSkName"></param>
    /// <param name="shTime"></param>
    /// <returns></returns>
    private IEnumerator doZhuiJiaSkills(RectTransform gjRect, Slider bgjLan, int beigongji, int iszhaohuan, RectTransform bakRect, bool isPlayer2, JsonData zhuiData, Slider bgjXue, bool shoSkName, float shTime) {
        // Each entry waits 0.8 s, after shTime, for example shTime 1 gives 1.8 s and 2.6 s for two
        // entries.
        yield return new WaitForSeconds(shTime);
        for (int i = 0; i < zhuiData.Count; i++)
        {
            yield return new WaitForSeconds(0.8f);
            JsonData tempD = zhuiData[i];
            string ectName = tempD["effectField"].ToString();
            if (shoSkName)
            {
                showSkilName(tempD["skName"].ToString(), tempD["skId"].ToString(), gjRect.position);
            }
            // A missing effect name only logs and the number still shows; the popup uses isDong
            // false, so the target does not recoil.
            if (!tempEffectRes.ContainsKey(ectName ))
            {
                UnityEngine.Debug.LogError(ectName + "無法找到");
            }
            else {
                PkEffect pgm = tempEffectRes[ectName];
                PkEffect gm = Instantiate(pgm) as PkEffect;
                gm.transform.SetParent(skillsView, false);
                gm.transform.position = bakRect.position;
                StartCoroutine(gm.showAudio());
            }
            bool isbaoji = false;
            if (JHJsonUtils.optionInt(tempD, "skBaoJi") == 1)
            {
                isbaoji = true;
            }
            int xueliang = JHJsonUtils.optionInt(tempD, "shengming");
            int shangHaiType = JHJsonUtils.optionInt(tempD,"shType");
            showShanghai(isPlayer2, tempD["shValue"].ToString(), bakRect, bgjXue, xueliang, isbaoji, true,0.2f,false,false,0,shangHaiType==2?true:false);
            // Buff rules match animAk: empty entries and counts below 1 are skipped, ziji targets
            // gjRect, anything else targets bakRect, and the delay is 0.3 s.
            JsonData zhuiBuffArr = tempD["zhuiBuffArr"];
            if (zhuiBuffArr != null && zhuiBuffArr.Count > 0)
            {
                for (int j = 0; j < zhuiBuffArr.Count; j++)
                {
                    if (zhuiBuffArr[j].Count < 1) {
                        continue;
                    }
                    int bfCount = JHJsonUtils.optionInt(zhuiBuffArr[j], "buffCount");
                    if (bfCount < 1) {
                        continue;
                    }
                    if (zhuiBuffArr[j]["mubiao"].ToString() == "ziji")
                    {
                        addBuff(zhuiBuffArr[j]["skId"].ToString(), gjRect,  zhuiBuffArr[j]["bfName"].ToString(), zhuiBuffArr[j]["buffEff"].ToString(), bfCount, beigongji,0.3f);
                    }
                    else
                    {
                        addBuff( zhuiBuffArr[j]["skId"].ToString(), bakRect,  zhuiBuffArr[j]["bfName"].ToString(), zhuiBuffArr[j]["buffEff"].ToString(), bfCount, beigongji, 0.3f);
                    }
                }
            }
            if (xueliang <= 0)
            {
                Image sprit = bakRect.GetComponent<Image>();
                // The death side is the side opposite isPlayer2, matching the isLeft meaning of
                // setDeath.
                setDeath(bgjXue, bgjLan, sprit, iszhaohuan, 0.3f, beigongji, isPlayer2 ? false : true);
            }
        }
    }

    /// <summary>
    /// 攻击方被杀死之后 回到原位并结束动画
    /// </summary>
    /// <param name="Rt"></param>
    /// <param name="T"></param>
    /// <param name="S"></param>
    /// <returns></returns>
    private IEnumerator Death(RectTransform Rt, Transform T, Slider S) {
        // 0.26 s later the attacker goes back under its slot with its bars still hidden, and
        // animOver is raised 1 s after that.
        yield return new WaitForSeconds(0.26f);
        Rt.SetParent(T);
        S.transform.parent.Find("info").gameObject.SetActive(true);
        StartCoroutine(waitAnimOver(1f));
    }
    /// <summary>
    /// 怪物复活
    /// </summary>
    /// <param name="tagImg"></param>
    /// <param name="time"></param>
    /// <param name="bgj"></param>
    /// <param name="isPlayer2"></param>
    /// <returns></returns>
    private IEnumerator goFuHuo(Image tagImg, float time, int bgj, bool isPlayer2) {
        yield return new WaitForSeconds(time);
        tagImg.transform.Find("shengming").gameObject.SetActive(true);
        tagImg.transform.Find("mofa").gameObject.SetActive(true);
        tagImg.transform.Find("LineBg").gameObject.SetActive(true);
        // The slot needs a lostModles entry; the image tweens back to its pkPostion home in 0.2 s.
        Sprite sprite = JhUtils.getMonseterModel(lostModles[tagImg]);
        tagImg.overrideSprite = sprite;
        tagImg.rectTransform.DOMove(pkPostion[tagImg],0.2f);
    }

    /// <summary>
    /// 展现死亡图片
    /// </summary>
    /// <param name="gjxue"></param>
    /// <param name="gjlan"></param>
    /// <param name="temImg"></param>
    /// <param name="iszhaohuan"></param>
    /// <param name="wait"></param>
    /// <param name="pos"></param>
    /// <param name="isLeft"></param>
    public void setDeath(Slider gjxue, Slider gjlan, Image temImg,int iszhaohuan,float wait,int pos,bool isLeft){
        StartCoroutine(setDeathIE(gjxue,gjlan,temImg,iszhaohuan,wait,pos,isLeft));
    }

    private IEnumerator setDeathIE(Slider gjxue, Slider gjlan, Image temImg,int iszhaohuan,float wait,int pos,bool isLeft)
    {
        // After wait the image becomes deathIcon and its LineBg and both sliders are hidden; the
        // image itself stays visible unless iszhaohuan is 1.
        yield return new WaitForSeconds(wait);
        temImg.overrideSprite = deathIcon;
        temImg.transform.Find("LineBg").gameObject.SetActive(false);
        gjxue.gameObject.SetActive(false);
        gjlan.gameObject.SetActive(false);
        if (iszhaohuan == 1)
        {
            temImg.gameObject.SetActive(false);
            // pos is 1-based, and isLeft picks which side's Shadow to hide for a summoned slot.
            if (isLeft)
            {
                leftParent.GetChild(pos - 1).Find("Shadow").gameObject.SetActive(false);
            }
            else {
                rightParent.GetChild(pos - 1).Find("Shadow").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 开始攻击
    /// </summary>
    /// <param name="huiheTime">回合等待时间</param>
    /// <param name="gongji">攻击方序号</param>
    /// <param name="gjData">攻击方数据</param>
    /// <param name="bgjdata">被攻击方数据</param>
    /// <param name="gjIsPlayer2">攻击方是否是玩家2</param>
    public void startAttack(float huiheTime, int gongji, JsonData gjData, JsonData bgjdata, bool gjIsPlayer2 = true)
    {
        RectTransform gjImg = null;
        Image bgjImg = null;
        Slider bgjXue = null;
        Slider bgjMofa = null;
        Slider gjXue;
        Slider gjLan;
        RectTransform centerImg = null;
        // Only the first defender entry sets bgjImg and centerImg here; bgjPlayer 1 means the left
        // side and any other value the right.
        int bgjP = int.Parse(bgjdata[0]["bgjP"].ToString());
        int bgjPlayer = int.Parse(bgjdata[0]["bgjPlayer"].ToString());
        if (bgjPlayer == 1)
        {
            bgjImg = lefts[bgjP - 1];
            centerImg = leftCenterImg;
            bgjXue = leftXueTiaos[bgjP - 1];
            bgjMofa = leftMoTiaos[bgjP - 1];
        }
        else
        {
            bgjImg = rights[bgjP - 1];
            centerImg = rightCentImg;
            bgjXue = rightXueTiaos[bgjP - 1];
            bgjMofa = rightMoTiaos[bgjP - 1];
        }
        string wuQi;
        if (!gjIsPlayer2)
        {
            gjImg = lefts[gongji - 1].rectTransform;
            gjLan = leftMoTiaos[gongji - 1];
            gjXue = leftXueTiaos[gongji - 1];
            wuQi = leftsWuQi[gongji - 1];
        }
        else
        {
            gjLan = rightMoTiaos[gongji - 1];
            gjImg = rights[gongji - 1].rectTransform;
            gjXue = rightXueTiaos[gongji - 1];
            wuQi = rightsWuQi[gongji - 1];
        }
        // The attacker's bars, LineBg, shadow and info are hidden while it is under animView, and
        // pkOverGoBack or Death shows them again.
        gjLan.gameObject.SetActive(false);
        gjXue.gameObject.SetActive(false);
        gjImg.transform.Find("LineBg").gameObject.SetActive(false);
        gjImg.transform.parent.Find("Shadow").gameObject.SetActive(false);
        // The original parent is kept so animAk can send the attacker back to it and reparent it
        // there.
        Transform parent = gjImg.parent;
        if (gjIsPlayer2)
        {
            animView.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            animView.transform.localScale = new Vector3(1, 1, 1);
        }
        gjImg.SetParent(animView);
        gjLan.transform.parent.Find("info").gameObject.SetActive(false);
        // Only mubiao diren draws hits as damage; other targets show numbers without the hit
        // recoil.
        bool isShanghai = true;
        if (gjData["mubiao"].ToString() != "diren")
        {
            isShanghai = false;
        }

        float shTime = 0;
        int shanghaiType = JHJsonUtils.optionInt(gjData, "shanghaiType");
        JsonData skills = gjData["beiGjTji"];
        int atType = int.Parse(gjData["atType"].ToString());
            doSkillsStart(gjImg, gjLan, gjIsPlayer2, skills, huiheTime, gjXue);
            if (shanghaiType != 0)
            {
                // shTime is read only for skill types, with the invariant culture so a decimal
                // point parses the same on every locale; the name appears after the passive names.
                shTime = float.Parse(gjData["shTime"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                StartCoroutine(showSkNameTool(skills.Count * 0.8f + huiheTime, gjImg.position, gjData["skName"].ToString(), gjData["skId"].ToString()));
            }
        // The attacker's mana bar is set to the JSON value before any animation plays.
        gjLan.value = int.Parse(gjData["mofa"].ToString());
        goAkAnim(huiheTime, parent, shanghaiType, gjImg, skills, atType, gjLan, gjXue, shTime, gjData, centerImg, bgjdata, gjIsPlayer2, isShanghai, bgjImg, bgjXue, bgjMofa,gongji,wuQi);
    }

    private void doSkillsStart(RectTransform img, Slider gjLan,bool gjIsPlayer2, JsonData skills, float huiheTime, Slider gjXue) {
        // Each passive plays the beiDong effect at once, while its name appears at huiheTime + 0.8
        // s * index.
        for (int j = 0; j < skills.Count; j++)
        {
            BeiDongEffect(img);
            StartCoroutine(showSkNameTool(j * 0.8f + huiheTime, img.position, skills[j]["name"].ToString(), skills[j]["skId"].ToString()));
        }
    }

    private void setjhTxtAnim(string str,Slider xue) {
        // The jh child's first child must hold a Text; the text scales in from 3 to its current
        // scale over 0.7 s.
        Text mTxt = xue.transform.Find("jh").GetChild(0).GetComponent<Text>();
        mTxt.text = str;
      mTxt.transform.DOScale(3,0.7f).From();
    }
}
