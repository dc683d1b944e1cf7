/*
 * Moves one flying object through a UI-space side-scroller and reacts to what it touches. Each
 * frame it moves only while the shared FlyPlayerController reports Run. The trigger handler uses
 * the other collider's name and this object's objectType to end the run, add score, grant or spend
 * a shield, or speed the player up. Enemies that are not bullets return to EnemyBorn's pool
 * through ReturnPool. Because a pooled object is re-enabled, Init runs again on OnEnable. Enemy3
 * spawns bullets that carry this same component with isBullet set, and Enemy4 shows a warning and
 * then attaches a fire column.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class EnemyMove : MonoBehaviour
{
    public EnemyType enemyType;
    public float Speed = 2f;
    public ObjectType objectType;
    /// <summary>
    /// Vertical direction of the Enemy2 zigzag: randomised in Init, then flipped by Update at the
    /// height limits.
    /// </summary>
    private bool bevelUp = true;
    private bool enemyIsAlive = true;
    /// <summary>
    /// Set only by MakeBullet on spawned copies; bullets are destroyed instead of pooled and never
    /// add score.
    /// </summary>
    private bool isBullet;
    public GameObject deathEffect;
    private GameObject bullet;
    private GameObject huoZhu;
    /// <summary>
    /// Passed unchanged to FlyPlayerController.AddScore, which reads its format.
    /// </summary>
    public string addScore = "20|";
    void Start()
    {
        Init();
    }

    void OnEnable()
    {
        Init();
    }
    void Init()
    {
        // OnEnable runs before Start on first spawn, so Init runs twice; stopping coroutines first
        // leaves only one fire loop or fire column running.
        StopAllCoroutines();
        switch (enemyType)
        {
            case EnemyType.Enemy2:
                bevelUp = Random.Range(0, 2) == 0 ? true : false;
                break;
            case EnemyType.Enemy3:
                Fire();
                break;
            case EnemyType.Enemy4:
                BigFire();
                break;
        }
        // MakeBullet waits one frame before its first check of this flag, so it sees true even
        // though Fire starts before this line.
        enemyIsAlive = true;
    }
    void Update()
    {
        // In any other state the object freezes and the exit check below is skipped.
        if (FlyPlayerController.Instance.gameStates == GameStates.Run && enemyIsAlive)
        {
            transform.Translate(Vector3.right * Speed * Time.deltaTime);
        }
        else { return; }
        if (enemyType == EnemyType.Enemy2)
        {
            // Enemy2 bounces between y 327 and -350 at a quarter of its speed; for example, Speed
            // 2 gives 0.5 units per second vertically.
            if (transform.localPosition.y > 327)
            {
                bevelUp = false;
            }
            else if (transform.localPosition.y < -350)
            {
                bevelUp = true;
            }
            if (bevelUp)
            {
                transform.Translate(Vector3.up * Speed * 0.25f * Time.deltaTime);
            }
            else
            {
                transform.Translate(Vector3.down * Speed * 0.25f * Time.deltaTime);
            }
        }
        // Pooled enemies are reused, while bullets and pickups are destroyed.
        if (transform.localPosition.x < -2274 || FlyPlayerController.Instance.gameStates == GameStates.Stop)
        {
            if (objectType == ObjectType.Enemy && !isBullet)
            {
                ReturnPool();
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
    void OnTriggerEnter2D(Collider2D init)
    {
        // A dying enemy ignores further hits while it fades out.
        if (!enemyIsAlive) return;
        if (FlyPlayerController.Instance.gameStates == GameStates.Run)
        {
            if (init.name == "Player" && objectType == ObjectType.Enemy)
            {
                // Pause also freezes every object, because Update moves only in Run.
                FlyPlayerController.Instance.gameStates = GameStates.Pause;
                StartCoroutine(FlyPlayerController.Instance.Death());
                if (!isBullet)
                {
                    EnemyAttack();
                }
            }
            if (init.name == "Player" || init.name =="fanghuzhao")
            {
                if (objectType == ObjectType.Reward)
                {
                    FlyPlayerController.Instance.AddScore(addScore);
                    Destroy(gameObject);
                }
            }
            // Enemy4 cannot be killed by an attack or by the shield.
            if (init.name == "Attack" && objectType == ObjectType.Enemy && enemyType != EnemyType.Enemy4)
            {
                if (isBullet)
                {
                    Destroy(gameObject);
                    return;
                }
                FlyPlayerController.Instance.AddScore(addScore);
                enemyIsAlive = false;
                EnemyDeath();
                StopAllCoroutines();
            }
            if (init.name == "fanghuzhao" && objectType == ObjectType.Enemy && enemyType != EnemyType.Enemy4)
            {
                if (isBullet)
                {
                    Destroy(gameObject);
                    return;
                }
                FlyPlayerController.Instance.AddScore(addScore);
                enemyIsAlive = false;
                EnemyDeath();
            }
            if (init.name == "Player" && objectType == ObjectType.Protect)
            {
                FlyPlayerController.Instance.GetProtect();
                FlyPlayerController.Instance.AddScore(addScore);
                Destroy(gameObject);
            }
            if (init.name == "fanghuzhao" && objectType == ObjectType.Protect)
            {
                FlyPlayerController.Instance.UseProtect();
                FlyPlayerController.Instance.AddScore(addScore);
                Destroy(gameObject);
            }
            if (init.name == "Player" || init.name == "fanghuzhao")
            {
                if (objectType == ObjectType.Accelerate)
                {
                    FlyPlayerController.Instance.Accelerate();
                    FlyPlayerController.Instance.AddScore(addScore);
                    Destroy(gameObject);
                }
            }
        }

    }
    /// <summary>
    /// Physics throws the body up and to the right at (2, 4) while the image fades over 1 second,
    /// and the object is pooled once the fade ends.
    /// </summary>
    void EnemyDeath()
    {
        Rigidbody2D rig = gameObject.AddComponent<Rigidbody2D>();
        rig.velocity = Vector2.up * 4;
        rig.velocity += Vector2.right * 2;
        Image img = GetComponentInChildren<Image>();
        img.DOColor(new Color(1, 1, 1, 0), 1);
        GameObject go = Instantiate(deathEffect);
        go.transform.SetParent(transform, false);
        go.transform.localPosition = Vector3.zero;
        Invoke("ReturnPool", 1);
    }
    /// <summary>
    /// Removes the Rigidbody2D added by EnemyDeath and restores full alpha, so a reused enemy shows
    /// normally.
    /// </summary>
    void ReturnPool()
    {
        StopAllCoroutines();
        enemyIsAlive = false;
        enemyType = EnemyType.Enemy1;
        Rigidbody2D rig = gameObject.GetComponent<Rigidbody2D>();
        if (rig != null) { Destroy(rig); }
        EnemyBorn.instance.enemyPool.Add(gameObject.GetComponent<RectTransform>());
        gameObject.SetActive(false);
        Image img = GetComponentInChildren<Image>();
        img.DOColor(new Color(1, 1, 1, 1), 0.1f);
    }
    public void Fire()
    {
        StartCoroutine(MakeBullet());
    }
    IEnumerator MakeBullet()
    {
        yield return null;
        bullet = Resources.Load("Fly/Bullet") as GameObject;
        RectTransform bull = bullet.GetComponent<RectTransform>();
        while (enemyIsAlive)
        {
            yield return new WaitForSeconds(1.5f);
            // Leaving Run ends the loop for good, and it does not restart when play resumes.
            if (FlyPlayerController.Instance.gameStates != GameStates.Run) yield break;
            RectTransform Go = Instantiate(bull);
            Go.SetParent(transform.parent, false);
            // The bullet appears 90 units left of and 50 units below the shooter, under the same
            // parent.
            Go.localPosition = new Vector3(transform.localPosition.x - 90, transform.localPosition.y - 50, 0);
            EnemyMove EM = Go.GetComponent<EnemyMove>();
            // The bullet moves at 4/3 of the shooter's speed; for example, Speed 3 gives 4.
            EM.Speed = Speed + Speed / 3;
            EM.isBullet = true;
            FlyPlayerController.Instance.playAudio(FlyPlayerController.Instance.audioZiDan);
        }
    }
    public void BigFire()
    {
        StartCoroutine(MakeHuoZhu());
    }
    IEnumerator MakeHuoZhu()
    {
        huoZhu = Resources.Load("Fly/huozhu") as GameObject;
        RectTransform HZ = huoZhu.GetComponent<RectTransform>();
        StartCoroutine(FireWarning());
        // The delay shrinks as Speed grows: Speed 4 waits 1 + 10/5 × 0.5 = 2 seconds, and Speed 14
        // waits 1 second.
        yield return new WaitForSeconds(1 + (14 - Speed) / 5 * 0.5f);
        RectTransform Go = Instantiate(HZ);
        // Parented to the enemy so the fire column travels with it.
        Go.SetParent(transform, false);
        Go.localPosition = new Vector3(23, 0, 0);
        FlyPlayerController.Instance.playAudio(FlyPlayerController.Instance.audioHuoZhu);
    }
    IEnumerator FireWarning()
    {
        GameObject warning = Resources.Load("Fly/warning") as GameObject;
        yield return new WaitForSeconds(0);
        RectTransform FW = warning.GetComponent<RectTransform>();
        RectTransform Go = Instantiate(FW);
        Go.SetParent(transform.parent, false);
        // Placed at a fixed x of -808 at the enemy's current height, and given the enemy so
        // FlyWarning can refer to it.
        Go.localPosition = new Vector3(-808, transform.localPosition.y, -20);
        Go.GetComponent<FlyWarning>().enemy = this.gameObject;
        FlyPlayerController.Instance.playAudio(FlyPlayerController.Instance.audioYuJing);
    }
    void EnemyAttack()
    {
        // When the player is hit, the enemy spins to face the other way.
        transform.DORotate(new Vector3(0, 180, 359), 0.5f, RotateMode.FastBeyond360);
    }
}
