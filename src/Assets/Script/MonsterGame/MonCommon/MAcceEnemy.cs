/*
 * An enemy that patrols along one axis, turning back near the screen edges, and charges forward
 * when the player stands ahead of it in its lane. Each frame Update runs havePlayerIndis first,
 * then updatePositionWithDir. havePlayerIndis advances the charge cooldown and starts the Move
 * coroutine when the player is in range. Move sets m_state to Skill, which stops both walking and
 * detection until it sets Walk again. Start scales speed and charge range by bossTimes, so later
 * rounds produce faster enemies that reach farther.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MAcceEnemy : MEnemyCtrl
{
    private float acc_distance = 400;
    //冲撞cd
    float skillCounter;
    float skillInterval = 1;
    bool isCd = false;

    void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    void Start()
    {
        setId(6);
        Hp = 2 + "|";
        // The speed bonus is half of bossTimes, capped at 1, so speed runs from 1.2 to 2.2; for
        // example bossTimes 1 gives 1.7.
        float a = bossTimes * 0.5f;
        if (a >= 1)
        {
            a = 1f;
        }
        speed = 1.2f + a;
        score = 80 + "|";

        // Range grows by 20 per bossTimes from 400 and reaches the 500 cap at bossTimes 5.
        acc_distance = 400 + 20 * bossTimes;
        if (acc_distance >= 500)
        {
            acc_distance = 500;
        }
    }

    /// <summary>
    /// Detection runs only while walking. The player must be ahead in the current direction, no
    /// farther than acc_distance, and overlap the enemy's lane on the cross axis.
    /// </summary>
    void havePlayerIndis()
    {
        if (m_state == MMoveState.Walk)
        {
            if (isCd)
            {
                // The cooldown adds a fixed 0.016 per frame instead of deltaTime, so its real
                // length depends on frame rate: a 1 s interval takes about 63 frames. It also
                // counts only while walking, so it starts after the charge ends.
                skillCounter += ConstMonDefine.timeInteval;
                if (skillCounter >= skillInterval)
                {
                    isCd = false;
                    skillCounter = 0;
                }
            }

            Vector2 playerPos = playerTrs.localPosition;
            Vector2 thisPos = this.transform.localPosition;
            float dis_h = Mathf.Abs(playerPos.x - thisPos.x);
            float dis_v = Mathf.Abs(playerPos.y - thisPos.y);
            switch (m_dir)
            {
                case MonDir.Up:
                    // The lane half-width is the sum of both widths halved, which makes this an
                    // overlap test. A player 100 wide and an enemy 80 wide overlap when their
                    // centres are at most 90 apart.
                    float wid = (playerTrs.GetComponent<RectTransform>().sizeDelta.x + rectTrs.sizeDelta.x) / 2;
                    if (playerPos.y - thisPos.y <= acc_distance && playerPos.y > thisPos.y && dis_h <= wid)
                    {
                        // Move runs at once up to its first yield, so m_state becomes Skill in
                        // this frame and later frames skip detection. If a cooldown is still
                        // active, the coroutine ends without doing anything.
                        StartCoroutine(Move());
                    }
                    break;
                case MonDir.Down:
                    float wid2 = (playerTrs.GetComponent<RectTransform>().sizeDelta.x + rectTrs.sizeDelta.x) / 2;
                    if (thisPos.y - playerPos.y <= acc_distance && playerPos.y < thisPos.y && dis_h <= wid2)
                    {
                        StartCoroutine(Move());
                    }
                    break;
                case MonDir.Left:
                    float wid3 = (playerTrs.GetComponent<RectTransform>().sizeDelta.y + rectTrs.sizeDelta.y) / 2;
                    if (thisPos.x - playerPos.x <= acc_distance && playerPos.x < thisPos.x && dis_v <= wid3)
                    {
                        StartCoroutine(Move());
                    }
                    break;
                case MonDir.Right:
                    float wid4 = (playerTrs.GetComponent<RectTransform>().sizeDelta.y + rectTrs.sizeDelta.y) / 2;
                    if (playerPos.x - thisPos.x <= acc_distance && playerPos.x > thisPos.x && dis_v <= wid4)
                    {
                        StartCoroutine(Move());
                    }
                    break;
            }


        }


    }

    /// <summary>
    /// The charge: a 0.5 s wind-up grows the image to 1.5x scale, then a dash tween covers 1.3 ×
    /// acc_distance (520 units when acc_distance is 400) in 0.3 s. After 0.1 s the scale returns
    /// and walking resumes.
    /// </summary>
    IEnumerator Move()
    {
        if (!isCd)
        {
            m_state = MMoveState.Skill;
            isCd = true;
            img.transform.DOScale(1.5f, 0.5f);
            yield return new WaitForSeconds(0.5f);
            Vector3 desPos = Vector3.zero;
            switch (m_dir)
            {
                case MonDir.Up:
                    desPos = this.transform.localPosition + new Vector3(0, 1, 0) * acc_distance * 1.3f;
                    break;
                case MonDir.Down:
                    desPos = this.transform.localPosition + new Vector3(0, -1, 0) * acc_distance * 1.3f;
                    break;
                case MonDir.Left:
                    desPos = this.transform.localPosition + new Vector3(-1, 0, 0) * acc_distance * 1.3f;
                    break;
                case MonDir.Right:
                    desPos = this.transform.localPosition + new Vector3(1, 0, 0) * acc_distance * 1.3f;
                    break;
            }
            this.transform.DOLocalMove(desPos, 0.3f);

            yield return new WaitForSeconds(0.1f);
            img.transform.DOScale(1f, 0.3f);
            m_state = MMoveState.Walk;
        }
    }
    // Update is called once per frame
    void Update()
    {
        havePlayerIndis();
        updatePositionWithDir();
    }

    /// <summary>
    /// Movement is speed × 60 × deltaTime, so speed means units per 1/60 s. Speed 1.2 gives 72
    /// units per second. Direction flips once the edge comes within half the enemy's size plus 20,
    /// with screen coordinates running from 0 to ScreenInfo.
    /// </summary>
    void updatePositionWithDir()
    {
        if (m_state == MMoveState.Walk)
        {
            switch (m_dir)
            {
                case MonDir.Up:
                    Vector3 up = this.transform.localPosition +
                        new Vector3(0, 1, 0) * speed * 60 * Time.deltaTime;
                    this.transform.localPosition = up;
                    // Vertical movement turns the sprite toward the player through faceToPlayer.
                    // Horizontal movement instead mirrors the image with a 180° y rotation when
                    // going left.
                    faceToPlayer();
                    if (up.y > MonsterGameCtrl.instance.ScreenInfo.y - rectTrs.sizeDelta.y / 2 - 20)
                    {
                        m_dir = MonDir.Down;
                    }
                    break;
                case MonDir.Down:
                    Vector3 down = this.transform.localPosition +
                    new Vector3(0, -1, 0) * speed * 60 * Time.deltaTime;
                    this.transform.localPosition = down;
                    faceToPlayer();
                    if (down.y < rectTrs.sizeDelta.y / 2 + 20)
                    {
                        m_dir = MonDir.Up;
                    }
                    break;
                case MonDir.Left:
                    Vector3 left = this.transform.localPosition +
                    new Vector3(-1, 0, 0) * speed * 60 * Time.deltaTime;
                    this.transform.localPosition = left;
                    img.transform.eulerAngles = new Vector3(0, 180, 0);
                    if (left.x < rectTrs.sizeDelta.x / 2 + 20)
                    {
                        m_dir = MonDir.Right;
                    }

                    break;
                case MonDir.Right:
                    Vector3 right = this.transform.localPosition +
                    new Vector3(1, 0, 0) * speed * 60 * Time.deltaTime;
                    this.transform.localPosition = right;
                    img.transform.eulerAngles = new Vector3(0, 0, 0);
                    if (right.x > MonsterGameCtrl.instance.ScreenInfo.x - rectTrs.sizeDelta.x / 2 - 20)
                    {
                        m_dir = MonDir.Left;
                    }
                    break;
            }
        }
    }
}
