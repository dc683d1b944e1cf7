/*
 * Spawns pooled enemies and reward, protect and accelerate pickups as children of this object,
 * using Unity's InvokeRepeating timers. RunBegin resets the difficulty and schedules the first
 * wave. ChangeSpeed raises the difficulty by shortening enemy intervals and adding a speed bonus,
 * and StopIEC with AgainIEC reschedules enemy spawns so the new intervals take effect. Born and
 * BornProp spawn only while FlyPlayerController reports GameStates.Run. EatAccelerate adds a
 * temporary boost to live objects, and EnemySpeedDown later removes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyBorn : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so other scripts can reach the spawner without a lookup; if several exist, the
    /// last one to wake wins.
    /// </summary>
    public static EnemyBorn instance;

    public RectTransform enemy;
    /// <summary>
    /// Holds enemies waiting for reuse; GetEnemyPr takes from the front and instantiates the enemy
    /// prefab only when the list is empty.
    /// </summary>
    public List<RectTransform> enemyPool = new List<RectTransform>();
    /// <summary>
    /// Filled in Start with enemySprites[1] to [5]; Born picks index 0 or 1 for type 1, and index
    /// 2, 3 or 4 for types 2, 3 and 4.
    /// </summary>
    private Sprite[] enemySp = new Sprite[5];

    public RectTransform reward;
    public RectTransform protect;
    public RectTransform accelerate;

    //加速效果
    float addSpeedReal;
    /// <summary>
    /// Speed bonus added to every new spawn; ChangeSpeed raises it by EachAddSpeed up to
    /// MaxAddSpeed, and CleanAddSpeed sets it back to zero.
    /// </summary>
    float addSpeed
    {
        get { return addSpeedReal; }
        set
        {
            addSpeedReal = value;
        }
    }

    public float enemy1FirstBornTime, enemy2FirstBornTime = 8f, enemy3FirstBornTime = 15, enemy4FirstBornTime = 16;
    public float rewardFirstBornTime = 5f, protectFirstBornTime = 6f, accelerateFirstBornTime = 7f;

    /// <summary>
    /// Copies of the interval fields taken in Start, so CleanAddSpeed can undo the shortening done
    /// by ChangeSpeed.
    /// </summary>
    float firstEIT1, firstEIT2, firstEIT3, firstEIT4, firstRIT, firstPIT, firstAIT;
    public float EnemyLess1BornTime, EnemyLess2BornTime, EnemyLess3BornTime, EnemyLess4BornTime;
    public float Enemy1MinTime, Enemy2MinTime, Enemy3MinTime, Enemy4MinTime;
    public float EachAddSpeed, MaxAddSpeed;
    public float enemy1IntervalTime = 5f, enemy2IntervalTime = 8f, enemy3IntervalTime = 14.5f, enemy4IntervalTime = 15.5f;
    public float rewardIntervalTime = 9f, protectIntervalTime = 12f, accelerateIntervalTime = 14f;

    public MapMove[] maps;
    public float accelerateAddSpeed, accelerateKeepTime;
    /// <summary>
    /// True while an accelerate pickup is in effect; Born and BornProp then add accelerateAddSpeed
    /// so new spawns match the boosted ones.
    /// </summary>
    bool isAcceler = false;

    /// <summary>
    /// Starts at 1 and rises by one per ChangeSpeed call; type 3 spawns are scheduled only above 3,
    /// and type 4 only above 4.
    /// </summary>
    int difficultyLevel = 1;
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // These are still the inspector values here, captured before any ChangeSpeed call shortens
        // them.
        firstEIT1 = enemy1IntervalTime;
        firstEIT2 = enemy2IntervalTime;
        firstEIT3 = enemy3IntervalTime;
        firstEIT4 = enemy4IntervalTime;
        firstRIT = rewardIntervalTime;
        firstPIT = protectIntervalTime;
        firstAIT = accelerateIntervalTime;
        // Needs FlyPlayerController.Instance to be assigned already, with at least six entries in
        // enemySprites.
        enemySp[0] = FlyPlayerController.Instance.enemySprites[1];
        enemySp[1] = FlyPlayerController.Instance.enemySprites[2];
        enemySp[2] = FlyPlayerController.Instance.enemySprites[3];
        enemySp[3] = FlyPlayerController.Instance.enemySprites[4];
        enemySp[4] = FlyPlayerController.Instance.enemySprites[5];
    }

    RectTransform GetEnemyPr()
    {
        if (enemyPool.Count > 0)
        {
            RectTransform RT = enemyPool[0];
            enemyPool.RemoveAt(0);
            return RT;
        }
        else
        {
            // A new instance is parented without keeping its world position and left inactive;
            // Born activates it once its sprite, size and speed are set.
            RectTransform RT1 = Instantiate(enemy) as RectTransform;
            RT1.SetParent(transform, false);
            RT1.gameObject.SetActive(false);
            return RT1;
        }
    }

    #region 出生
    public void RunBegin()
    {
        // CleanAddSpeed must restore the base intervals before ObjectFirstBorn schedules with
        // them.
        CleanAddSpeed();//游戏重新开始需要清除变量
        // CancelInvoke with no name also drops a pending EnemySpeedDown, so the boost flag would
        // otherwise stay set.
        CancelInvoke();//清空上一盘里所有出生
        isAcceler = false;
        StopAllCoroutines();
        ObjectFirstBorn();
    }


    /// <summary>
    /// 终止出生
    /// </summary>
    public void StopIEC()
    {
        // Only enemy spawns are cancelled; the reward, protect and accelerate timers keep running.
        CancelInvoke("Enemy1Born");
        CancelInvoke("Enemy2Born");
        CancelInvoke("Enemy3Born");
        CancelInvoke("Enemy4Born");
    }

    /// <summary>
    /// 继续出生
    /// </summary>
    public void AgainIEC()
    {
        StopIEC();
        // InvokeRepeating takes the interval's value when called, so intervals shortened by
        // ChangeSpeed apply only after this reschedule.
        ObjectKeepBorn();
    } 

    /// <summary>
    /// 敌人出生
    /// </summary>
    /// <param name="RT">预制体</param>
    /// <param name="enemyType">等级</param>
    public void Born(RectTransform RT, int enemyType)
    {
        // Outside the Run state nothing spawns and no pooled object is used.
        if (FlyPlayerController.Instance.gameStates == GameStates.Run)
        {
            float randY = Random.Range(-315f, 315f);//随机位置
            // This is the integer overload, so randX is a whole number from -100 to 299; only type
            // 2 uses it, and other types spawn at x = 0.
            float randX = Random.Range(-100, 300);
            RectTransform enemyRT = GetEnemyPr();
            Image enemyImg = enemyRT.GetComponent<Image>();//变换图片
            enemyRT.localPosition = new Vector3(0, randY, 0);
            EnemyMove EM = enemyRT.GetComponent<EnemyMove>();
            switch (enemyType)
            {
                case 1://0级和1级敌人出生
                    // The integer Range excludes its max, so rand1 is 0 or 1, an even pick between
                    // the two lowest sprites.
                    float rand1 = Random.Range(0, 2);
                    if (rand1 == 0) { enemyImg.overrideSprite = enemySp[0]; }
                    else { enemyImg.overrideSprite = enemySp[1]; }
                    EM.enemyType = EnemyType.Enemy1;
                    EM.Speed = 4.5f;
                    break;
                case 2://2级敌人出生
                    enemyRT.localPosition = new Vector3(randX, randY, 0);
                    enemyImg.overrideSprite = enemySp[2];
                    EM.enemyType = EnemyType.Enemy2;
                    EM.Speed = 4.2f;
                    break;
                case 3://3级敌人出生
                    enemyImg.overrideSprite = enemySp[3];
                    EM.enemyType = EnemyType.Enemy3;
                    EM.Speed = 3.8f;
                    break;
                case 4://4级敌人出生
                    enemyImg.overrideSprite = enemySp[4];
                    EM.enemyType = EnemyType.Enemy4;
                    EM.Speed = 3.6f;
                    break;
            }


            // Size comes from the sprite, then every type except 4 is shrunk by a quarter: a
            // 200×100 sprite becomes 150×75.
            enemyImg.SetNativeSize();
            if (EM.enemyType != EnemyType.Enemy4)
            {
                enemyImg.rectTransform.sizeDelta = enemyImg.rectTransform.sizeDelta * 0.75f;
            }
            // Must run after resizing so the collider follows the displayed size; the 150×75
            // example gives a 105×60 box.
            ChangeEnemyCollider(EM, enemyImg);
            // Final speed is the base plus the bonus, plus the boost while accelerated: type 1
            // with addSpeed 1 and accelerateAddSpeed 2 moves at 7.5.
            EM.Speed += addSpeed;//速度加成
            if (isAcceler)
            {
                EM.Speed += accelerateAddSpeed;
            }


            enemyRT.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 道具出生
    /// </summary>
    public void BornProp(RectTransform RT, int propType)
    {
        if (FlyPlayerController.Instance.gameStates == GameStates.Run)
        {
            float randY = Random.Range(-315f, 315f);//随机位置
                                                    //生成
            RectTransform enemyRT = Instantiate(RT) as RectTransform;
            enemyRT.SetParent(transform, false);
            // Pickups are new instances, not pooled; x is this spawner's world x used as a local
            // coordinate, and y is random within ±315.
            enemyRT.localPosition = new Vector3(transform.position.x, randY, 0);

            EnemyMove EM = enemyRT.GetComponent<EnemyMove>();
            // GetComponentInChildren also checks the root, so the first Image found on the pickup
            // or its children gets the icon.
            Image enemyImg = enemyRT.GetComponentInChildren<Image>();
            switch (propType)
            {
                case 1:
                    enemyImg.overrideSprite = JhUtils.getWuPiIcon("1");
                    EM.Speed = 4.2f;
                    EM.addScore = "80|";
                    EM.objectType = ObjectType.Reward;
                    break;
                case 2:
                    enemyImg.overrideSprite = JhUtils.getWuPiIcon("5");
                    EM.Speed = 4f;
                    EM.addScore = "50|";
                    EM.objectType = ObjectType.Protect;
                    break;
                case 3:
                    enemyImg.overrideSprite = JhUtils.getWuPiIcon("7");
                    EM.Speed = 4.4f;
                    EM.addScore = "50|";
                    EM.objectType = ObjectType.Accelerate;
                    break;
            }

            // Same speed rule as Born: the base plus the bonus, plus the boost while accelerated.
            EM.Speed += addSpeed;//速度加成
            if (isAcceler)
            {
                EM.Speed += accelerateAddSpeed;
            }
        }
    }
    #endregion

    void ChangeEnemyCollider(EnemyMove EM, Image img)
    {
        // Only objects marked ObjectType.Enemy get their collider resized; the z of 10 is dropped
        // when the value is converted to the collider's Vector2 size.
        if (EM.objectType == ObjectType.Enemy)
        {
            EM.gameObject.GetComponent<BoxCollider2D>().size = new Vector3(
                    img.rectTransform.sizeDelta.x * 0.7f, img.rectTransform.sizeDelta.y * 0.8f, 10);
        }
    }

    /// <summary>
    /// 游戏开始时开启出生队列
    /// </summary>
    public void ObjectFirstBorn()
    {
        // Enemy types 3 and 4 are not started here; they start only through ObjectKeepBorn once
        // difficultyLevel is high enough.
        InvokeRepeating("Enemy1Born", enemy1FirstBornTime, enemy1IntervalTime);
        InvokeRepeating("Enemy2Born", enemy2FirstBornTime, enemy2IntervalTime);
        InvokeRepeating("RewardBorn", rewardFirstBornTime, rewardIntervalTime);
        InvokeRepeating("ProtectBorn", protectFirstBornTime, protectIntervalTime);
        InvokeRepeating("AccelerateBorn", accelerateFirstBornTime, accelerateIntervalTime);
    }

    /// <summary>
    /// 剩余时间继续出生
    /// </summary>
    public void ObjectKeepBorn()
    {
        // Here the first delay equals the interval, so after a reschedule each type waits a full
        // interval before its next spawn.
        InvokeRepeating("Enemy1Born", enemy1IntervalTime, enemy1IntervalTime);
        InvokeRepeating("Enemy2Born", enemy2IntervalTime, enemy2IntervalTime);
        if (difficultyLevel > 3)
        {
            InvokeRepeating("Enemy3Born", enemy3IntervalTime, enemy3IntervalTime);
        }
        if (difficultyLevel > 4)
        {
            InvokeRepeating("Enemy4Born", enemy4IntervalTime, enemy4IntervalTime);
        }
    }

    void Enemy1Born()
    {
        Born(enemy, 1);
    }

    void Enemy2Born()
    {
        Born(enemy, 2);
    }

    void Enemy3Born()
    {
        Born(enemy, 3);
    }

    void Enemy4Born()
    {
        Born(enemy, 4);
    }

    void RewardBorn()
    {
        BornProp(reward, 1);
    }

    void ProtectBorn()
    {
        // All three pickup spawners pass the reward prefab; propType alone decides the icon,
        // score, speed and kind.
        BornProp(reward, 2);
    }

    void AccelerateBorn()
    {
        BornProp(reward, 3);
    }

    /// <summary>
    /// Each call is one difficulty step. With an interval of 5, a step of 0.5 and a minimum of 3,
    /// successive calls give 4.5, 4, 3.5 and 3, and it then stays at 3.
    /// </summary>
    public void ChangeSpeed()
    {
        difficultyLevel++;
        enemy1IntervalTime -= EnemyLess1BornTime;
        enemy2IntervalTime -= EnemyLess2BornTime;

        if (difficultyLevel > 3)
        {
            enemy3IntervalTime -= EnemyLess3BornTime;
        }

        // Pickup timers are restarted faster only on reaching level 5. With the defaults, reward
        // waits 4 s then repeats every 5 s, protect 2 s then 6 s, and accelerate 0 s then 6 s.
        if (difficultyLevel == 5)
        {
            CancelInvoke("RewardBorn");
            CancelInvoke("ProtectBorn");
            CancelInvoke("AccelerateBorn");
            InvokeRepeating("RewardBorn", rewardFirstBornTime - 1f, rewardIntervalTime - 4f);
            InvokeRepeating("ProtectBorn", protectFirstBornTime - 4f, protectIntervalTime - 6f);
            InvokeRepeating("AccelerateBorn", accelerateFirstBornTime - 7f, accelerateIntervalTime - 8f);
        }

        if (difficultyLevel > 5)
        {
            enemy4IntervalTime -= EnemyLess4BornTime;
        }

        // Clamping runs on every call, even for types whose interval has not been shortened yet.
        if (enemy1IntervalTime <= Enemy1MinTime)
        {
            enemy1IntervalTime = Enemy1MinTime;
        }

        if (enemy2IntervalTime <= Enemy2MinTime)
        {
            enemy2IntervalTime = Enemy2MinTime;
        }

        if (enemy3IntervalTime <= Enemy3MinTime)
        {
            enemy3IntervalTime = Enemy3MinTime;
        }

        if (enemy4IntervalTime <= Enemy4MinTime)
        {
            enemy4IntervalTime = Enemy4MinTime;
        }

        addSpeed += EachAddSpeed;
        if (addSpeed >= MaxAddSpeed)
        {
            addSpeed = MaxAddSpeed;
        }
    }

    /// <summary>
    /// 清除敌人速度
    /// </summary>
    public void CleanAddSpeed()
    {
        // Relies on Start having stored the base intervals.
        difficultyLevel = 1;
        addSpeed = 0;
        enemy1IntervalTime = firstEIT1;
        enemy2IntervalTime = firstEIT2;
        enemy3IntervalTime = firstEIT3;
        enemy4IntervalTime = firstEIT4;
        rewardIntervalTime = firstRIT;
        protectIntervalTime = firstPIT;
        accelerateIntervalTime = firstAIT;
    }

    int RandomNumber(int MaxNumber)
    {
        // The integer Range excludes its max, so the result is 1 to MaxNumber - 1.
        int randomTemp = Random.Range(1, MaxNumber);
        return randomTemp;
    }

    public void EatAccelerate()
    {
        Debug.Log("加速");
        // Only a pickup taken while not accelerated boosts live enemies and maps; later pickups
        // just restart the timer, so the boost never stacks.
        if (!isAcceler)//为限制反复叠加速度
        {
            // Inactive pooled enemies are left alone, so they don't carry the boost when reused.
            EnemyMove[] Es = transform.GetComponentsInChildren<EnemyMove>();
            foreach (EnemyMove e in Es)
            {
                if (e.gameObject.activeSelf)
                {
                    e.Speed += accelerateAddSpeed;
                }
            }

            foreach (MapMove m in maps)
            {
                m.Accelerate(accelerateAddSpeed,accelerateKeepTime);
            }
        }

        isAcceler = true;
        // Cancelling first makes the boost end accelerateKeepTime after the latest pickup.
        CancelInvoke("EnemySpeedDown");
        Invoke("EnemySpeedDown", accelerateKeepTime);
    }

    void EnemySpeedDown()
    {
        isAcceler = false;
        // Subtracts from every active child, including those spawned during the boost, since Born
        // and BornProp gave them the same extra speed.
        EnemyMove[] Es = transform.GetComponentsInChildren<EnemyMove>();
        foreach (EnemyMove e in Es)
        {
            if (e.gameObject.activeSelf)
            {
                e.Speed -= accelerateAddSpeed;
            }
        }
    }
}
