/*
 * Plays the game's intro as a chain of click-advanced steps over one UI hierarchy. Start caches
 * references through InitObject and starts Lv1. Most step coroutines end by handing the next, not
 * yet started, coroutine to SetClick, so one press of diaLogBt starts exactly one step. The steps
 * switch the child groups AnimPart1 to AnimPart5 on and off, swap the shared background sprite
 * from bgList, and fade openEffectImage in and out as a full-screen cover for each switch.
 * Dialogue goes through ChangeTalk, which holds the text in newTalks and shows it half a second
 * later. Parts one to four end in SkipStartAni, which the skip button also calls; part five runs
 * only when AfterLogin is called and ends in Finisth, and both endings activate selectRoleGm and
 * destroy this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MZG_FirstAnim : MonoBehaviour
{

    /// <summary>
    /// Found once in InitObject under "Window/login"; both endings pass it to setActiveForAnim.
    /// </summary>
    GameObject selectRoleGm;
    /// <summary>
    /// Deactivated only by Lv11, just before it hands over to SkipStartAni.
    /// </summary>
    public GameObject pkReLoadClickGm;
    /// <summary>
    /// Wired to SkipStartAni in InitObject, shown by LV9 and hidden by AfterLogin; before LV9 its
    /// visibility is whatever the scene sets.
    /// </summary>
    public Button skipBtn;
    /// <summary>
    /// Full-screen overlay activated at the start of Lv1; its Image alpha is tweened up to cover
    /// each scene switch and down to reveal the new one, and its children Sha, HeCheng, electric,
    /// RainEffect and Zhua are switched on and off by the steps.
    /// </summary>
    public GameObject openEffect;
    /// <summary>
    /// DOFade changes only alpha, so once Lv1Take2 sets this to transparent black, every later fade
    /// to 1 covers the screen in black; before that it keeps the colour set in the scene.
    /// </summary>
    Image openEffectImage;
    Image seaMap;


    Image islandLine;

    /// <summary>
    /// One Image per child of xiBaoBg, in sibling order. Entries 0 to 6 must carry a ParticleSystem
    /// as their first child, because Lv3 and Part2Talk3 read it; entries from 7 up are shown in
    /// LV2; entries 5 and 6 are the pair kept for the merge in Part2Talk3 and Lv5.
    /// </summary>
    Image[] xiBaos;
    Image xiBaoBg;
    Image faZhen;
    Image monImage;//神兽

    Image seaSmall2;

    /// <summary>
    /// Only element 0 is used: each part sets its overrideSprite from bgList and tints its colour.
    /// </summary>
    public Image[] bg;//0#是背景

    CanvasGroup islandCG;

    Image islandMask;

    RectTransform bgTree1;
    RectTransform bgTree2;
    RectTransform bgTree3;
    RectTransform bgTree4;
    RectTransform treeGroupRig;
    RectTransform treeGroupLef;
    RectTransform LeafGroup;//两个叶子组
    public GameObject monFish;
    public GameObject monGient;
    public GameObject monRapid;
    public GameObject monGhost;
    public GameObject monLoong;
    Transform monPlace;
    Image monShadow;
    Image grassBg;
    /// <summary>
    /// Filled from the children named 1 to 4 of AnimPart3/GrassGroup; Lv8 slides them closed and
    /// LV9 swaps the targets within each pair to open them again.
    /// </summary>
    RectTransform[] grass = new RectTransform[4];

    Image[] eyes = new Image[2];

    RectTransform pkBg;

    /// <summary>
    /// Fixed at six slots and filled from the Pk children named 1, 2, and so on up to Pk's child
    /// count, so Pk must have at most six children with those names. PkAnim drives them as three
    /// pairs: 0-1, 2-3 and 4-5.
    /// </summary>
    RectTransform[] pkWuQi = new RectTransform[6];

    ParticleSystem pkFire;
    /// <summary>
    /// Handle of the endless PkAnim loop started by LV9. Lv10 stops it through this handle, and the
    /// click chain always runs LV9 before Lv10.
    /// </summary>
    Coroutine pkAnimtor;

    RectTransform wolf;

    Image p5Shadow;
    Image p5mon1;
    Image p5mon2;
    Transform manEffect;
    ParticleSystem growEffect;
    ParticleSystem growEffect2;

    /// <summary>
    /// Indexed 0 to 3, for parts one, two, four and five in that order, so it needs at least four
    /// sprites.
    /// </summary>
    public Sprite[] bgList;


    public GameObject diaLog;
    Image talkBg;
    Text talkText;
    /// <summary>
    /// The single advance button. SetClick adds one listener for the next step, and ChangeNext
    /// removes all listeners before starting it, so one press cannot start the same step twice.
    /// </summary>
    public Button diaLogBt;

    /// <summary>
    /// Shown while a step waits for a click and hidden as soon as the click is taken.
    /// </summary>
    public GameObject clickEffect;

    GameObject shaEffect;
    GameObject heChengEffect;
    GameObject leafEffect;
    GameObject xiBaoEffect;
    GameObject lightEffect;
    GameObject electricEffect;
    GameObject rainEffect;
    Image zhuaHeng;

    public AudioClip bigThunderAudio;
    public AudioClip fishAudio;
    public AudioClip giantAudio;
    public AudioClip rapidAudio;
    public AudioClip ghostAudio;
    public AudioClip longAudio;
    public AudioClip rainAudio;
    public AudioClip surfAudio;
    public AudioClip part2MusicAudio;

    public AudioClip xibaoBornLightAudio;
    public AudioClip xibaoUpAudio;

    public AudioClip part3Music;
    public AudioClip part4Music;

    public AudioClip pkBlomAudio;
    public AudioClip pkBlomAudio2;
    public AudioClip xiBaoZhuanMonAudio;

    public AudioClip endZhuaAudio;
    public AudioClip showHandAudio;

    public AudioClip windAudio;

    public AudioClip manHandAudio;
    public AudioClip lightAudio1;
    public AudioClip longLightAudio;

    public AudioClip treeAudio;


    /// <summary>
    /// InitObject must run first, because every step reads the references it caches.
    /// </summary>
    void Start()
    {
        InitObject();
        StartFirstAn();
    }

    /// <summary>
    /// Resolves every scene reference by path with transform.Find. If a path does not exist, Find
    /// returns null and the chained GetComponent throws here, so renaming a child in the hierarchy
    /// means changing the matching string.
    /// </summary>
    void InitObject()
    {

        // GameObject.Find only finds active objects, so the login window has to be active in the
        // scene when Start runs.
        selectRoleGm = GameObject.Find("Window/login").transform.Find("selectMonsterNew").gameObject;

        skipBtn.onClick.AddListener(SkipStartAni);
        islandLine = transform.Find("AnimPart1/islandLine").GetComponent<Image>();
        islandCG = transform.Find("AnimPart1/islandImage").GetComponent<CanvasGroup>();
        islandMask = transform.Find("AnimPart1/islandMask").GetComponent<Image>();
        seaMap = transform.Find("AnimPart1/seaMap").GetComponent<Image>();
        xiBaoBg = transform.Find("AnimPart1/xiBaoBg").GetComponent<Image>();
        // Sized from the live child count, so adding or removing children of xiBaoBg shifts which
        // objects the fixed indices in the steps address.
        xiBaos = new Image[xiBaoBg.transform.childCount];
        for (int i = 0; i < xiBaoBg.transform.childCount; i++)
        {
            xiBaos[i] = xiBaoBg.transform.GetChild(i).GetComponent<Image>();
        }
        faZhen = transform.Find("AnimPart1/faZhen").GetComponent<Image>();
        monImage = transform.Find("AnimPart1/monImage").GetComponent<Image>();
        talkBg = diaLog.transform.Find("whiteBg").GetComponent<Image>();
        talkText = diaLog.transform.Find("Walk").GetComponent<Text>();


        treeGroupRig = transform.Find("AnimPart2/OpenAnim/TreeGroupRight").GetComponent<RectTransform>();
        treeGroupLef = transform.Find("AnimPart2/OpenAnim/TreeGroupLeft").GetComponent<RectTransform>();
        bgTree1 = transform.Find("AnimPart2/OpenAnim/TreeLef3").GetComponent<RectTransform>();
        bgTree2 = transform.Find("AnimPart2/OpenAnim/TreeRig3").GetComponent<RectTransform>();
        bgTree3 = transform.Find("AnimPart2/OpenAnim/TreeLef2").GetComponent<RectTransform>();
        bgTree4 = transform.Find("AnimPart2/OpenAnim/TreeRig2").GetComponent<RectTransform>();
        LeafGroup = transform.Find("AnimPart2/OpenAnim/LeafGroup").GetComponent<RectTransform>();
        monPlace = transform.Find("AnimPart2/MonPlace");
        monShadow = monPlace.Find("Shadow").GetComponent<Image>();

        for (int i = 0; i < 4; i++)
        {
            grass[i] = transform.Find("AnimPart3/GrassGroup/" + (i + 1)).GetComponent<RectTransform>();
        }
        for (int i = 0; i < 2; i++)
        {
            eyes[i] = transform.Find("AnimPart3/GrassGroup/BlackBg/eye" + (i + 1)).GetComponent<Image>();
        }
        grassBg = transform.Find("AnimPart3/GrassGroup/BlackBg").GetComponent<Image>();

        pkBg = transform.Find("AnimPart3/PKBg").GetComponent<RectTransform>();
        for(int i = 0;i< transform.Find("AnimPart3/Pk").childCount; i++)
        {
            pkWuQi[i] = transform.Find("AnimPart3/Pk/" + (i+1)).GetComponent<RectTransform>();
        }
        pkFire = transform.Find("AnimPart3/PKFire").GetComponent<ParticleSystem>();

        wolf = transform.Find("AnimPart4/lang").GetComponent<RectTransform>();

        p5Shadow = transform.Find("AnimPart5/P5Shadow").GetComponent<Image>();
         p5mon1 = transform.Find("AnimPart5/mon1").GetComponent<Image>();
         p5mon2= transform.Find("AnimPart5/mon2").GetComponent<Image>();
        manEffect = transform.Find("AnimPart5/ManEffectImage");
        growEffect = transform.Find("AnimPart5/GrowUp").GetComponent<ParticleSystem>();
        growEffect2 = transform.Find("AnimPart5/GrowUp2").GetComponent<ParticleSystem>();


        // heChengEffect is looked up through openEffectImage.transform, which is the same
        // transform as openEffect's, since both belong to one GameObject.
        openEffectImage = openEffect.GetComponent<Image>();
        shaEffect = openEffect.transform.Find("Sha").gameObject;
        heChengEffect = openEffectImage.transform.Find("HeCheng").gameObject;

        electricEffect = openEffect.transform.Find("electric").gameObject;
        rainEffect = openEffect.transform.Find("RainEffect").gameObject;
        zhuaHeng = openEffect.transform.Find("Zhua").GetComponent<Image>();
        
    }

    void StartFirstAn()
    {
        // Starting Lv1 begins the click chain; nothing else here starts Lv1.
        StartCoroutine(Lv1());
    }

    /// <summary>
    /// Opens part one. It sets the background to bgList[0] at full white, fades the overlay out
    /// over 2.3 s, and queues the first line after one second. At 2.05 s (0.05 + 1 + 1) it arms the
    /// click that runs Lv1Take2.
    /// </summary>
    IEnumerator Lv1()
    {
        openEffect.SetActive(true);

        transform.Find("AnimPart1").gameObject.SetActive(true);
        // overrideSprite replaces the displayed sprite without touching Image.sprite; every part
        // swaps bg[0] this way.
        bg[0].overrideSprite = bgList[0];
        bg[0].color = Color.white;


        seaMap.gameObject.SetActive(true);
        AppGlobal.UM.playBackMusic(part2MusicAudio,0.7f);
        yield return new WaitForSeconds(0.05f);

        openEffectImage.DOFade(0, 2.3f);

        yield return new WaitForSeconds(1f);

        ChangeTalk("在古老的澄海遺跡,有一片神秘群島....","vo_pb01_1");
        yield return new WaitForSeconds(1f);
        // Lv1Take2() is passed as an unstarted iterator. An iterator method's body does not run
        // until StartCoroutine steps it, so none of Lv1Take2 executes before the click.
        SetClick(Lv1Take2(), true); 
    }


    IEnumerator Lv1Take2()
    {
        yield return new WaitForSeconds(0.1f);


       

       // The sea map and the outline slide together over 1.5 s. The 1.5 s wait that follows lets
       // both arrive before the outline fades out and the island fades in.
       seaMap.rectTransform.DOLocalMoveY(775, 1.5f);
        islandLine.rectTransform.DOLocalMoveY(-27.9f, 1.5f);

        yield return new WaitForSeconds(1.5f);
        
        islandLine.DOFade(0, 2);
        islandCG.DOFade(1, 2);
        islandMask.DOFade(1, 0.4f);

        // This volume stays at 0.6 for the surf, thunder and rain clips until LV2 sets it back to
        // 1.
        AppGlobal.UM.audioSource.volume = 0.6f;
        AppGlobal.UM.playAudio(surfAudio,false);
        yield return new WaitForSeconds(1.2f);
        ChangeTalk("島嶼中生存著各種不可思議的生物。", "vo_pb01_2");
        // islandAnim runs in parallel and is not awaited; its looping tweens keep going after this
        // step hands over.
        StartCoroutine(islandAnim());
        yield return new WaitForSeconds(4f);
        // The thunder flash inside islandAnim ends about 3.75 s after it starts (one frame, 2.4 s,
        // 0.2 s and 0.15 s of waits, then a 1 s fade), inside this 4 s wait. Only then is the
        // overlay turned transparent black, and from here on every fade of it goes to black.
        openEffectImage.color = new Color(0, 0, 0, 0);

        SetClick(LV2(),true);
    }

    /// <summary>
    /// Gives each of the six season images an endless yo-yo drift computed from its position when
    /// the tween is created. For example, season6 goes from (x, y) to (x+12, y−3) over 1.4 s and
    /// back, while rocking to 3 degrees. After 2.4 s it fires the thunder and rain effects, flashes
    /// the overlay to 0.75 alpha, and reveals loong, which then bobs between its position and local
    /// y 0.
    /// </summary>
    IEnumerator islandAnim()
    {
        yield return null;
        Image[] seasonList = new Image[6];
        for(int i = 0;i<6;i++)
        {
            // Children season1 to season6 of the island group are found by name on each run of
            // this coroutine.
            seasonList[i] = islandCG.transform.Find("season" + (i + 1)).GetComponent<Image>();
        }
        Transform loong = islandCG.transform.Find("loong");

        seasonList[5].rectTransform.DOLocalMove(new Vector3(seasonList[5].rectTransform.localPosition.x + 12, seasonList[5].rectTransform.localPosition.y - 3, seasonList[5].rectTransform.localPosition.z), 1.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        seasonList[5].rectTransform.DORotate(new Vector3(0, 0, 3), 1.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);


        seasonList[4].rectTransform.DOLocalMove(new Vector3(seasonList[4].rectTransform.localPosition.x - 14, seasonList[4].rectTransform.localPosition.y - 2, seasonList[4].rectTransform.localPosition.z), 1.6f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        seasonList[4].rectTransform.DORotate(new Vector3(0, 0, -4), 1.6f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        seasonList[3].rectTransform.DOLocalMove(new Vector3(seasonList[3].rectTransform.localPosition.x + 7, seasonList[3].rectTransform.localPosition.y - 8, seasonList[3].rectTransform.localPosition.z), 1.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

        seasonList[2].rectTransform.DOLocalMove(new Vector3(seasonList[2].rectTransform.localPosition.x + 13, seasonList[2].rectTransform.localPosition.y - 4, seasonList[2].rectTransform.localPosition.z), 1.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

        seasonList[1].rectTransform.DOLocalMove(new Vector3(seasonList[1].rectTransform.localPosition.x + 8, seasonList[1].rectTransform.localPosition.y - 7, seasonList[1].rectTransform.localPosition.z), 1.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

        seasonList[0].rectTransform.DOLocalMoveY(seasonList[0].rectTransform.localPosition.y - 6, 2).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        seasonList[0].rectTransform.DORotate(new Vector3(0, 0, 2), 1.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);



        yield return new WaitForSeconds(2.4f);
        AppGlobal.UM.playAudio(bigThunderAudio, false);
        AppGlobal.UM.playAudio(rainAudio, false);
        electricEffect.SetActive(true);
        rainEffect.SetActive(true);
        // The flash uses the overlay's current colour, because Lv1Take2 has not yet turned it
        // black at this point.
        openEffectImage.DOFade(0.75f, 0.4f);
        yield return new WaitForSeconds(0.2f); 
        loong.gameObject.SetActive(true);
        // DOColor to white tweens from whatever tint and alpha loong has in the scene.
        loong.GetComponent<Image>().DOColor(Color.white,1.2f);
        yield return new WaitForSeconds(0.15f);
        openEffectImage.DOFade(0, 1f);
        loong.DOLocalMoveY(0, 2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        loong.DORotate(new Vector3(0, 0, 3), 2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// Stops emission of the rain and electric systems here but deactivates them only about 2 s
    /// later, so particles already emitted can finish instead of vanishing.
    /// </summary>
    IEnumerator LV2()
    {
        rainEffect.GetComponent<ParticleSystem>().Stop();
        electricEffect.GetComponent<ParticleSystem>().Stop();
        shaEffect.SetActive(true);
        AppGlobal.UM.audioSource.volume = 1;
        AppGlobal.UM.playAudio(windAudio, true);
        yield return new WaitForSeconds(0.5f);
        islandCG.DOFade(0,1f);
        islandMask.DOFade(0, 1.4f);
        xiBaoBg.gameObject.SetActive(true);
        // Alpha starts at 0 so that the DOFade to 1 further down fades the background in.
        xiBaoBg.color = new Color(1, 1, 1, 0);

        ChangeTalk("這片島嶼在26億年前便已存在這里，在此之前，沒有任何生物的蹤跡。", "vo_pb01_3");

        yield return new WaitForSeconds(1.5f);
        // Only children from index 7 up are shown here; 0 to 6 stay hidden for Lv3. Each gets a
        // random fade delay of 0 to 1 s and an endless drift. Random.Range with int arguments
        // excludes the maximum, so the drift offsets run from −10 to 9 units.
        for (int i = 7; i < xiBaoBg.transform.childCount; i++)
        {
            xiBaos[i].gameObject.SetActive(true);
            xiBaos[i].DOFade(0.8f, 0.7f).SetDelay(Random.Range(0f,1f));
            xiBaos[i].rectTransform.DOLocalMove(new Vector3(xiBaos[i].rectTransform.localPosition.x + Random.Range(-10, 10), xiBaos[i].rectTransform.localPosition.y + Random.Range(-10, 10), 0), Random.Range(0.9f, 1.5f)).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        }
        xiBaoBg.DOFade(1, 1f);

        shaEffect.GetComponent<ParticleSystem>().Stop();

        rainEffect.SetActive(false);
        electricEffect.SetActive(false);

        yield return new WaitForSeconds(1.3f);
        SetClick(Lv3(),true);
    }

    /// <summary>
    /// Pops in the first seven images one after another. Each delay is a random 0–0.4 s plus 0.2 s
    /// per index, so index 3 starts between 0.6 and 1.0 s. The same delay goes into the child
    /// particle system's startDelay, so its burst lines up with the scale-in.
    /// </summary>
    IEnumerator Lv3()
    {

        yield return new WaitForSeconds(0.1f);
        ChangeTalk("那時候只存在一種生命，那便是——— <size=45>細胞</size>。", "vo_pb02");


        AppGlobal.UM.playAudio(xibaoBornLightAudio, false);

        for (int i = 0;i<7;i++)
        {
            // The OnComplete lambda runs later, and a for-loop variable is shared across
            // iterations. Capturing i directly would make every callback see 7, so each iteration
            // takes its own copy.
            int item = i;
            float delayTime = Random.Range(0f, 0.4f) + item * 0.2f;
            xiBaos[item].gameObject.SetActive(true);
            xiBaos[item].DOFade(1, 0.7f).SetDelay(delayTime);
            // Scale is zeroed in the same frame the fade is set up, so nothing shows at full size
            // before the OutBack pop.
            xiBaos[item].rectTransform.localScale = Vector3.zero;
            var main = xiBaos[item].rectTransform.GetChild(0).GetComponent<ParticleSystem>().main;
            main.startDelay = delayTime;
            xiBaos[item].rectTransform.GetChild(0).GetComponent<ParticleSystem>().Play();
            // The drift starts only after the pop finishes, so its ±5 offset is measured from the
            // position where the scale-in ended.
            xiBaos[item].rectTransform.DOScale(1, 0.7f).SetEase(Ease.OutBack).SetDelay(delayTime).OnComplete(() =>
            {

                xiBaos[item].rectTransform.DOLocalMove(new Vector3(xiBaos[item].rectTransform.localPosition.x + Random.Range(-5f, 5f), xiBaos[item].rectTransform.localPosition.y + Random.Range(-5f, 5f), xiBaos[item].rectTransform.localPosition.z), Random.Range(1.2f, 1.5f)).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
                xiBaos[item].rectTransform.GetChild(0).GetComponent<ParticleSystem>().Play();
            });

        }
        yield return new WaitForSeconds(3f);

        // This comes three seconds after LV2 stopped its emission, so the sand particles have had
        // time to settle.
        shaEffect.SetActive(false);


        SetClick(Lv4(),true);
    }

    /// <summary>
    /// Advances the narration only; the images keep their drift and particles from Lv3.
    /// </summary>
    IEnumerator Lv4()
    {
        yield return new WaitForSeconds(0.1f);
        ChangeTalk("在漫長的時間演變中，島嶼中的細胞發生了進化，甚至變異。", "vo_pb03");
        yield return new WaitForSeconds(2.5f);

        SetClick(Part2Talk3(),true);
    }

    /// <summary>
    /// Clears the stage down to images 5 and 6. DOKill removes every tween on each RectTransform,
    /// including the endless drifts from LV2 and Lv3, so the new moves are not overridden. Colour
    /// tweens belong to the Image, a different target, and are not killed.
    /// </summary>
    IEnumerator Part2Talk3()
    {
        yield return new WaitForSeconds(0.1f);

        ChangeTalk("這些神秘的細胞會通過不同的組合，進行 <size=45>繁殖</size>、<size=45>合成</size>。", "vo_pb04_1");

        for (int i = 0;i<xiBaos.Length;i++)
        {
            xiBaos[i].rectTransform.DOKill();


            // Images 5 and 6 stay visible, because they are merged in Lv5.
            if (i == 5 || i == 6)
                continue;
            var id = i;
            xiBaos[id].DOFade(0f, 0.5f);
            // Only the first seven have a particle child played in Lv3, so higher indices skip the
            // GetChild(0) lookup.
            if (id < 7)
                xiBaos[id].rectTransform.GetChild(0).GetComponent<ParticleSystem>().Stop();
            // Deactivation waits for the 0.7 s shrink to finish; the 0.5 s fade is done by then.
            xiBaos[id].rectTransform.DOScale(0, 0.7f).SetEase(Ease.InSine).OnComplete(() =>
               {
                   xiBaos[id].gameObject.SetActive(false);
               });
        }
        xiBaoBg.DOFade(0, 0.5f).SetDelay(0.5f);


        // The pair moves to fixed local points 400 units either side of centre. The bob starts in
        // the OnComplete of image 6's move, which has the same 1 s length, so both have arrived
        // first. Each bob swings between local y 0 and a random y in ±6.
        xiBaos[5].rectTransform.DOLocalMove(new Vector3(-400, 0, 0), 1f);
        xiBaos[6].rectTransform.DOLocalMove(new Vector3(400, 0, 0), 1f).OnComplete(() =>
        {
            xiBaos[5].rectTransform.DOLocalMoveY(Random.Range(-6f, 6f), Random.Range(0.9f, 1.4f)).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            xiBaos[6].rectTransform.DOLocalMoveY(Random.Range(-6f, 6f), Random.Range(0.9f, 1.4f)).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        });

        xiBaos[5].rectTransform.DORotate(Vector3.zero, 1f);
        xiBaos[6].rectTransform.DORotate(Vector3.zero, 1f);

        xiBaos[6].rectTransform.DOScale(0.8f, 1f);
        AppGlobal.UM.playAudio(xibaoUpAudio, false);
        yield return new WaitForSeconds(0.4f);
        faZhen.gameObject.SetActive(true);
        // faZhen starts at half scale and half alpha, then grows and fades to full over 1 s.
        faZhen.rectTransform.localScale = new Vector3(0.5f,0.5f,1);
        faZhen.color = new Color(1, 1, 1, 0.5f);
        faZhen.rectTransform.DOScale(1,1f);
        faZhen.DOFade(1, 1);

        yield return new WaitForSeconds(2f);
        SetClick(Lv5(),true);
    }

    /// <summary>
    /// Slides images 5 and 6 to x 0 over 0.8 s; when they meet, it hides both and shows monImage in
    /// their place. Only X is tweened, so their Y bob from Part2Talk3 carries on during the slide.
    /// </summary>
    IEnumerator Lv5()
    {
        yield return new WaitForSeconds(0.1f);
        ChangeTalk("從而產生更為神奇的生物，并且不同的生物，會有著各自不同的特殊 <size=45>能力</size> 。", "vo_pb04_2");


        xiBaos[5].rectTransform.DOLocalMoveX(0, 0.8f);
        xiBaos[6].rectTransform.DOLocalMoveX(0, 0.8f);


        yield return new WaitForSeconds(0.8f);
        AppGlobal.UM.playAudio(xiBaoZhuanMonAudio, false);
        xiBaos[5].gameObject.SetActive(false);
        xiBaos[6].gameObject.SetActive(false);

        monImage.gameObject.SetActive(true);
        faZhen.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
        monImage.rectTransform.DOScale(1,0.45f);
        // Alpha is reset to 0 in the same frame the scale tween starts, so the 0.45 s grow and
        // fade run together. The bob and particles start only once the fade completes.
        monImage.color = new Color(1,1,1,0);
        monImage.DOFade(1, 0.45f).OnComplete(()=>
        {
            monImage.rectTransform.DOLocalMoveY(monImage.rectTransform.localPosition.y + 10, 1.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            monImage.rectTransform.GetChild(0).GetComponent<ParticleSystem>().Play();
        });
        heChengEffect.SetActive(true);


        yield return new WaitForSeconds(2f);
        SetClick(Lv6(),true);
    }

    /// <summary>
    /// Moves to part two under a 1 s fade to black. AnimPart1 is switched off and AnimPart2 on
    /// while the screen is covered. The background becomes bgList[1] dimmed to 30 % grey and is
    /// brightened to white over 1.5 s later. The tree, leaf and creature animations start in
    /// parallel.
    /// </summary>
    IEnumerator Lv6()
    {

        openEffectImage.DOFade(1, 1);
        monImage.rectTransform.GetChild(0).GetComponent<ParticleSystem>().Stop();
        heChengEffect.SetActive(false);
        yield return new WaitForSeconds(1f);
        transform.Find("AnimPart1").gameObject.SetActive(false);
        transform.Find("AnimPart2").gameObject.SetActive(true);

        bg[0].overrideSprite = bgList[1];

        bg[0].color = new Color(0.3f, 0.3f, 0.3f, 1f);

        openEffectImage.DOFade(0, 1);

        
        yield return new WaitForSeconds(0.3f);
        AppGlobal.UM.playAudio(treeAudio, false);
        ChangeTalk("幾萬年來，這些生物就一直生活在島上的山谷密林深處。", "vo_pb04_3");
        // isRig −1 sends the left group toward negative x, and 1 sends the right group toward
        // positive x.
        StartCoroutine(TreeAnim(treeGroupLef, -1));
        StartCoroutine(TreeAnim(treeGroupRig, 1));
        StartCoroutine(LeafAnim());
        yield return new WaitForSeconds(2.5f);
        bg[0].DOColor(Color.white, 1.5f);
        BgTreesMove();

        yield return new WaitForSeconds(0.5f);
        monPlace.gameObject.SetActive(true);
        monShadow.DOFade(0.7f, 0.5f);

        // Started without waiting; Lv7 later finds the fish copy it creates by name and destroys
        // it.
        StartCoroutine(monFishAnim());


        yield return new WaitForSeconds(2f);
        SetClick(Lv7(),true);
    }

    /// <summary>
    /// Snaps the four background trees to fixed start points before tweening, so the outward move
    /// always begins from the same place. Trees 1 and 2 go from x ±318 to ±545 and down 51 over 1
    /// s; trees 3 and 4 go from x ±422 to ±470 over 1.3 s.
    /// </summary>
    void BgTreesMove()
    {
        bgTree1.localPosition = new Vector3(-318,0,0);
        bgTree2.localPosition = new Vector3(318, 0, 0);
        bgTree3.localPosition = new Vector3(-422, -9, 0);
        bgTree4.localPosition = new Vector3(422,-9, 0);

        bgTree1.DOLocalMove(new Vector3(-545, -51,0),1f);
        bgTree2.DOLocalMove(new Vector3(545, -51, 0), 1f);

        bgTree3.DOLocalMoveX(-470, 1.3f);
        bgTree4.DOLocalMoveX(470, 1.3f);
    }

    /// <summary>
    /// Reads the children in reverse, so leaf1 is the last child. Leaves leave in pairs every 0.6
    /// s, sliding to x ±1380 over 1.2 s. The OnComplete reset sends each leaf to the back of the
    /// draw order and back to anchored (1, 1) for its next pass. The second pass of leaf3 and leaf4
    /// has no reset, and leaf1 and leaf2 end their third pass, starting at 2.4 s, resting at ±860.
    /// </summary>
    IEnumerator LeafAnim()
    {
        var leaf1 = LeafGroup.GetChild(3).GetComponent<RectTransform>();
        var leaf2 = LeafGroup.GetChild(2).GetComponent<RectTransform>();
        var leaf3 = LeafGroup.GetChild(1).GetComponent<RectTransform>();
        var leaf4 = LeafGroup.GetChild(0).GetComponent<RectTransform>();
        float moveTime = 1.2f;
        float partTime = 0.6f;
        yield return new WaitForSeconds(0);
        leaf1.DOLocalMoveX(-1380, moveTime).SetEase(Ease.InSine).OnComplete(()=>
        {
            leaf1.SetAsFirstSibling();
            // Vector3.one converts to the Vector2 (1, 1) for anchoredPosition; z is dropped.
            leaf1.anchoredPosition = Vector3.one;
        });
        leaf2.DOLocalMoveX(1380, moveTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            leaf2.SetAsFirstSibling();
            leaf2.anchoredPosition = Vector3.one;
        });

        yield return new WaitForSeconds(partTime);

        leaf3.DOLocalMoveX(-1380, moveTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            leaf3.SetAsFirstSibling();
            leaf3.anchoredPosition = Vector3.one;
        });
        leaf4.DOLocalMoveX(1380, moveTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            leaf4.SetAsFirstSibling();
            leaf4.anchoredPosition = Vector3.one;
        });


        yield return new WaitForSeconds(partTime);

        leaf1.DOLocalMoveX(-1380, moveTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            leaf1.SetAsFirstSibling();
            leaf1.anchoredPosition = Vector3.one;
        });
        leaf2.DOLocalMoveX(1380, moveTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            leaf2.SetAsFirstSibling();
            leaf2.anchoredPosition = Vector3.one;
        });

        yield return new WaitForSeconds(partTime);

        leaf3.DOLocalMoveX(-1380, moveTime).SetEase(Ease.InSine);
        leaf4.DOLocalMoveX(1380, moveTime).SetEase(Ease.InSine);


        yield return new WaitForSeconds(partTime);

        leaf1.DOLocalMoveX(-860, moveTime).SetEase(Ease.OutSine);
        leaf2.DOLocalMoveX(860, moveTime).SetEase(Ease.OutSine);
        
    }

    /// <summary>
    /// Runs the four trees of one side through two passes each, staggered by partTime 0.35 s. In
    /// each pass a tree grows to 1.3 and slides to x ±1080 (the Big ones) or ±1052 (the Sma ones).
    /// OnComplete then hides it, puts it at x ±150, sends it to the back and resets its scale,
    /// ready to fade in for the next pass.
    /// </summary>
    IEnumerator TreeAnim(Transform group, int isRig)
    {
        var tree1 = group.Find("TreeBig").GetComponent<RectTransform>();
        var tree2 = group.Find("TreeSma").GetComponent<RectTransform>();

        var tree3 = group.Find("TreeBig2").GetComponent<RectTransform>();

        var tree4 = group.Find("TreeSma2").GetComponent<RectTransform>();

        // With isRig = −1 the reset point is (−150, 0); with 1 it is (150, 0).
        Vector3 picZero = new Vector3(isRig * 150, 0, 0);
        float partTime = 0.35f;
        float moveTime = 0.85f;
        yield return new WaitForSeconds(0);

        tree1.DOScale(1.3f, 0.6f).SetEase(Ease.InSine);
        tree1.DOLocalMoveX(isRig * 1080, 0.6f).SetEase(Ease.InSine).OnComplete(() =>
        {
            tree1.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            tree1.anchoredPosition = picZero;
            tree1.SetAsFirstSibling();
            tree1.localScale = Vector3.one;
        });


        tree2.DOScale(1.3f, moveTime).SetEase(Ease.InSine);
        tree2.DOLocalMoveX(isRig * 1052, moveTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            tree2.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            tree2.anchoredPosition = picZero;
            tree2.SetAsFirstSibling();
            tree2.localScale = Vector3.one;
        });


        tree3.GetComponent<Image>().DOFade(1, partTime);


        yield return new WaitForSeconds(partTime);
        tree3.DOScale(1.3f, moveTime).SetEase(Ease.InSine);
        tree3.DOLocalMoveX(isRig * 1080, moveTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            tree3.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            tree3.anchoredPosition = picZero;
            tree3.SetAsFirstSibling();
            tree3.localScale = Vector3.one;
        });


        tree4.GetComponent<Image>().DOFade(1, partTime);


        yield return new WaitForSeconds(partTime);

        tree4.DOScale(1.3f, moveTime).SetEase(Ease.InSine);
        tree4.DOLocalMoveX(isRig*1052, moveTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            tree4.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            tree4.anchoredPosition = picZero;
            tree4.SetAsFirstSibling();
            tree4.localScale = Vector3.one;
        });


        // Timing example: tree1's first 0.6 s slide ends at 0.6 s, and this fade-in starts at 0.7
        // s, so the reset has already happened when it reappears. Likewise tree2's 0.85 s slide
        // ends at 0.85 s, before its fade-in at 1.05 s.
        tree1.GetComponent<Image>().DOFade(1, partTime);

        yield return new WaitForSeconds(partTime);

        tree1.DOScale(1.3f, moveTime).SetEase(Ease.InSine);
        tree1.DOLocalMoveX(isRig*1080, moveTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            tree1.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            tree1.anchoredPosition = picZero;
            tree1.SetAsFirstSibling();
            tree1.localScale = Vector3.one;
        });

        tree2.GetComponent<Image>().DOFade(1, partTime);

        yield return new WaitForSeconds(partTime);
        tree2.DOScale(1.3f, moveTime).SetEase(Ease.InSine);
        tree2.DOLocalMoveX(isRig*1052, moveTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            tree2.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            tree2.anchoredPosition = picZero;
            tree2.SetAsFirstSibling();
            tree2.localScale = Vector3.one;
        });


        tree3.GetComponent<Image>().DOFade(1, partTime);
        yield return new WaitForSeconds(partTime);

        tree3.DOScale(1.3f, moveTime).SetEase(Ease.InSine);
        tree3.DOLocalMoveX(isRig*1080, moveTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            tree3.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            tree3.anchoredPosition = picZero;
            tree3.SetAsFirstSibling();
            tree3.localScale = Vector3.one;
        });


        tree4.GetComponent<Image>().DOFade(1, partTime);

        yield return new WaitForSeconds(partTime);

        tree4.DOScale(1.3f, moveTime).SetEase(Ease.InSine);
        tree4.DOLocalMoveX(isRig*1052, moveTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            tree4.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            tree4.anchoredPosition = picZero;
            tree4.SetAsFirstSibling();
            tree4.localScale = Vector3.one;
        });
    }

    /// <summary>
    /// Spawns a copy of monFish under monPlace and fades it in over 0.5 s. It then plays the sound,
    /// starts an endless 6-unit bob, and bobs the effect image to local y 190. The arm and palm
    /// rotate to zero first; when the palm arrives, both switch to endless yo-yo rotations. The
    /// copy is left in place here.
    /// </summary>
    IEnumerator monFishAnim()
    {
        yield return new WaitForSeconds(0);
        GameObject fishGo = Instantiate(monFish, monPlace);
        var CG = fishGo.GetComponent<CanvasGroup>();
        CG.alpha = 0;
        CG.DOFade(1, 0.5f);
        yield return new WaitForSeconds(0.5f);
        AppGlobal.UM.playAudio(fishAudio,false);

        fishGo.transform.DOLocalMoveY(fishGo.transform.localPosition.y + 6, 1.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

        fishGo.transform.Find("Body/Arm").DORotate(Vector3.zero, 1f).SetEase(Ease.InOutSine);
        fishGo.transform.Find("EffectImage").DOLocalMoveY(190, 1.2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        fishGo.transform.Find("EffectImage").GetComponent<Image>().DOFade(1, 1);
        fishGo.transform.Find("Body/Arm/Palm").DORotate(Vector3.zero, 1.2f).SetEase(Ease.InOutSine).OnComplete(()=>
        {
            fishGo.transform.Find("Body/Arm/Palm").DORotate(new Vector3(0, 0, -25), 1.2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            fishGo.transform.Find("Body/Arm").DORotate(new Vector3(0, 0, -5), 1.2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        });

      
    }


    /// <summary>
    /// Removes the fish copy by name, then plays the four other creatures one after another.
    /// Instantiate names each copy with a (Clone) suffix, so these lookups work only while the
    /// prefab in monFish is named MonFish. The creatures start 0, 3, 5.7 and 8.65 s in, spaced to
    /// fit each one's run.
    /// </summary>
    IEnumerator Lv7()
    {
        if (monPlace.Find("MonFish(Clone)").gameObject != null)
        {
            monPlace.Find("MonFish(Clone)").GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(() =>
          {
              Destroy(monPlace.Find("MonFish(Clone)").gameObject);
          });
        }


        yield return new WaitForSeconds(0.2f);
        ChangeTalk("他們不會生病，不會衰老。生存和死亡，對于他們來說都只是一個輪回。", "vo_pb05_1");
        
        // monGiantAnim runs about 3 s before destroying its copy: waits of 1, 0.1, 0.1, 0.8 and
        // 0.5 s, then a 0.5 s fade-out. This 3 s wait matches that length.
        StartCoroutine(monGiantAnim());
        yield return new WaitForSeconds(3f);
        StartCoroutine(monRapidAnim());
        yield return new WaitForSeconds(2.7f);
        StartCoroutine(monGhostAnim());
        yield return new WaitForSeconds(2.95f);
        StartCoroutine(monLongAnim());
        yield return new WaitForSeconds(3.5f);
        SetClick(Lv8(),true);
    }

    /// <summary>
    /// Spawns the giant, hides its four stones, fades it in and starts its breathing scale. It then
    /// throws the stones: each fades in, flies to a first point over 0.2 s, and on arrival fades
    /// out while flying on to a second point.
    /// </summary>
    IEnumerator monGiantAnim()
    {
        var gientGo = Instantiate(monGient, monPlace);
        var CG = gientGo.GetComponent<CanvasGroup>();
        CG.alpha = 0;

        yield return new WaitForSeconds(0);
        // Stones are found by the names Stone1 to Stone4 and made fully transparent, so they stay
        // hidden until thrown.
        Transform[] stoneList = new Transform[4];
        for(int i = 0;i<4;i++)
        {
            stoneList[i] = gientGo.transform.Find("Stone" + (i+1));
            stoneList[i].GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }

        CG.DOFade(1, 0.5f);
        gientGo.transform.Find("Body").DOScaleY(1.03f, 1.2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

        yield return new WaitForSeconds(1f);

        AppGlobal.UM.playAudio(giantAudio,false);

        gientGo.transform.Find("Body/EffectImage").GetComponent<Image>().DOFade(1, 0.2f);
        stoneList[0].GetComponent<Image>().DOFade(1, 0.1f);
        stoneList[0].DOLocalMove(new Vector3(209.5f, 18, 0), 0.2f).SetEase(Ease.InSine).OnComplete(()=>
        {
            stoneList[0].GetComponent<Image>().DOFade(0, 0.1f).SetDelay(0.1f);
            stoneList[0].DOLocalMove(new Vector3(366f, 278.5f, 0), 0.2f);
        });
        yield return new WaitForSeconds(0.1f);

        AppGlobal.UM.playAudio(giantAudio, false);
        stoneList[1].GetComponent<Image>().DOFade(1, 0.1f);
        stoneList[1].DOLocalMove(new Vector3(112.5f, 196.5f, 0), 0.2f).SetEase(Ease.InSine).OnComplete(() =>
           {
               stoneList[1].GetComponent<Image>().DOFade(0, 0.1f).SetDelay(0.1f);
               stoneList[1].DOLocalMove(new Vector3(459f,161f, 0), 0.2f);
           });

        stoneList[2].GetComponent<Image>().DOFade(1, 0.1f);
        stoneList[2].DOLocalMove(new Vector3(-162f, 233f, 0), 0.2f).SetEase(Ease.InSine).OnComplete(() =>
        {
            stoneList[2].GetComponent<Image>().DOFade(0, 0.1f).SetDelay(0.1f);
            stoneList[2].DOLocalMove(new Vector3(-8f, 386f, 0), 0.2f);
        });


        yield return new WaitForSeconds(0.1f);
        stoneList[3].GetComponent<Image>().DOFade(1, 0.1f);
        stoneList[3].DOLocalMove(new Vector3(-267, 10f, 0), 0.2f).SetEase(Ease.InSine).OnComplete(() =>
        {
            stoneList[3].GetComponent<Image>().DOFade(0, 0.1f).SetDelay(0.1f);
            stoneList[3].DOLocalMove(new Vector3(-487, 180, 0), 0.2f);
        });


        yield return new WaitForSeconds(0.8f);
        gientGo.transform.Find("Body/EffectImage").GetComponent<Image>().DOFade(0, 0.5f);

        yield return new WaitForSeconds(0.5f);

        // Destroy runs in the fade's completion, so the copy remains until it is invisible.
        CG.DOFade(0, 0.5f).OnComplete(() =>
        {
            Destroy(gientGo);
        });
    }

    /// <summary>
    /// Arm, forearm and palm wind up over 0.8 s, then snap back in 0.15 s with the sound and an
    /// effect flash (0.25 s in, 0.3 s out), then settle. The fade-out starts 2.45 s after spawning
    /// (0.6 + 0.8 + 0.2 + 0.85), and the copy is destroyed on completion.
    /// </summary>
    IEnumerator monRapidAnim()
    {
        var rapidGo = Instantiate(monRapid, monPlace);
        var CG = rapidGo.GetComponent<CanvasGroup>();
        CG.alpha = 0;
        CG.DOFade(1, 0.5f);

        RectTransform arm = rapidGo.transform.Find("Arm").GetComponent<RectTransform>();
        RectTransform armSmall = rapidGo.transform.Find("Arm/ArmSmall").GetComponent<RectTransform>();
        RectTransform plam = rapidGo.transform.Find("Arm/ArmSmall/Plam").GetComponent<RectTransform>();
        Image effectimg = rapidGo.transform.Find("EffectImage").GetComponent<Image>();
        RectTransform body = rapidGo.transform.Find("Body").GetComponent<RectTransform>();

        body.DOScaleY(1.035f, 1.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

        arm.DOLocalMoveY(65, 1.5f).SetDelay(0.1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

        yield return new WaitForSeconds(0.6f);
        arm.DOLocalRotate(new Vector3(0, 0, 70), 0.8f);
        armSmall.DOLocalRotate(new Vector3(0, 0, 30), 0.8f);
        plam.DOLocalRotate(new Vector3(0, 0, 25), 0.8f);

        yield return new WaitForSeconds(0.8f);
        arm.DOLocalRotate(new Vector3(0, 0, -30), 0.15f).SetEase(Ease.InSine);
        armSmall.DOLocalRotate(new Vector3(0, 0, -5), 0.15f).SetEase(Ease.InSine);
        plam.DOLocalRotate(new Vector3(0, 0, -10), 0.15f).SetEase(Ease.InSine);
        AppGlobal.UM.playAudio(rapidAudio, false);
        effectimg.DOFade(1, 0.25f).SetEase(Ease.InSine).OnComplete(()=>
        {
            effectimg.DOFade(0, 0.3f);
        });
        yield return new WaitForSeconds(0.2f);
        arm.DOLocalRotate(new Vector3(0, 0, 0), 0.8f);
        armSmall.DOLocalRotate(new Vector3(0, 0, 30), 0.8f);
        plam.DOLocalRotate(new Vector3(0, 0, 10), 0.8f);
        yield return new WaitForSeconds(0.85f);
        CG.DOFade(0, 0.5f).OnComplete(()=>
        {
            Destroy(rapidGo);
        });
    }


    /// <summary>
    /// Bobs the ghost copy to local y 60 and swings both arms to a start angle, then into opposite
    /// endless yo-yos. It fades in four effect images; three keep stretching at periods of 0.6, 0.7
    /// and 0.8 s, so they drift out of step. Fade-out begins 2.5 s after spawning.
    /// </summary>
    IEnumerator monGhostAnim()
    {
        var ghostGo = Instantiate(monGhost, monPlace);
        var CG = ghostGo.GetComponent<CanvasGroup>();
        CG.alpha = 0;
        CG.DOFade(1, 0.5f);

        RectTransform leftArm = ghostGo.transform.Find("LeftArm").GetComponent<RectTransform>();
        RectTransform rightArm = ghostGo.transform.Find("RightArm").GetComponent<RectTransform>();

        Image[] effectimgs = new Image[4];
        for (int i = 0;i<4;i++)
        {
            effectimgs[i] = ghostGo.transform.Find("EffectImage"+(i+1)).GetComponent<Image>();
        }


        ghostGo.transform.DOLocalMoveY(60, 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

        yield return new WaitForSeconds(0.7f);
        AppGlobal.UM.playAudio(ghostAudio, false);
        leftArm.DOLocalRotate(new Vector3(0, 0, -5), 0.5f).OnComplete(()=>
        {
            leftArm.DOLocalRotate(new Vector3(0, 0, 10), 0.9f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        });
        rightArm.DOLocalRotate(new Vector3(0, 0, 5), 0.5f).OnComplete(() =>
         {
             rightArm.DOLocalRotate(new Vector3(0, 0, -10), 0.9f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
         });


        effectimgs[0].DOFade(1, 0.5f);

        yield return new WaitForSeconds(0.1f);

        effectimgs[1].DOFade(1, 0.45f);
        effectimgs[2].DOFade(1, 0.45f);
        effectimgs[3].DOFade(1, 0.45f);

        effectimgs[1].rectTransform.DOScaleY(1.1f, 0.6f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        effectimgs[2].rectTransform.DOScaleY(1.08f, 0.7f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        effectimgs[3].rectTransform.DOScaleY(1.06f, 0.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);


        yield return new WaitForSeconds(1.7f);
        CG.DOFade(0, 0.5f).OnComplete(()=>
        {
            Destroy(ghostGo);
        });
    }


    /// <summary>
    /// The last creature of Lv7. Unlike the others it never fades or destroys its copy; Lv8
    /// destroys it by name. It also widens monShadow to 1.5 in x. The arm chain winds up over 0.7
    /// s, snaps back with Ease.Flash over 0.4 s, then settles into endless yo-yo motion, and the
    /// fire child is switched on.
    /// </summary>
    IEnumerator monLongAnim()
    {
        var longGo = Instantiate(monLoong, monPlace);
        var CG = longGo.GetComponent<CanvasGroup>();
        CG.alpha = 0;
        CG.DOFade(1, 0.5f);

        monShadow.rectTransform.DOScaleX(1.5f, 0.6f);
        RectTransform arm = longGo.transform.Find("Arm").GetComponent<RectTransform>();
        RectTransform armSmall = longGo.transform.Find("Arm/ArmSmall").GetComponent<RectTransform>();
        RectTransform head = longGo.transform.Find("Arm/ArmSmall/Head").GetComponent<RectTransform>();
        RectTransform chin = longGo.transform.Find("Arm/ArmSmall/Head/chin").GetComponent<RectTransform>();
        RectTransform body = longGo.transform.Find("Body").GetComponent<RectTransform>();
        var effect = longGo.transform.Find("Arm/ArmSmall/Head/fire").gameObject;
        body.DOScaleY(1.03f, 1.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        arm.DOLocalMoveY(107f, 1.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

        yield return new WaitForSeconds(0.7f);
        arm.DOLocalRotate(new Vector3(0, 0, 20), 0.7f);
        armSmall.DOLocalRotate(new Vector3(0, 0, 10), 0.7f);
        head.DOLocalRotate(new Vector3(0, 0, -20), 0.7f);
        chin.DOLocalRotate(new Vector3(0, 0, 40), 0.7f);

        yield return new WaitForSeconds(0.74f);
        AppGlobal.UM.playAudio(longAudio, false);

        arm.DOLocalRotate(new Vector3(0, 0, 0), 0.4f).SetEase(Ease.Flash);
        armSmall.DOLocalRotate(new Vector3(0, 0, 0), 0.4f).SetEase(Ease.Flash);

        head.DOLocalRotate(new Vector3(0, 0, -5), 0.4f).SetEase(Ease.Flash);

        chin.DOLocalRotate(new Vector3(0, 0, 0), 0.4f).SetEase(Ease.Flash).OnComplete(()=>
        {
            chin.DOLocalRotate(new Vector3(0, 0, 4), 0.9f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            head.DOLocalRotate(new Vector3(0, 0, -10), 0.9f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            armSmall.DOLocalRotate(new Vector3(0, 0, -3), 0.9f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        });

        effect.SetActive(true);
    }


    /// <summary>
    /// Closes the grass over the creature scene. The four grass pieces slide in over 0.5 s, and
    /// only then are AnimPart2 and the long creature copy removed, so the switch happens behind the
    /// grass. The two eye images then cross-fade.
    /// </summary>
    IEnumerator Lv8()
    {
        transform.Find("AnimPart3").gameObject.SetActive(true);
        grass[0].DOAnchorPosY(-196, 0.5f);
        grass[1].DOAnchorPosY(0, 0.5f);
       
        grass[2].DOAnchorPosX(156, 0.5f);
        grass[3].DOAnchorPosX(0, 0.5f);
        grassBg.DOFade(1, 0.5f);
        AppGlobal.UM.playBackMusic(part3Music,0.6f);
        yield return new WaitForSeconds(0.5f);
        transform.Find("AnimPart2").gameObject.SetActive(false);

        // Destroyed by name, so the copy from monLongAnim must still be under monPlace at this
        // point.
        Destroy(monPlace.Find("MonLong(Clone)").gameObject);

        transform.Find("AnimPart1").gameObject.SetActive(false);
        ChangeTalk("經過數百萬年的演化，這些生物逐漸有了戰斗意識。", "vo_pb05_2");
        eyes[0].DOFade(1, 0.4f);
        yield return new WaitForSeconds(1.5f);
        eyes[0].DOFade(0, 0.5f);
        eyes[1].DOFade(1, 0.5f);
        yield return new WaitForSeconds(1f);
        SetClick(LV9(),true);
    }


    /// <summary>
    /// Opens the grass by sending each piece to the position its partner had in Lv8. It then starts
    /// the panning fight background and the PkAnim loop, and shows the skip button.
    /// </summary>
    IEnumerator LV9()
    {
        grass[0].DOAnchorPosY(0, 0.4f);
        grass[1].DOAnchorPosY(-196, 0.4f);
   
        grass[2].DOAnchorPosX(0, 0.4f);
        grass[3].DOAnchorPosX(156, 0.4f);
        grassBg.DOFade(0, 0.5f);
        eyes[1].DOFade(0, 0.5f);

        pkBg.gameObject.SetActive(true);

        // Pans to anchored x −2492 over 8 s and back, forever. Lv10 stops only PkAnim, not this
        // tween.
        pkBg.DOAnchorPosX(-2492, 8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Flash);

        pkAnimtor = StartCoroutine(PkAnim());

        skipBtn.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        ChangeTalk("它們對這片島嶼的秘密，開始有著強烈的追求", "vo_pb06");
        yield return new WaitForSeconds(2);
        SetClick(Part4Talk2(),true);
    }

    /// <summary>
    /// Endless loop of three clashes, taking 3.6 s per cycle (six waits of 0.6 s). Each pair fades
    /// in and winds up, then swings. When the first weapon's short approach completes, both are
    /// pushed apart and faded out, the fire particles replay, and a clash sound plays. Positions
    /// are never reset, so later cycles start from where the previous push left them; pkWuQi[0],
    /// for example, travels back from x 640 to 475 each cycle.
    /// </summary>
    IEnumerator PkAnim()
    {
        while (true)
        {
            pkWuQi[0].GetComponent<Image>().DOFade(1, 0.6f);
            pkWuQi[1].GetComponent<Image>().DOFade(1, 0.6f);
            pkWuQi[0].DOLocalRotate(new Vector3(0, 0, -40), 0.6f);
            pkWuQi[1].DOLocalRotate(new Vector3(0, 0, 40), 0.6f);

            yield return new WaitForSeconds(0.6f);
            pkWuQi[0].DOLocalRotate(new Vector3(0, 0, 45), 0.3f).SetEase(Ease.InOutSine);
            pkWuQi[1].DOLocalRotate(new Vector3(0, 0, -45), 0.3f).SetEase(Ease.InOutSine);


            pkWuQi[0].DOLocalMoveX(475, 0.15f).SetEase(Ease.InSine).OnComplete(()=>
            {
                pkWuQi[0].DOLocalMoveX(640, 0.15f).SetEase(Ease.OutSine);
                pkWuQi[1].DOLocalMoveX(-640, 0.15f).SetEase(Ease.OutSine);
                pkWuQi[0].GetComponent<Image>().DOFade(0, 0.25f);
                pkWuQi[1].GetComponent<Image>().DOFade(0, 0.25f);
                pkFire.Play();
                AppGlobal.UM.playAudio(pkBlomAudio, false);
            });

           

            // Only pkWuQi[0]'s approach carries the OnComplete, so its 0.15 s length decides when
            // the first clash fires.
            pkWuQi[1].DOLocalMoveX(-465, 0.1f).SetEase(Ease.InSine).SetLoops(1, LoopType.Yoyo);
   
            yield return new WaitForSeconds(0.6f);
            pkWuQi[2].GetComponent<Image>().DOFade(1, 0.6f);
            pkWuQi[3].GetComponent<Image>().DOFade(1, 0.6f);
            pkWuQi[2].DOLocalRotate(new Vector3(0, 0, 40), 0.6f);
            pkWuQi[3].DOLocalRotate(new Vector3(0, 0, 30), 0.6f);

            yield return new WaitForSeconds(0.6f);
            pkWuQi[2].DOLocalRotate(new Vector3(0, 0, -40), 0.3f).SetEase(Ease.InOutSine);
            pkWuQi[3].DOLocalRotate(new Vector3(0, 0, -40), 0.3f).SetEase(Ease.InOutSine);


            pkWuQi[2].DOLocalMoveX(-485, 0.15f).SetEase(Ease.InSine).OnComplete(() =>
            {
                pkWuQi[2].DOLocalMoveX(-640, 0.15f).SetEase(Ease.OutSine);
                pkWuQi[3].DOLocalMoveX(550, 0.15f).SetEase(Ease.OutSine);
                pkWuQi[2].GetComponent<Image>().DOFade(0, 0.25f);
                pkWuQi[3].GetComponent<Image>().DOFade(0, 0.25f);
                pkFire.Play();
                AppGlobal.UM.playAudio(pkBlomAudio2, false);
            });


            pkWuQi[3].DOLocalMoveX(485, 0.15f).SetEase(Ease.InSine).SetLoops(1, LoopType.Yoyo);

            yield return new WaitForSeconds(0.6f);
            pkWuQi[4].GetComponent<Image>().DOFade(1, 0.6f);
            pkWuQi[5].GetComponent<Image>().DOFade(1, 0.6f);
            pkWuQi[4].DOLocalMoveX(-150, 0.6f);
            pkWuQi[5].DOLocalMoveX(150, 0.6f);

            yield return new WaitForSeconds(0.6f);
           
            pkWuQi[4].DOLocalMoveX(100, 0.15f).SetEase(Ease.InSine).OnComplete(() =>
            {
                pkWuQi[4].DOLocalMoveX(-150, 0.15f).SetEase(Ease.OutSine);
                pkWuQi[5].DOLocalMoveX(150, 0.15f).SetEase(Ease.OutSine);
                pkWuQi[4].GetComponent<Image>().DOFade(0, 0.25f);
                pkWuQi[5].GetComponent<Image>().DOFade(0, 0.25f);
                pkFire.Play();
                AppGlobal.UM.playAudio(pkBlomAudio2, false);
            });

            pkWuQi[5].DOLocalMoveX(-100, 0.15f).SetEase(Ease.InSine).SetLoops(1, LoopType.Yoyo);

            yield return new WaitForSeconds(0.6f);
        }
    }

    /// <summary>
    /// Narration only; PkAnim keeps looping underneath until Lv10.
    /// </summary>
    IEnumerator Part4Talk2()
    {
        ChangeTalk("他們終生遵循這個島嶼弱肉強食的<size=45>【食物鏈】</size>法則。", "vo_pb07");

        yield return new WaitForSeconds(2);
        SetClick(Lv10(), true);
    }

    /// <summary>
    /// Stops PkAnim first so no new clash starts, though tweens it already launched finish on their
    /// own. The part swap and the change to bgList[2] happen after the 0.5 s fade to black. The
    /// wolf fades in 2 s after the overlay starts clearing.
    /// </summary>
    IEnumerator Lv10()
    {
        StopCoroutine(pkAnimtor);
        openEffectImage.DOFade(1, 0.5f);
        AppGlobal.UM.playBackMusic(part4Music,0.8f);
        yield return new WaitForSeconds(0.5f);
        transform.Find("AnimPart3").gameObject.SetActive(false);
        transform.Find("AnimPart4").gameObject.SetActive(true);
        

        bg[0].overrideSprite = bgList[2];
        openEffectImage.DOFade(0, 0.5f);
        pkFire.gameObject.SetActive(false);
        ChangeTalk("在無窮無盡的戰斗中不斷進化，踏在敵人的尸體上攀登食物鏈。", "vo_pb08_1");
        yield return new WaitForSeconds(2);
        wolf.DOScaleY(1.03f, 1.1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        wolf.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
        transform.Find("AnimPart4/P4Shadow").GetComponent<Image>().DOFade(0.8f, 0.5f);
        yield return new WaitForSeconds(1.5f);
        SetClick(Lv11(), true);
    }


    /// <summary>
    /// Holds for 8 s of narration, then wobbles arm and palm for three 1 s yo-yo legs; an odd count
    /// ends them at the target angle. It lights the eye and palm effects, swings, shows the claw
    /// mark and fades to black. It ends by calling SkipStartAni, the same exit as the skip button.
    /// </summary>
    IEnumerator Lv11()
    {
        ChangeTalk("只有真正達到食物鏈頂端的生物，才能獲得島嶼的秘密，成為擁有無上智慧的生物。", "vo_pb08_2");
        RectTransform arm = wolf.transform.Find("Arm").GetComponent<RectTransform>();
        RectTransform plam = wolf.transform.Find("Arm/Plam").GetComponent<RectTransform>();
        yield return new WaitForSeconds(8f);
        arm.DOLocalRotate(new Vector3(0, 0, 4), 1f).SetLoops(3, LoopType.Yoyo).SetEase(Ease.InOutSine);
        plam.DOLocalRotate(new Vector3(0, 0, 5), 1f).SetLoops(3, LoopType.Yoyo).SetEase(Ease.InOutSine);
        yield return new WaitForSeconds(3);
        wolf.transform.Find("eyeEffect").GetComponent<Image>().DOFade(1, 0.5f);
        wolf.transform.Find("Arm/Plam/PlamEffect").GetComponent<Image>().DOFade(1, 0.5f);
        arm.DOLocalRotate(new Vector3(0, 0, -20), 1f);
        plam.DOLocalRotate(new Vector3(0, 0, -10), 1f);
        ChangeTalk("這里就是<size=45>【魔之谷】</size>！！", "vo_pb08_3");
        yield return new WaitForSeconds(1.3f);

        AppGlobal.UM.playAudio(endZhuaAudio, false);
        AppGlobal.UM.playAudio(showHandAudio, false);
        arm.DOLocalRotate(new Vector3(0, 0, 150), 0.15f).SetEase(Ease.InSine);
        plam.DOLocalRotate(new Vector3(0, 0, 30), 0.15f).SetEase(Ease.InSine);
        zhuaHeng.gameObject.SetActive(true);
        zhuaHeng.DOFade(1, 0.5f);
        zhuaHeng.rectTransform.DOScale(1.4f, 0.6f);
        // The black fade starts at 0.3 s, when the claw mark's 0.6 s grow is half done.
        openEffectImage.DOFade(1, 0.3f).SetDelay(0.3f);
        yield return new WaitForSeconds(2f);
        zhuaHeng.DOFade(0, 0.3f);
        yield return new WaitForSeconds(0.5f);
        zhuaHeng.gameObject.SetActive(false);
        transform.Find("AnimPart4").gameObject.SetActive(false);
        pkReLoadClickGm.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        SkipStartAni();//跳过片头
    }

    /// <summary>
    /// Public entry to part five. It hides parts three and four and the skip button, re-activates
    /// this object, then starts Part5Lv1. Coroutines can only start on an active object, so
    /// SetActive(true) has to come before StartCoroutine.
    /// </summary>
    public void AfterLogin()
    {
        transform.Find("AnimPart3").gameObject.SetActive(false);
        transform.Find("AnimPart4").gameObject.SetActive(false);
        skipBtn.gameObject.SetActive(false);
        gameObject.SetActive(true);
        StartCoroutine(Part5Lv1());
    }

    /// <summary>
    /// Shows AnimPart5 over bgList[3] and clears the overlay. Part five's ChangeTalk calls pass no
    /// voice key, so audioName stays null throughout.
    /// </summary>
    IEnumerator Part5Lv1()
    {
        transform.Find("AnimPart1").gameObject.SetActive(false);
        transform.Find("AnimPart5").gameObject.SetActive(true);
        AppGlobal.UM.playBackMusic(part4Music,0.5f);
        bg[0].overrideSprite = bgList[3];
        openEffectImage.DOFade(0, 0.5f);
        yield return new WaitForSeconds(0.5f);
        ChangeTalk("這里除了能力強大的戰斗生物，還存在著另外一個特殊群體。");
        yield return new WaitForSeconds(1f);
        SetClick(Part5Lv2(), true);
    }

    

    IEnumerator Part5Lv2()
    {
        manEffect.Find("EffectRight").gameObject.SetActive(true);
        manEffect.Find("EffectLeft").gameObject.SetActive(true);

        ChangeTalk("這便是你們【支配者】");
        p5Shadow.DOFade(0.8f, 0.5f);
        p5mon1.DOFade(1, 0.5f);
        p5mon1.rectTransform.DOScaleY(1.03f, 1.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        p5mon2.rectTransform.DOScaleY(1.03f, 1.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

        yield return new WaitForSeconds(1);
        SetClick(Part5Lv3(), true);
    }

    /// <summary>
    /// The hand effects are manEffect's children named 1 and 2. They fade in while moving to fixed
    /// points and fade out as p5mon1 cross-fades to p5mon2 and the first grow effect plays.
    /// </summary>
    IEnumerator Part5Lv3()
    {
        ChangeTalk("【支配者】可以支配島嶼上的生物靈魂，讓生物迅速成長。");

        Image manEyes = manEffect.Find("eyes").GetComponent<Image>();

        Image[] handEffect = new Image[2];
        for (int i = 0;i < 2;i++)
        {
            handEffect[i] = manEffect.Find((i+1).ToString()).GetComponent<Image>();
        }

        manEyes.DOFade(1, 0.7f);
        handEffect[0].DOFade(1, 0.6f);
        handEffect[1].DOFade(1, 0.6f);
        handEffect[0].rectTransform.DOLocalMove(new Vector3(193,-21,0), 1.1f);
        handEffect[1].rectTransform.DOLocalMove(new Vector3(-161,-28.5f,0), 1.1f);
        AppGlobal.UM.playAudio(manHandAudio, false);
        yield return new WaitForSeconds(0.7f);
        handEffect[0].DOFade(0, 0.6f);
        handEffect[1].DOFade(0, 0.6f);
        p5mon1.DOFade(0, 0.7f);
        p5mon2.DOFade(1, 0.7f);
        growEffect.Play();
        p5Shadow.rectTransform.DOScaleX(1.3f, 0.7f);
        AppGlobal.UM.playAudio(lightAudio1, false);
        yield return new WaitForSeconds(1.5f);
        SetClick(Part5Lv4(),true);
    }

    /// <summary>
    /// Uses children 3 and 4 as the second pair of hand effects. p5mon1, faded out in Part5Lv3,
    /// gets a new sprite from JhUtils.getMonseterModel and is resized to it before fading back in
    /// over p5mon2.
    /// </summary>
    IEnumerator Part5Lv4()
    {
        ChangeTalk("擁有大智慧的【支配者】還可以馴服島上的傳說生物，登上食物鏈頂峰。");
        Image[] handEffect = new Image[2];
        for (int i = 0; i < 2; i++)
        {
            handEffect[i] = manEffect.Find((i + 3).ToString()).GetComponent<Image>();
        }
        handEffect[0].DOFade(1, 0.6f);
        handEffect[1].DOFade(1, 0.6f);
        handEffect[0].rectTransform.DOLocalMove(new Vector3(183, -42, 0), 1.1f);
        handEffect[1].rectTransform.DOLocalMove(new Vector3(-119, -48, 0), 1.1f);
        AppGlobal.UM.playAudio(manHandAudio, false);
        yield return new WaitForSeconds(0.7f);
        handEffect[0].DOFade(0, 0.6f);
        handEffect[1].DOFade(0, 0.6f);
        p5mon1.overrideSprite = JhUtils.getMonseterModel("96");
        // SetNativeSize matches the rect to the new sprite's pixel size, which can differ from the
        // layout set in the scene.
        p5mon1.SetNativeSize();
        p5mon1.DOFade(1, 1f);
        p5mon2.DOFade(0, 1f);
        growEffect2.Play();
        AppGlobal.UM.playAudio(longLightAudio, false);
        yield return new WaitForSeconds(1.5f);
        SetClick(Part5Lv5(), true);
    }

    IEnumerator Part5Lv5()
    {
        ChangeTalk("好了，這是你作為【支配者】的第一天，快支配你的第一只生物，開啟冒險之旅吧！");
        yield return new WaitForSeconds(1);
        SetClick(Finisth(),true);
    }

    /// <summary>
    /// Last step of part five. It switches off the two man effects and fades to black; only when
    /// that fade completes does it schedule this object's destruction and activate selectRoleGm.
    /// </summary>
    IEnumerator Finisth()
    {
        yield return new WaitForSeconds(0.1f);
        manEffect.Find("EffectRight").gameObject.SetActive(false);
        manEffect.Find("EffectLeft").gameObject.SetActive(false);
        openEffectImage.DOFade(1, 0.5f).OnComplete(()=>
        {
            Destroy(gameObject,0.1f);
            AppGlobal.UM.setActiveForAnim(selectRoleGm, true, 0, true, true);
        });
      
    }

    //===========
    public void SkipStartAni()//跳过
    {
        // Shared exit for the skip button and the end of Lv11. It passes null clips to
        // AppGlobal.UM, stops the voice, activates selectRoleGm, and destroys this object after
        // 0.1 s.
        AppGlobal.UM.playAudio(null, true);
        AppGlobal.UM.setActiveForAnim(selectRoleGm, true, 0, true, true);
      
        AppGlobal.UM.playAudio(null, true);
        AppGlobal.UM.playBackMusic(null,1);
        VoiceManager.Instance.StopVoice();
        // Destroying the object also ends any of its coroutines still running, including PkAnim if
        // skipped mid-fight.
        Destroy(gameObject, 0.1f);
    }

    /// <summary>
    /// Arms diaLogBt to start the given step once and shows clickEffect. isNullTalk true makes
    /// ChangeNext clear the current line before the step starts; every call here passes true.
    /// </summary>
    void SetClick(IEnumerator id,bool isNullTalk)
    {
        diaLogBt.onClick.AddListener(()=> { ChangeNext(id, isNullTalk); });
        clickEffect.SetActive(true);
    }

    /// <summary>
    /// RemoveAllListeners runs before StartCoroutine, so the next step's SetClick adds its listener
    /// to an empty list; otherwise each press would also call the earlier listeners.
    /// </summary>
    void ChangeNext(IEnumerator ie, bool isNullTalk)
    {
        if (isNullTalk)
        {
            ChangeTalk(string.Empty);
        }
        diaLogBt.onClick.RemoveAllListeners();
        clickEffect.SetActive(false);
        StartCoroutine(ie);
    }

    /// <summary>
    /// Holds the line for the pending ShowNewTalk. A second ChangeTalk within 0.5 s overwrites it,
    /// so both scheduled calls show the later text.
    /// </summary>
    string newTalks;
    
    /// <summary>
    /// Stops the current voice and passes audioName to ShowVoice on every call, including the
    /// empty-text call from ChangeNext. Empty text fades the box out at once; any other text is
    /// shown after 0.5 s through Invoke by method name, so renaming ShowNewTalk breaks this without
    /// a compile error.
    /// </summary>
    void ChangeTalk(string tk,string audioName = null)
    {

        VoiceManager.Instance.StopVoice();
        VoiceManager.Instance.ShowVoice(audioName);

        if (tk == string.Empty)
        {
            FadeTalk(true, true);
            return;
        }

        newTalks = tk;
        // The 0.5 s delay outlasts the 0.3 s clearing fade from ChangeNext, whose OnComplete
        // empties talkText, so that callback cannot erase the new line. For example, Lv3 waits 0.1
        // s, so its text appears at 0.6 s, after the clear at 0.3 s.
        Invoke("ShowNewTalk", 0.5f);
    }

    void ShowNewTalk()
    {
        talkText.text = newTalks;
        FadeTalk(false, false);
    }

    /// <summary>
    /// With isNull, the box and text fade to 0 in 0.3 s and the text is emptied when done, whatever
    /// isFade says. Otherwise isFade true dims both to 0.2 alpha, and false brings them to full
    /// white and alpha, each over 0.5 s.
    /// </summary>
    void FadeTalk(bool isFade, bool isNull)
    {
        if (isNull)
        {
            talkBg.DOFade(0, 0.3f);
            talkText.DOFade(0, 0.3f).OnComplete(()=>
            {
                talkText.text = string.Empty;
            });
            return;
        }

        if (isFade)
        {
            // DOColor sets the whole colour, so the box's RGB also becomes white here, not just
            // its alpha.
            talkBg.DOColor(new Color(1, 1, 1, 0.2f), 0.5f);
            talkText.DOFade(0.2f, 0.5f);
        }
        else
        {
            talkBg.DOColor(Color.white, 0.5f);
            talkText.DOFade(1, 0.5f);
        }
    }
}
