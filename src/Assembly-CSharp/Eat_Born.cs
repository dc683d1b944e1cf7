/*
 * Spawns enemies and pickup props for one side of the play area on timers. BeginBorn sets up
 * repeating invokes, one per enemy grade offset and one per prop type. Each enemy invoke builds an
 * Eat_EnemyAttribute from the inspector size, speed and score for its offset plus the player's
 * current grade, and BornEnemy instantiates the prefab and hands that attribute to its
 * Eat_EnemyControl. NextBornGrade cancels the schedule, restarts it 1.5 seconds later and resizes
 * enemies already on screen. lessBornTime carries over between restarts, so each new round spawns
 * the three larger grades more often.
 */
using UnityEngine;
using UnityEngine.UI;

public class Eat_Born : MonoBehaviour
{
    public BornSide bornSide;
    public RectTransform enemy;
    public RectTransform accelerateProps;
    public RectTransform scoreProps;
    public RectTransform sizeProps;
    public Transform propsParent;
    public float minusTwoBornTime;
    public float minusTwoSizeRatio;
    public float minusTwoSpeed;
    public float minusOneBornTime;
    public float minusOneSizeRatio;
    public float minusOneSpeed;
    public float sameGradeBornTime;
    public float sameGradeSizeRatio;
    public float sameGradeSpeed;
    public float biggerOneBornTime;
    public float biggerOneSizeRatio;
    public float biggerOneSpeed;
    public float biggerTwoBornTime;
    public float biggerTwoSizeRatio;
    public float biggerTwoSpeed;
    public float biggerThreeBornTime;
    public float biggerThreeSizeRatio;
    public float biggerThreeSpeed;
    /// <summary>
    /// Subtracted from the repeat periods of the three larger grades; grows by 0.25 per
    /// BornMananger call up to 9, e.g. 2, then 2.25, reaching the cap after 28 calls.
    /// </summary>
    private float lessBornTime = 2f;
    /// <summary>
    /// These score strings are stored in the attribute and passed unchanged to
    /// Eat_Mananger.AddScore when the player eats an enemy of that offset.
    /// </summary>
    private string minusTwoScore = "100|";
    private string minusOneScore = "200|";
    private string sameGradeScore = "250|";
    private string biggerOneScore = "300|";
    private string biggerTwoScore = "350|";
    private string biggerThreeScore = "400|";

    public void BeginBorn()
    {
        // Clears any earlier schedule first so that calling BeginBorn twice does not stack
        // duplicate spawn timers.
        base.CancelInvoke();
        this.BornMananger();
    }

    public void StopBorn()
    {
        base.StopAllCoroutines();
        base.CancelInvoke();
    }

    public void BornEnemy(Eat_EnemyAttribute EEA)
    {
        // Random spawn height in [-450, 450]; the x is taken from this spawner's world position x.
        float num = Random.Range(-450f, 450f);
        RectTransform transform = Object.Instantiate<RectTransform>(this.enemy);
        transform.SetParent(base.transform, false);
        transform.localPosition = new Vector3(base.transform.position.x, num, 0f);
        Eat_EnemyControl control = transform.GetComponent<Eat_EnemyControl>();
        Image component = transform.GetComponent<Image>();
        // Grade can exceed the number of models, so the index wraps: Grade 7 with 5 models uses
        // model 2.
        component.overrideSprite = Eat_Mananger.Instance.modelList[EEA.Grade % Eat_Mananger.Instance.modelList.Length];
        // Called after the sprite is set, so Initialization sizes the image from this sprite.
        control.GetAttribute(EEA);
    }

    private void BornGradeMinusTwo2()
    {
        // The GradeRange offsets 0 to 5 passed by these six methods set how far above the player's
        // grade each spawned enemy is.
        this.BornEnemy(this.SetEEA(this.minusTwoSizeRatio, this.minusTwoSpeed, 0, this.minusTwoScore));
    }

    private void BornGradeMinusOne2()
    {
        this.BornEnemy(this.SetEEA(this.minusOneSizeRatio, this.minusOneSpeed, 1, this.minusOneScore));
    }

    private void BornsameGrade2()
    {
        this.BornEnemy(this.SetEEA(this.sameGradeSizeRatio, this.sameGradeSpeed, 2, this.sameGradeScore));
    }

    private void BornGradebiggerOne2()
    {
        this.BornEnemy(this.SetEEA(this.biggerOneSizeRatio, this.biggerOneSpeed, 3, this.biggerOneScore));
    }

    private void BornGradebiggerTwo2()
    {
        this.BornEnemy(this.SetEEA(this.biggerTwoSizeRatio, this.biggerTwoSpeed, 4, this.biggerTwoScore));
    }

    private void BornGradebiggerThree2()
    {
        this.BornEnemy(this.SetEEA(this.biggerThreeSizeRatio, this.biggerThreeSpeed, 5, this.biggerThreeScore));
    }

