/*
 * An enemy that moves in timed bursts. While walking, it launches one four-point zigzag tween
 * along its direction every moveInterVal seconds. MoveByTime checks whether the zigzag's last
 * point would leave the screen. If it would, MoveByTime reverses the direction and hands off to
 * Go, which builds the same pattern with no bounds check. Vertical zigzags are DOTween sequences
 * of four eased legs that mirror the sprite and play the effect at the side peaks. Horizontal ones
 * are a single CatmullRom path. After the fifth burst the interval shortens from 3 to 2 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class MCurveEnemy : MEnemyCtrl
{
    // offset
    private float h_dis = 300;
    /// <summary>
    /// Step sizes come from these offsets: x = h_dis/4 = 75 along the travel axis and y = v_dis/3 ≈
    /// 126.7 sideways, so one burst travels 300 units.
    /// </summary>
    private float v_dis = 380;

    float moveInterVal = 3;

    float timeCounter;
    int count;

    public ParticleSystem effect;

    Sequence sq;

    void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    void Start()
    {
        setId(4);
        Hp = 2 + "|";
        speed = 5;
        // Starting the counter at the interval makes the first burst fire on the first walking
        // frame.
        timeCounter = moveInterVal;
        score = 50 + "|";
    }

    // Update is called once per frame
    void Update()
    {
        if (m_state == MMoveState.Walk)
        {
            timeCounter += Time.deltaTime;

            if (timeCounter >= moveInterVal)
            {
                // The count rises once per burst. On the fifth burst the interval drops to 2 and
                // stays there; later multiples of 5 set the same value again.
                count += 1;
                if (count % 5 == 0)
                {
                    moveInterVal = 2;
                }
                // The elapsed time, at least the interval (for example 3.02), becomes the tween
                // duration, so each burst lasts about as long as the wait before it.
                MoveByTime(timeCounter);
                timeCounter = 0;
            }
        }

    }

    /// <summary>
    /// MoveByTime builds one burst from the current position in m_dir, or reverses m_dir and
    /// delegates to Go when the last point falls outside the screen.
    /// </summary>
    void MoveByTime(float time)
    {
        sq = DOTween.Sequence();
        Tween nextTween;
        float h = h_dis;
        float v = v_dis;
        // With the defaults, x = 75 and y ≈ 126.7. Vertical patterns swing 1.5y ≈ 190 sideways,
        // while horizontal ones swing only y.
        float x = h / 4;
        float y = v / 3;
        switch (m_dir)
        {
            case MonDir.Up:
                // Upward points relative to the start are (-190, 75), (0, 150), (190, 225) and (0,
                // 300): a left-right zigzag ending 300 higher.
                Vector3 up1 = this.transform.localPosition + new Vector3(-y * 1.5f, x, 0);
                Vector3 up2 = this.transform.localPosition + new Vector3(0, x * 2, 0);
                Vector3 up3 = this.transform.localPosition + new Vector3(y * 1.5f, x * 3, 0);
                Vector3 up4 = this.transform.localPosition + new Vector3(0, x * 4, 0);

                // Only the final point is tested, against the top of the screen, with no margin
                // for the sprite's size.
                if (up4.y > MonsterGameCtrl.instance.ScreenInfo.y)
                {
                    m_dir = MonDir.Down;
                    // Go starts from the same current position but heads the opposite way.
                    Go(m_dir, x, y, time);
                }
                else
                {
                    // The facing is set before the first leg. Each leg's OnComplete sets the
                    // facing for the next leg, and the effect plays when the enemy reaches a side
                    // peak, after legs 1 and 3.
                    img.transform.eulerAngles = new Vector3(0, 180, 0);
                    nextTween = this.transform.DOLocalMove(up1, time / 4).SetEase(Ease.InSine).OnComplete(
                        () =>
                        {
                            img.transform.eulerAngles = new Vector3(0, 0, 0);
                            effect.Play();
                        });
                    // Appending chains the legs so they run one after another, each taking a
                    // quarter of the duration, with InSine easing into a peak and OutSine easing
                    // out of it.
                    sq.Append(nextTween);

                    nextTween = this.transform.DOLocalMove(up2, time / 4).SetEase(Ease.OutSine).OnComplete(
                        () => { img.transform.eulerAngles = new Vector3(0, 0, 0); }
                        );
                    sq.Append(nextTween);

                    nextTween = this.transform.DOLocalMove(up3, time / 4).SetEase(Ease.InSine).OnComplete(
                        () =>
                        {
                            img.transform.eulerAngles = new Vector3(0, 180, 0);
                            effect.Play();
                        }
                        );
                    sq.Append(nextTween);

                    nextTween = this.transform.DOLocalMove(up4, time / 4).SetEase(Ease.OutSine);
                    sq.Append(nextTween);
                }
                break;
            case MonDir.Down:
                // Downward mirrors upward: (190, -75), (0, -150), (-190, -225), (0, -300), checked
                // against a bottom edge at 0.
                Vector3 down1 = this.transform.localPosition + new Vector3(y * 1.5f, -x, 0);
                Vector3 down2 = this.transform.localPosition + new Vector3(0, -x * 2, 0);
                Vector3 down3 = this.transform.localPosition + new Vector3(-y * 1.5f, -x * 3, 0);
                Vector3 down4 = this.transform.localPosition + new Vector3(0, -x * 4, 0);

                if (down4.y < 0)
                {
                    m_dir = MonDir.Up;
                    Go(m_dir, x, y, time);
                }
                else
                {
                    img.transform.eulerAngles = new Vector3(0, 0, 0);
                    nextTween = this.transform.DOLocalMove(down1, time / 4).SetEase(Ease.InSine).OnComplete(
                        () =>
                        {
                            img.transform.eulerAngles = new Vector3(0, 180, 0);
                            effect.Play();
                        });
                    sq.Append(nextTween);

                    nextTween = this.transform.DOLocalMove(down2, time / 4).SetEase(Ease.OutSine).OnComplete(
                    () => { img.transform.eulerAngles = new Vector3(0, 180, 0); });
                    sq.Append(nextTween);

                    nextTween = this.transform.DOLocalMove(down3, time / 4).SetEase(Ease.InSine).OnComplete(
                        () =>
                        {
                            img.transform.eulerAngles = new Vector3(0, 0, 0);
                            effect.Play();
                        });
                    sq.Append(nextTween);

                    nextTween = this.transform.DOLocalMove(down4, time / 4).SetEase(Ease.OutSine);
                    sq.Append(nextTween);
                }
                break;

            case MonDir.Left:
                // Horizontal points are (±75, 126.7), (±150, 0), (±225, -126.7) and (±300, 0). One
                // CatmullRom path curves through them over the whole duration.
                Vector3 left1 = this.transform.localPosition + new Vector3(-x, y, 0);
                Vector3 left2 = this.transform.localPosition + new Vector3(-x * 2, 0, 0);
                Vector3 left3 = this.transform.localPosition + new Vector3(-x * 3, -y, 0);
                Vector3 left4 = this.transform.localPosition + new Vector3(-x * 4, 0, 0);
                // The facing is set before the bounds check, so on reversal it briefly faces left
                // until Go sets it to right.
                img.transform.eulerAngles = new Vector3(0, 180, 0);
                if (left4.x < 0)
                {
                    m_dir = MonDir.Right;
                    Go(m_dir, x, y, time);
                }
                else
                {
                    // This path tween is separate from sq, and the effect plays once at the start
                    // of the burst instead of at each peak.
                    this.transform.DOLocalPath(new Vector3[]
                    {
                    left1,left2,left3,left4
                    }, time, PathType.CatmullRom);
                    effect.Play();
                }
                break;

            case MonDir.Right:
                Vector3 right1 = this.transform.localPosition + new Vector3(x, y, 0);
                Vector3 right2 = this.transform.localPosition + new Vector3(x * 2, 0, 0);
                Vector3 right3 = this.transform.localPosition + new Vector3(x * 3, -y, 0);
                Vector3 right4 = this.transform.localPosition + new Vector3(x * 4, 0, 0);
                img.transform.eulerAngles = new Vector3(0, 0, 0);
                if (right4.x > MonsterGameCtrl.instance.ScreenInfo.x)
                {
                    m_dir = MonDir.Left;
                    Go(m_dir, x, y, time);
                }
                else
                {
                    this.transform.DOLocalPath(new Vector3[]
                        {
                    right1,right2,right3,right4
                        }, time, PathType.CatmullRom);
                    effect.Play();
                }
                break;
        }
    }

    /// <summary>
    /// Go builds the same four patterns as MoveByTime without any screen check, and is called only
    /// right after a direction reversal.
    /// </summary>
    void Go(MonDir dir, float x, float y, float time)
    {
        sq = DOTween.Sequence();
        Tween nextTween;
        switch (dir)
        {
            case MonDir.Up:
                Vector3 up1 = this.transform.localPosition + new Vector3(-y * 1.5f, x, 0);
                Vector3 up2 = this.transform.localPosition + new Vector3(0, x * 2, 0);
                Vector3 up3 = this.transform.localPosition + new Vector3(y * 1.5f, x * 3, 0);
                Vector3 up4 = this.transform.localPosition + new Vector3(0, x * 4, 0);
                img.transform.eulerAngles = new Vector3(0, 180, 0);
                nextTween = this.transform.DOLocalMove(up1, time / 4).SetEase(Ease.InSine).OnComplete(
                    () =>
                    {
                        img.transform.eulerAngles = new Vector3(0, 0, 0);
                        effect.Play();
                    });

                sq.Append(nextTween);

                nextTween = this.transform.DOLocalMove(up2, time / 4).SetEase(Ease.OutSine).OnComplete(
                    () => { img.transform.eulerAngles = new Vector3(0, 0, 0); }
                    );

                sq.Append(nextTween);

                nextTween = this.transform.DOLocalMove(up3, time / 4).SetEase(Ease.InSine).OnComplete(
                    () =>
                    {
                        img.transform.eulerAngles = new Vector3(0, 180, 0);
                        effect.Play();
                    }
                    );
                sq.Append(nextTween);

                nextTween = this.transform.DOLocalMove(up4, time / 4).SetEase(Ease.OutSine);
                sq.Append(nextTween);
                break;
            case MonDir.Down:
                Vector3 down1 = this.transform.localPosition + new Vector3(y * 1.5f, -x, 0);
                Vector3 down2 = this.transform.localPosition + new Vector3(0, -x * 2, 0);
                Vector3 down3 = this.transform.localPosition + new Vector3(-y * 1.5f, -x * 3, 0);
                Vector3 down4 = this.transform.localPosition + new Vector3(0, -x * 4, 0);
                img.transform.eulerAngles = new Vector3(0, 0, 0);
                nextTween = this.transform.DOLocalMove(down1, time / 4).SetEase(Ease.InSine).OnComplete(
                    () =>
                    {
                        img.transform.eulerAngles = new Vector3(0, 180, 0);
                        effect.Play();
                    }
                    );
                sq.Append(nextTween);

                nextTween = this.transform.DOLocalMove(down2, time / 4).SetEase(Ease.OutSine).OnComplete(
                () => { img.transform.eulerAngles = new Vector3(0, 180, 0); });
                sq.Append(nextTween);

                nextTween = this.transform.DOLocalMove(down3, time / 4).SetEase(Ease.InSine).OnComplete(
                    () =>
                    {
                        img.transform.eulerAngles = new Vector3(0, 0, 0);
                        effect.Play();
                    });
                sq.Append(nextTween);

                nextTween = this.transform.DOLocalMove(down4, time / 4).SetEase(Ease.OutSine);
                sq.Append(nextTween);
                break;

            case MonDir.Left:
                Vector3 left1 = this.transform.localPosition + new Vector3(-x, y, 0);
                Vector3 left2 = this.transform.localPosition + new Vector3(-x * 2, 0, 0);
                Vector3 left3 = this.transform.localPosition + new Vector3(-x * 3, -y, 0);
                Vector3 left4 = this.transform.localPosition + new Vector3(-x * 4, 0, 0);
                img.transform.eulerAngles = new Vector3(0, 180, 0);
                this.transform.DOLocalPath(new Vector3[]
                    {
                    left1,left2,left3,left4
                    }, time, PathType.CatmullRom);
                effect.Play();
                break;

            case MonDir.Right:
                Vector3 right1 = this.transform.localPosition + new Vector3(x, y, 0);
                Vector3 right2 = this.transform.localPosition + new Vector3(x * 2, 0, 0);
                Vector3 right3 = this.transform.localPosition + new Vector3(x * 3, -y, 0);
                Vector3 right4 = this.transform.localPosition + new Vector3(x * 4, 0, 0);
                img.transform.eulerAngles = new Vector3(0, 0, 0);
                this.transform.DOLocalPath(new Vector3[]
                    {
                    right1,right2,right3,right4
                    }, time, PathType.CatmullRom);
                effect.Play();
                break;
        }
    }
}
