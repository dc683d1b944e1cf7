/*
 * Plays a one-shot evolution reveal on a UI panel by chaining DOTween completion callbacks. Awake
 * caches the child objects by name, and it must run before AnimBegin is called. AnimBegin darkens
 * the backdrop, fades in and raises the monster, and drops the item icon. When the icon lands, a
 * burst plays, the icon fades, and MoveFragment scatters four fragments. The last fragment's
 * callback runs FragmentToMon, which gathers the fragments at the monster and then reveals the
 * close button, the tips and, optionally, the skill icon.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class evolution : MonoBehaviour
{
    public Text resultTxt;
    private Image blackView;                 //遮罩
    private Image evolutionStone;            //进化石头
    private Image monImage;                  //怪物
    /// <summary>
    /// Indices 0 to 3 are used directly, so this array must hold at least four transforms.
    /// </summary>
    public Transform[] Fragments;            //碎片
    private GameObject burstEffect;          //爆炸特效
    private GameObject monEffect;            //怪物特效
    private Button closeBt;                  //关闭按钮
    private Image newSkill;                  //新技能
    /// <summary>
    /// Set only in AnimBegin when skillId is positive, and read at the very end of FragmentToMon.
    /// </summary>
    private bool haveNewSkill;               //有没有新技能
    private Text tips;                       //关闭按钮提示

    void Awake()
    {
        // Each lookup uses an exact child name; if a child is renamed, Find returns null and the
        // chained call throws.
        blackView = transform.Find("BlackView").GetComponent<Image>();
        evolutionStone = transform.Find("stone").GetComponent<Image>();
        monImage = transform.Find("monImage").GetComponent<Image>();
        burstEffect = transform.Find("burstEffect").gameObject;
        monEffect = transform.Find("MonEffect").gameObject;
        closeBt = transform.Find("Close").GetComponent<Button>();
        newSkill = transform.Find("Skill").GetComponent<Image>();
        tips = transform.Find("Text").GetComponent<Text>();
        closeBt.onClick.AddListener(DestroyEvo);
    }
    void Start()
    {
        // Idle pulse that scales Y to 1.03 and back every 0.85 s, looping without end (-1 with
        // Yoyo).
        monImage.transform.DOScaleY(1.03f, 0.85f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

    }

    public void AnimBegin(string monId, string wpId, string skillId, string msg)
    {
        // skillId must be an integer string, since int.Parse throws otherwise; "0" or a negative
        // value means no new skill.
        if (int.Parse(skillId) > 0)
        {
            haveNewSkill = true;
            newSkill.overrideSprite = JhUtils.getSkillIcon(skillId);
        }
        resultTxt.text = msg;
        Debug.LogError("播放進階動畫 怪物" + monId + " 物品" + wpId + " 技能" + skillId);
        blackView.DOFade(0.8f, 0.3f);                                                  //背景变暗
        monImage.overrideSprite = JhUtils.getMonseterModel(monId);                     //获取怪物模型设置怪物图片
        monImage.SetNativeSize();                                                      //还原图片大小
        monImage.DOFade(1f, 2f);                                                       //怪物渐显
        monImage.transform.DOLocalMoveY(90, 2f);                                       //怪物上升
        evolutionStone.overrideSprite = JhUtils.getWuPiIcon(wpId, false);              //获取进化物品图片
        // OutBack overshoots slightly before settling at -165. Only after this 2 s drop does the
        // burst, fade and fragment stage begin.
        evolutionStone.transform.DOLocalMoveY(-165f, 2f).SetEase(Ease.OutBack).OnComplete(() =>//进化石头降落 成功后播放后续动画
        {
            burstEffect.SetActive(true);                                               //激活爆炸特效
            evolutionStone.DOFade(0f, 0.1f).OnComplete(() =>                           //进化石头消失成功后继续后续动画
            {
                evolutionStone.gameObject.SetActive(false);                            //关闭进化石头
                MoveFragment();                                                        //碎片移动
            });
        });
    }
    void MoveFragment()
    {
        // All four tweens start together and last 1 s each, so only the last one's callback needs
        // to continue the sequence.
        Fragments[0].gameObject.SetActive(true);
        Fragments[0].DOLocalMove(new Vector2(242, 250), 1f).SetEase(Ease.InSine).OnComplete(() =>
        {
        });
        Fragments[1].gameObject.SetActive(true);
        Fragments[1].DOLocalMove(new Vector3(-255, 288, 0), 1f).SetEase(Ease.InSine).OnComplete(() =>
        {
        });
        Fragments[2].gameObject.SetActive(true);
        Fragments[2].DOLocalMove(new Vector3(-370, -126, 0), 1f).SetEase(Ease.InSine).OnComplete(() =>
        {
        });
        Fragments[3].gameObject.SetActive(true);
        Fragments[3].DOLocalMove(new Vector3(360, -50, 0), 1f).SetEase(Ease.InSine).OnComplete(() =>
        {
            FragmentToMon();
        });
    }
    void FragmentToMon()
    {
        monEffect.SetActive(true);
        // Every fragment converges on (0,110), near the raised monster, and hides itself on
        // arrival.
        Fragments[0].DOLocalMove(new Vector3(0, 110, 0), 1f).SetEase(Ease.InSine).OnComplete(() =>
        {
            Fragments[0].gameObject.SetActive(false);
        });
        Fragments[1].DOLocalMove(new Vector3(0, 110, 0), 1f).SetEase(Ease.InSine).OnComplete(() =>
        {
            Fragments[1].gameObject.SetActive(false);
        });
        Fragments[2].DOLocalMove(new Vector3(0, 110, 0), 1f).SetEase(Ease.InSine).OnComplete(() =>
        {
            Fragments[2].gameObject.SetActive(false);
        });
        Fragments[3].DOLocalMove(new Vector3(0, 110, 0), 1f).SetEase(Ease.InSine).OnComplete(() =>
        {
            Fragments[3].gameObject.SetActive(false);
            // The earlier rise to 90 has finished by now, so the monster bobs between its current
            // height and 100 every 1.1 s.
            monImage.transform.DOLocalMoveY(100, 1.1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            // Pop-in effect: the sprite is enlarged 1.5x and made transparent, then shrinks back
            // while fading in. For example, 200x300 starts at 300x450 and returns to 200x300 over
            // 0.5 s.
            float w = monImage.rectTransform.sizeDelta.x;
            float h = monImage.rectTransform.sizeDelta.y;
            monImage.rectTransform.sizeDelta = new Vector2(w * 1.5f, h * 1.5f);
            monImage.color = new Color(1f, 1f, 1f, 0f);
            monImage.rectTransform.DOSizeDelta(new Vector2(w, h), 0.5f);
            monImage.DOFade(1f, 0.5f).OnComplete(() =>
            {
                // The close button and skill icon wait for the monster fade to finish, while the
                // tips below start at once.
                closeBt.gameObject.SetActive(true);
                if (haveNewSkill)
                {
                    newSkill.gameObject.SetActive(true);
                    newSkill.color = new Color(1f, 1f, 1f, 0f);
                    newSkill.DOFade(1f, 0.5f);
                    newSkill.transform.DOLocalMoveY(-165, 0.9f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
                }
            });
            tips.gameObject.SetActive(true);
            tips.color = new Color(1f, 1f, 1f, 0f);
            tips.DOFade(1f, 1f);
            tips.transform.DOLocalMoveY(250f, 2f).SetEase(Ease.InOutSine);
            tips.transform.DOScale(Vector2.one, 1f);
        });
    }

    /// <summary>
    /// Wired to the close button in Awake, so closing removes the whole panel.
    /// </summary>
    public void DestroyEvo()
    {
        Destroy(gameObject);
    }
}
