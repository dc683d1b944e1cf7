/*
 * Moves a joystick-controlled player in a UI-based eating game and scrolls its parent map layer to
 * follow it. Joystick input sets a Rigidbody2D velocity and flips the sprite to face left or
 * right. Size and speed pickups resize the image and collider with DOTween tweens, and Invoke
 * timers undo them. When an enemy eats the player, the game is paused and the player is reparented
 * under the enemy and shrunk to zero. After a delay, the manager's StopGame is called. ReturnZero
 * and the other methods rely on references that Start caches.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EatPlayer : MonoBehaviour
{
    public float initialSpeed;
    private Eat_JoyStick js;
    private Transform parentLayer;
    public float sizeRatio;
    private bool isEattingByEnemy;
    private GameObject speedEffect;
    private GameObject sizeEffect;
    private Transform mapLayer;
    public AudioClip audioDeath;
    public AudioClip audioClouding;
    private ParticleSystem eatEffect;
    private ParticleSystem rewardEffect;
    private Vector2 windowLW;
    public float speed = 2f;
    public int lookat = 1;
    private Vector3 oldTankeDir = new Vector3(1f, 0f, 0f);
    private Vector3 tankeDir = new Vector3(1f, 0f, 0f);
    private Image img;
    private Vector2 nativeSize;

    private void Start()
    {
        this.parentLayer = base.gameObject.transform.parent;
        this.initialSpeed = this.speed;
        this.ChangeImageSize();
        this.speedEffect = base.transform.Find("SpeedEffect").gameObject;
        this.sizeEffect = base.transform.Find("SizeEffect").gameObject;
        this.eatEffect = base.transform.Find("eatEffect").GetComponent<ParticleSystem>();
        this.rewardEffect = base.transform.Find("reward").GetComponent<ParticleSystem>();
        this.mapLayer = base.transform.parent;
        this.windowLW = GameObject.Find("Window").GetComponent<RectTransform>().sizeDelta;
        Debug.Log(this.windowLW);
        this.js = Object.FindObjectOfType<Eat_JoyStick>();
        this.js.OnJoyStickTouchMove += new Eat_JoyStick.JoyStickTouchMove(this.OnJoyStickMove);
    }

    private void Update()
    {
        if (!this.isEattingByEnemy)
        {
            // Half the difference between 1792 and the window width bounds the scroll. For a
            // window 1280 wide the limit is (1792-1280)*0.5 = 256, so past x = ±256 the map eases
            // toward ∓256 instead of following further.
            if (base.transform.localPosition.x < -((1792f - this.windowLW.x) * 0.5f) || base.transform.localPosition.x > ((1792f - this.windowLW.x) * 0.5f))
            {
                // Each frame covers 30% of the remaining distance, so the follow eases rather than
                // snaps. Moving the parent layer does not change the player's localPosition.
                this.mapLayer.localPosition = Vector3.Lerp(new Vector3(this.mapLayer.localPosition.x, this.mapLayer.localPosition.y, 0f), new Vector3((float)(base.transform.localPosition.x > 0f ? -((1792f - this.windowLW.x) * 0.5f) : ((1792f - this.windowLW.x) * 0.5f)), this.mapLayer.localPosition.y, 0f), 0.3f);
            }
            else
            {
                // Offsetting the map by the negative of the player's x keeps the player centred in
                // the window.
                this.mapLayer.localPosition = Vector3.Lerp(new Vector3(this.mapLayer.localPosition.x, this.mapLayer.localPosition.y, 0f), new Vector3(-base.transform.localPosition.x, this.mapLayer.localPosition.y, 0f), 0.3f);
            }
            // The vertical axis uses the same clamp with 1120 and the window height.
            if (base.transform.localPosition.y < -((1120f - this.windowLW.y) * 0.5f) || base.transform.localPosition.y > ((1120f - this.windowLW.y) * 0.5f))
            {
                this.mapLayer.localPosition = Vector3.Lerp(new Vector3(this.mapLayer.localPosition.x, this.mapLayer.localPosition.y, 0f), new Vector3(this.mapLayer.localPosition.x, (float)(base.transform.localPosition.y > 0f ? -((1120f - this.windowLW.y) * 0.5f) : ((1120f - this.windowLW.y) * 0.5f)), 0f), 0.3f);
            }
            else
            {
                this.mapLayer.localPosition = Vector3.Lerp(new Vector3(this.mapLayer.localPosition.x, this.mapLayer.localPosition.y, 0f), new Vector3(this.mapLayer.localPosition.x, -base.transform.localPosition.y, 0f), 0.3f);
            }
        }
    }

    private void ChangeImageSize()
    {
        this.img = base.GetComponentInChildren<Image>();
        this.img.SetNativeSize();
        // The native size is stored before scaling, so every later resize multiplies from it
        // rather than compounding on the current size.
        this.nativeSize = this.img.rectTransform.sizeDelta;
        this.img.rectTransform.sizeDelta = new Vector2(this.img.rectTransform.sizeDelta.x * this.sizeRatio, this.img.rectTransform.sizeDelta.y * this.sizeRatio);
        // The collider is kept at 80% of the displayed image.
        base.GetComponent<BoxCollider2D>().size = new Vector3(this.img.rectTransform.sizeDelta.x * 0.8f, this.img.rectTransform.sizeDelta.y * 0.8f, 10f);
    }

    private void ChangeDirection(int isRight)
    {
        // A negative x scale mirrors the sprite, and its children with it.
        base.GetComponent<RectTransform>().localScale = new Vector3((float)isRight, 1f, 1f);
    }

    private void OnJoyStickMove(Vector2 vec)
    {
        // Zero input is skipped, which also avoids normalizing a zero vector. Input outside
        // GameStart is ignored.
        if ((Eat_Mananger.Instance.gameStates == GameStates.GameStart) && ((vec.x != 0f) || (vec.y != 0f)))
        {
            // Blending 70% toward the new direction smooths turns, and the result is not
            // renormalized. An old direction (1,0) and new input (-1,0) give (-0.4,0), so the
            // velocity is 0.4 × speed.
            this.tankeDir = Vector3.Lerp(this.oldTankeDir, Vector3.Normalize(vec), 0.7f);
            if (vec.x >= 0f)
            {
                this.ChangeDirection(1);
                this.lookat = 1;
            }
            else
            {
                this.ChangeDirection(-1);
                this.lookat = -1;
            }
            base.GetComponent<Rigidbody2D>().velocity = new Vector2(this.tankeDir.x, this.tankeDir.y) * this.speed;
            this.oldTankeDir = this.tankeDir;
        }
    }

    public void ReturnZero()
    {
        base.transform.localPosition = Vector3.zero;
        base.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        // Stopping coroutines cancels a pending NarrowSize, so its end-of-game check cannot fire
        // after the reset.
        base.StopAllCoroutines();
        // 0.65 is the same base ratio that RestoreSize shrinks back to.
        this.sizeRatio = 0.65f;
        this.isEattingByEnemy = false;
        this.speedEffect.SetActive(false);
        this.img.rectTransform.sizeDelta = new Vector2(this.nativeSize.x * 0.65f, this.nativeSize.y * 0.65f);
        base.GetComponent<BoxCollider2D>().size = new Vector3(this.img.rectTransform.sizeDelta.x * 0.8f, this.img.rectTransform.sizeDelta.y * 0.8f, 10f);
    }

    private void OnJoyStickEnd()
    {
    }

    public void IsEatting(GameObject enemy)
    {
        // NarrowSize later checks for this Pause state before ending the game.
        Eat_Mananger.Instance.gameStates = GameStates.Pause;
        Eat_Mananger.Instance.playAudio(this.audioDeath, false);
        this.isEattingByEnemy = true;
        // With the enemy as parent, the tween to local zero in IsEatByEnemy moves the player to
        // the enemy's centre.
        base.transform.SetParent(enemy.transform);
        base.StartCoroutine(this.NarrowSize(0f, 0.9f));
        this.IsEatByEnemy();
    }

    public void ShowEatEffect()
    {
        this.eatEffect.Play();
    }

    public void ShowRewardEffect()
    {
        this.rewardEffect.Play();
    }

    private void IsEatByEnemy()
    {
        base.transform.DOLocalMove(Vector3.zero, 0.5f, false).SetDelay(0.01f);
    }

    private IEnumerator NarrowSize(float changeSizeRatio, float time = 1f)
    {
        yield return null;
        // This collider uses 85% of the image, unlike the 80% used elsewhere. The callback reads
        // the size after the tween finishes.
        this.img.rectTransform.DOSizeDelta(new Vector3(this.nativeSize.x * changeSizeRatio, this.nativeSize.y * changeSizeRatio), time, false).OnComplete(() => base.GetComponent<BoxCollider2D>().size = new Vector3(this.img.rectTransform.sizeDelta.x * 0.85f, this.img.rectTransform.sizeDelta.y * 0.85f, 10f));
        this.sizeEffect.SetActive(false);
        yield return new WaitForSeconds(1.5f);
        // If the state changed during the 1.5-second wait, the coroutine ends without stopping the
        // game.
        if ((Eat_Mananger.Instance.gameStates == GameStates.Pause) && this.isEattingByEnemy)
        {
            base.StopCoroutine("ToEnemy");
            // The player goes back under its original layer before the game stops.
            base.transform.SetParent(this.parentLayer);
            Eat_Mananger.Instance.StopGame();
        }
    }

    private void BackToEnemy()
    {
    }

    public void PropsAddSize()
    {
        // This runs while a speed boost is active too. EnlargeSize records 1.8 as the current
        // sizeRatio.
        base.StartCoroutine("EnlargeSize", 1.8f);
        this.sizeEffect.SetActive(true);
        // Restarting the timer means a repeated pickup extends the enlarged period instead of
        // shrinking early.
        base.CancelInvoke("RestoreSize");
        base.Invoke("RestoreSize", 3f);
    }

    private IEnumerator EnlargeSize(float changeSizeRatio)
    {
        yield return null;
        this.img.rectTransform.DOSizeDelta(new Vector3(this.nativeSize.x * changeSizeRatio, this.nativeSize.y * changeSizeRatio), 0.7f, false).OnComplete(() => base.GetComponent<BoxCollider2D>().size = new Vector3(this.img.rectTransform.sizeDelta.x * 0.8f, this.img.rectTransform.sizeDelta.y * 0.8f, 10f));
        this.sizeRatio = changeSizeRatio;
    }

    private void RestoreSize()
    {
        // The eaten check at the end of NarrowSize fails here unless the game is paused and the
        // player is being eaten.
        base.StartCoroutine(this.NarrowSize(0.65f, 0.5f));
    }

    public void AddSpeed(float prower, float keepTime)
    {
        // The bonus is added to initialSpeed, so repeated pickups do not stack. With an
        // initialSpeed of 2 and a prower of 1.5, the speed becomes 3.5. The velocity changes only
        // on the next joystick move.
        this.speed = this.initialSpeed + prower;
        this.speedEffect.SetActive(true);
        Eat_Mananger.Instance.playAudio(this.audioClouding, false);
        base.CancelInvoke("RestoreSpeed");
        base.Invoke("RestoreSpeed", keepTime);
    }

    private void RestoreSpeed()
    {
        // The Rigidbody2D velocity keeps the boosted value until the next joystick input applies
        // the restored speed.
        this.speed = this.initialSpeed;
        this.speedEffect.SetActive(false);
    }
}