    private void BornMananger()
    {
        // Each delay and period is randomized once here, so that jitter holds for the whole round
        // until the next BeginBorn; larger grades get wider jitter.
        base.InvokeRepeating("BornGradeMinusTwo2", this.RandomNumber(2f, 4f), this.minusTwoBornTime + this.RandomNumber(-1f, 1f));
        base.InvokeRepeating("BornGradeMinusOne2", this.RandomNumber(2f, 5f), this.minusOneBornTime + this.RandomNumber(-1.5f, 1.5f));
        base.InvokeRepeating("BornsameGrade2", this.RandomNumber(this.sameGradeBornTime - 3f, this.sameGradeBornTime - 1f), this.sameGradeBornTime + this.RandomNumber(-3f, 3f));
        // For example biggerOneBornTime 20 with lessBornTime 2 gives a period between 13 and 23
        // seconds.
        base.InvokeRepeating("BornGradebiggerOne2", this.RandomNumber(this.biggerOneBornTime - 5f, this.biggerOneBornTime - 2f), (this.biggerOneBornTime + this.RandomNumber(-5f, 5f)) - this.lessBornTime);
        base.InvokeRepeating("BornGradebiggerTwo2", this.RandomNumber(this.biggerTwoBornTime - 6f, this.biggerTwoBornTime - 3f), (this.biggerTwoBornTime + this.RandomNumber(-7.5f, 7.5f)) - this.lessBornTime);
        base.InvokeRepeating("BornGradebiggerThree2", this.RandomNumber(this.biggerThreeBornTime - 7f, this.biggerThreeBornTime - 4f), (this.biggerThreeBornTime + this.RandomNumber(-10f, 10f)) - this.lessBornTime);
        // Prop periods lengthen by the integer getInt returns for the player grade, e.g. 3 spaces
        // acceleration props 18 seconds apart.
        base.InvokeRepeating("BornAccelerateProps2", 15f, (float)(15 + Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade)));
        base.InvokeRepeating("BornScoreProps2", 18f, (float)(18 + Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade)));
        base.InvokeRepeating("BornSizeProps2", 23f, (float)(23 + Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade)));
        // Incremented after scheduling, so the current round still uses the old value.
        this.lessBornTime += 0.25f;
        if (this.lessBornTime >= 9f)
        {
            this.lessBornTime = 9f;
        }
    }

    private Eat_EnemyAttribute SetEEA(float sizeRatio, float speed, int GradeRange, string score)
    {
        // Grade and level both get the player's grade plus the offset; runSide is fixed at 1, and
        // lookSide is 1 for a left spawner and -1 otherwise, which Eat_EnemyControl uses as
        // movement direction and horizontal flip.
        return new Eat_EnemyAttribute { 
            sizeRatio = sizeRatio,
            Speed = speed,
            Grade = Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade) + GradeRange,
            level = Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade) + GradeRange,
            score = score,
            runSide = 1,
            lookSide = this.bornSide == BornSide.Left ? 1 : -1
        };
    }

    private float RandomNumber(float min, float max)
    {
        float num = Random.Range(min, max);
        return num;
    }

    public void NextBornGrade()
    {
        this.StopBorn();
        // The restart is delayed 1.5 seconds, leaving a gap with no new spawns.
        base.Invoke("BeginBorn", 1.5f);
        // Runs immediately, not after the delay, so enemies already on screen are resized against
        // the player grade as it stands now.
        this.ChagneSizeForRunningEnemy();
    }

    public void ChagneSizeForRunningEnemy()
    {
        // Only enemies parented under this spawner are found; eaten ones were reparented to the
        // player and are skipped.
        Eat_EnemyControl[] controlArray = base.transform.GetComponentsInChildren<Eat_EnemyControl>();
        for (int i = 0; i < controlArray.Length; i++)
        {
            controlArray[i].ChangeSizeInRuning();
        }
    }

    private void BornAccelerateProps2()
    {
        // Acceleration props come only from the left spawner, score and size props only from the
        // right, so each prop type appears on one side.
        if (this.bornSide == BornSide.Left)
        {
            this.BornProps(this.accelerateProps);
        }
    }

    private void BornScoreProps2()
    {
        if (this.bornSide == BornSide.Right)
        {
            this.BornProps(this.scoreProps);
        }
    }

    private void BornSizeProps2()
    {
        if (this.bornSide == BornSide.Right)
        {
            this.BornProps(this.sizeProps);
        }
    }

    private void BornProps(RectTransform RT)
    {
        float num = Random.Range(-400f, 400f);
        RectTransform transform = Object.Instantiate<RectTransform>(RT);
        transform.SetParent(this.propsParent, false);
        // Unlike enemies, props use this spawner's local x, are parented to propsParent and get a
        // y in [-400, 400].
        transform.localPosition = new Vector3(base.transform.localPosition.x, num, 0f);
        Eat_Props component = transform.GetComponent<Eat_Props>();
        // The first child's icon is looked up from the prop's propID.
        transform.transform.GetChild(0).GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(component.propID.ToString(), false);
        // runSide follows the spawner: 1 from the left, -1 from the right.
        if (this.bornSide == BornSide.Left)
        {
            transform.GetComponent<Eat_Props>().runSide = 1;
        }
        else
        {
            transform.GetComponent<Eat_Props>().runSide = -1;
        }
    }
}
