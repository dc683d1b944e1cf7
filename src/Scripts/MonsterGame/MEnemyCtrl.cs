/*
 * Base behaviour for enemies laid out in UI space. Awake caches child 0's rect, image and collider
 * and leaves the enemy Idle until BornWait sets Walk 2.3 s later. setId loads the sprite, sizes
 * image and collider and fades it in. While walking, Update moves it in m_dir and bounces it off
 * the screen edges. Hp and score live in strings read through getHp. doHurt subtracts damage and
 * runs the goBlink window. On death it scores, may drop a prop, leaves the enemys list, and for a
 * boss ends the boss phase and heals the player.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MEnemyCtrl : MonoBehaviour {
    /// <summary>
    /// All three come from child 0, so img.rectTransform and rectTrs are the same rect.
    /// </summary>
    protected RectTransform rectTrs;
    protected Image img;
    /// <summary>
    /// Captured in Awake before setId hides the image, so it keeps the prefab's colour for later
    /// restores.
    /// </summary>
    protected Color original;
    protected BoxCollider2D box2d;
    protected int id;
    public bool isBoss;
    protected float extraBulletScale;
    public Transform playerTrs;
    public MonDir m_dir = MonDir.Right;
    public float speed = 1;
    /// <summary>
    /// Hp and score are strings holding a number before a '|'; getHp reads the part before the
    /// first '|'.
    /// </summary>
    public string Hp = "10|";
    public MMoveState m_state = MMoveState.Idle;
    public string score = "5|";
    protected int bossTimes = 1;
    /// <summary>
    /// While true, doHurt ignores hits; goBlink sets and clears it.
    /// </summary>
    protected bool isWhoseYourDaddy = false;//有主人了吗新炮弹无法影响

    /// <summary>
    /// Subclasses call this from their own Awake. Walking starts 2.3 s later, after setId's fade-in
    /// (1 s delay plus 0.6 s) has finished.
    /// </summary>
    protected void Awake() {
        
        rectTrs = transform.GetChild(0).GetComponent<RectTransform>();
        box2d = transform.GetChild(0).GetComponent<BoxCollider2D>();
        img = transform.GetChild(0).GetComponent<Image>();
        original = img.color;
        m_state = MMoveState.Idle;
        Invoke("BornWait", 2.3f);
    }

    public virtual void updateSliderAndText() {
    }

    /// <summary>
    /// id is a 1-based index into enemySprite. The image is hidden and sized to native size times
    /// 0.6, or 0.95 for bosses, and the collider is 80 % of that. A 200×100 boss sprite becomes
    /// 190×95 with a 152×76 collider. A child named Shadow is resized now and shown when the
    /// fade-in ends.
    /// </summary>
    public void setId(int id) {
        img.color = new Color(1, 1, 1, 0);
        this.id = id;
        img.overrideSprite = MonsterGameCtrl.instance.enemySprite[id - 1];
        img.SetNativeSize();
        float boardPercent = 0.6f;
        if (isBoss) {
            boardPercent = 0.95f;
        }
        img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * boardPercent, img.rectTransform.sizeDelta.y * boardPercent);
        box2d.size = rectTrs.sizeDelta * 0.8f;
        img.DOColor(new Color(1, 1, 1, 1), 0.6f).SetDelay(1).OnComplete(() => {
            
            img.rectTransform.Find("Shadow").gameObject.SetActive(true);

        });

        img.rectTransform.Find("Shadow").GetComponent<RectTransform>().sizeDelta = new Vector2(rectTrs.sizeDelta.x * 0.6f, 8);

    }

    /// <summary>
    /// Settings for a plain enemy. It reads bossTimes, so SetBossTimes must come first. Speed is
    /// 1.82 at bossTimes 1 and 2.32 from 2 on.
    /// </summary>
    private void Start() {
        setId(1);
        Hp = 1 + "|";
        float percent = ((bossTimes) * 0.5f);
        if (percent >= 1) {
            percent = 1;
        }
        speed = 1.32f + percent;
        score = "60|";
    }

    public void SetBossTimes(int boss_time) {
        bossTimes = boss_time;
    }


    public void SetDir(MonDir dir)
    {
        m_dir = dir;
    }


    private void BornWait()
    {
        m_state = MMoveState.Walk;
    }

    /// <summary>
    /// Moves speed*60 units per second in m_dir and reverses 20 units from the screen edge,
    /// allowing for half the sprite size.
    /// </summary>
    protected void Update() {
        if (m_state == MMoveState.Walk) {
            switch (m_dir) {
                case MonDir.Up:
                    Vector3 posNext = transform.localPosition + Vector3.up * speed * 60 * Time.deltaTime;
                    transform.localPosition = posNext;
                    if (posNext.y > MonsterGameCtrl.instance.ScreenInfo.y - rectTrs.sizeDelta.y / 2 - 20) {
                        m_dir = MonDir.Down;
                    }
                    break;
                case MonDir.Down:
                    Vector3 posNextDown = transform.localPosition + Vector3.down * speed * 60 * Time.deltaTime;
                    transform.localPosition = posNextDown;
                    if (posNextDown.y < rectTrs.sizeDelta.y / 2 + 20) {
                        m_dir = MonDir.Up;
                    }
                    break;
                case MonDir.Left: {
                        Vector3 pos = transform.localPosition + Vector3.left * speed * 60 * Time.deltaTime;
                        transform.localPosition = pos;
                        img.transform.eulerAngles = new Vector3(0, 180, 0);
                        if (pos.x < rectTrs.sizeDelta.x / 2 + 20) {
                            m_dir = MonDir.Right;
                        }
                    }
                    break;
                case MonDir.Right: {
                        Vector3 pos = transform.localPosition + Vector3.right * speed * 60 * Time.deltaTime;
                        transform.localPosition = pos;
                        img.transform.eulerAngles = new Vector3(0, 0, 0);
                        if (pos.x > MonsterGameCtrl.instance.ScreenInfo.x - 20 - rectTrs.sizeDelta.x / 2) {
                            m_dir = MonDir.Left;
                        }
                    }
                    break;
            }
        }
    }




    public void setLocalPosByRowAndCol(int row, int col) //行 列
    {
        // Places the enemy on a grid of 50-unit cells counted from the top: col 2, row 0, an 80×60
        // sprite and ScreenInfo.y 750 give (140, 730).
        Vector3 pos = new Vector3(50 * col + rectTrs.sizeDelta.x / 2, MonsterGameCtrl.instance.ScreenInfo.y - (row + 1) * 50 + rectTrs.sizeDelta.y / 2, 0);
        transform.localPosition = pos;
    }

    bool CanGo(Vector3 pos) {
        // True when the bottom edge is at least 15 and the top edge is at most 750.
        if ((pos.y - rectTrs.sizeDelta.y / 2 >= 15) && (pos.y + rectTrs.sizeDelta.y / 2 <= 750)) {
            return true;
        }
        else {
            return false;
        }
    }


    public void setRandomDir() {
        // Range(0, 4) yields 0 to 3, each cast to a MonDir.
        int ran = UnityEngine.Random.Range(0, 4);
        m_dir = (MonDir)ran;
    }

    public string getHp() {
        // Without a '|', the whole string is returned.
        string[] temp = Hp.Split('|');
        return temp[0];
    }

    /// <summary>
    /// 控制掉血逻辑
    /// </summary>
    /// <param name="damage">Damage.</param>
    public virtual void doHurt(float damage = 1) {
        // Hits during the blink window are ignored entirely, with no effect and no sound.
        if (isWhoseYourDaddy) {

            return;
        }

        var fireEff = Instantiate(MonsterGameCtrl.instance.needEff[2]);
        fireEff.transform.SetParent(MonsterGameCtrl.instance.bulletLayer);
        fireEff.transform.position = this.transform.position;

        

        AppGlobal.UM.playAudio(MonsterGameCtrl.instance.clips[1], false);
        float hp = float.Parse(getHp());
        hp -= damage;
        // Restarted by name, so a subclass's override is the one that runs.
        StopCoroutine("goBlink");
        StartCoroutine("goBlink");
        // Stored with two decimals: "10|" hit for 1 becomes "9.00|".
        Hp = string.Format("{0:F2}", hp) + "|";
        if (hp <= 0) {
            MonsterGameCtrl.instance.AddScore(score);
            Hp = 0 + "|";
            // Range(1, 101) gives 1 to 100, so 80 to 100 is a 21 % drop chance.
            int ran = UnityEngine.Random.Range(1, 101);
            if (ran >= 80) //概率 
            {
                MonsterGameCtrl.instance.addPropAtPos(transform.position);
            }
            MonsterGameCtrl.instance.enemys.Remove(this);
            if (isBoss) {
                MonsterGameCtrl.instance.isInboss = false;
                MonsterGameCtrl.instance.UpdateLevel();

                // A dead player is not healed. Otherwise the boss kill adds 5 to the truncated hp,
                // capped at 10.
                if (playerTrs.GetComponent<MonPlayerMove>().m_state != MMoveState.Dead) {
                    int _hp = (int)playerTrs.GetComponent<MPlayerInfo>().getRealHp();
                    _hp += 5;
                    if (_hp >= 10) {
                        _hp = 10;
                    }
                    playerTrs.GetComponent<MPlayerInfo>().setHp(_hp);
                }
            }
            // Destroy takes effect at the end of the frame, so updateSliderAndText below still
            // runs on this object.
            Destroy(this.gameObject);
        }

        updateSliderAndText();
    }




    /// <summary>
    /// Hits are ignored for 1 s while alpha loops toward 0.1 every 0.1 s. The red tint reverts
    /// after 0.5 s, keeping the current alpha; then the loop is killed and the original colour
    /// restored.
    /// </summary>
    protected virtual IEnumerator goBlink() {
        Tweener t = img.DOFade(0.1f, 0.1f).SetLoops(-1, LoopType.Yoyo);
        isWhoseYourDaddy = true;
        img.DOColor(new Color(1f, 0f, 0f), 0.25f);
        yield return new WaitForSeconds(0.5f);
        img.color = new Color(original.r, original.g, original.b, img.color.a);
        yield return new WaitForSeconds(0.5f);
        if (t != null) {
            t.Pause();
            t.Kill();
        }
        isWhoseYourDaddy = false;
        img.color = original;

    }

    /// <summary>
    /// Red tint only, with no blink and no invulnerability; the colour snaps back after 0.5 s.
    /// </summary>
    protected virtual IEnumerator goRed() {
        img.DOColor(Color.red, 0.25f);
        yield return new WaitForSeconds(0.5f);
        img.color = original;
    }

    //面向玩家
    protected void faceToPlayer() {
        Transform playerTrs = this.playerTrs;
        // Same facing rule as movement: a 0° Y rotation faces right and 180° faces left.
        if (transform.position.x <= playerTrs.position.x) {
            img.transform.eulerAngles = new Vector3(0, 0, 0);
        } else {
            img.transform.eulerAngles = new Vector3(0, 180, 0);
        }
    }

    /// <summary>
    /// 求两个写向量的夹角
    /// </summary>
    protected float VectorAngle(Vector2 from, Vector2 to)
    {
        float angle;
        Vector3 cross = Vector3.Cross(from, to);
        angle = Vector2.Angle(from, to); //计算夹角
        // Vector2.Angle is unsigned (0 to 180), so the z of the cross product gives the sign:
        // right to up gives +90, and right to down gives -90.
        return cross.z > 0 ? angle : -angle;
    }
}
