/*
 * Moves one spawned enemy across the screen and decides what happens when it touches the player.
 * GetAttribute stores the attribute and sizes the image and trigger collider; Update then moves
 * the enemy horizontally by lookSide with a random drift refreshed every 3 seconds. On contact,
 * Grade is compared with the manager's PKGrade: either the player eats this enemy, or the player's
 * IsEatting is called with it.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Eat_EnemyControl : MonoBehaviour
{
    /// <summary>
    /// Set once eaten; stops movement and blocks further trigger handling.
    /// </summary>
    private bool isEatingByPlayer;
    private Vector3 randomDir;
    public Eat_EnemyAttribute EEA;
    private Image img;
    private Vector2 nativeSize;

    private void Start()
    {
        base.InvokeRepeating("RandomMove", 0.2f, 3f);
    }

    private void RandomMove()
    {
        // Drift direction until the next refresh; before the first call it is zero, so the enemy
        // moves straight.
        this.randomDir = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-1f, 1f), 0f);
    }

    private void OnTriggerEnter2D(Collider2D co)
    {
        // Only a collider named Player counts, only during GameStart, and only once.
        if ((co.name == "Player") && ((Eat_Mananger.Instance.gameStates == GameStates.GameStart) && !this.isEatingByPlayer))
        {
            // Eaten when Grade - 2 is below PKGrade, e.g. Grade 5 is eaten at PKGrade 4 but not at
            // 3.
            if ((this.EEA.Grade - 2) < Eat_Mananger.Instance.PKGrade)
            {
                Eat_Mananger.Instance.AddScore(this.EEA.score);
                base.GetComponentInChildren<Text>().text = string.Empty;
                this.IsEating(co.gameObject);
                // The 3 second delay outlasts the 1 second shrink and the 0.5 second move tweens.
                Destroy(base.gameObject, 3f);
            }
            else
            {
                co.GetComponent<EatPlayer>().IsEatting(base.gameObject);
            }
        }
    }

    private void Update()
    {
        if ((Eat_Mananger.Instance.gameStates == GameStates.GameStart) && !this.isEatingByPlayer)
        {
            base.transform.Translate((Vector3) (Vector3.right * ((this.EEA.Speed * Time.deltaTime) * this.EEA.lookSide)));
            base.transform.Translate((Vector3) (this.randomDir * ((this.EEA.Speed / 5f) * Time.deltaTime)));
            if (Mathf.Abs(base.transform.localPosition.x) > 2300f)
            {
                Destroy(base.gameObject);
            }
        }
        // Checked outside the movement branch, so eaten enemies are also removed when the game
        // stops.
        if (Eat_Mananger.Instance.gameStates == GameStates.Stop)
        {
            Destroy(base.gameObject);
        }
    }

    private void IsEating(GameObject player)
    {
        // Reparenting makes it follow the player while the tween moves it to the player's origin
        // and NarrowSize shrinks it to zero.
        base.gameObject.transform.SetParent(player.transform);
        this.isEatingByPlayer = true;
        base.StartCoroutine("NarrowSize", 0f);
        this.isEattingMove();
        player.GetComponent<EatPlayer>().ShowEatEffect();
    }

    private void isEattingMove()
    {
        this.img.rectTransform.DOLocalMove(Vector3.zero, 0.5f, false);
    }

    public void Initialization()
    {
        this.img = base.GetComponent<Image>();
        // nativeSize keeps the unscaled sprite size so later resizes are relative to it, e.g.
        // native 200x100 with sizeRatio 0.5 gives 100x50 and an 80x40 collider.
        this.img.SetNativeSize();
        this.nativeSize = this.img.rectTransform.sizeDelta;
        this.img.rectTransform.sizeDelta = new Vector2(this.img.rectTransform.sizeDelta.x * this.EEA.sizeRatio, this.img.rectTransform.sizeDelta.y * this.EEA.sizeRatio);
        BoxCollider2D collider = base.gameObject.AddComponent<BoxCollider2D>();
        collider.size = new Vector3(Mathf.Abs((float)(this.img.rectTransform.sizeDelta.x * 0.8f)), Mathf.Abs((float)(this.img.rectTransform.sizeDelta.y * 0.8f)), 10f);
        collider.isTrigger = true;
        // A negative lookSide mirrors the enemy; the text gets the same scale so the two flips
        // cancel and it stays readable.
        base.gameObject.transform.localScale = new Vector3((float)this.EEA.lookSide, 1f, 1f);
        Text componentInChildren = base.GetComponentInChildren<Text>();
        if (this.EEA.level > 0)
        {
            // Shows level minus one, e.g. level 3 reads Lv:2; level 0 or below shows nothing.
            componentInChildren.text = "Lv:" + (this.EEA.level - 1);
        }
        else
        {
            componentInChildren.text = string.Empty;
        }
        componentInChildren.transform.localScale = new Vector3((float)this.EEA.lookSide, 1f, 1f);
    }

    public void GetAttribute(Eat_EnemyAttribute EEA)
    {
        this.EEA = EEA;
        this.Initialization();
    }

    private IEnumerator NarrowSize(float changeSizeRatio)
    {
        yield return null;
        // Waits a frame, tweens to nativeSize times the ratio over one second, then fits the
        // collider to 85 percent; sizeRatio changes at once, before the tween ends.
        this.img.rectTransform.DOSizeDelta(new Vector3(this.nativeSize.x * changeSizeRatio, this.nativeSize.y * changeSizeRatio), 1f, false).OnComplete(() => base.GetComponent<BoxCollider2D>().size = new Vector3(this.img.rectTransform.sizeDelta.x * 0.85f, this.img.rectTransform.sizeDelta.y * 0.85f, 10f));
        this.EEA.sizeRatio = changeSizeRatio;
    }

    private IEnumerator EnlargeSize(float changeSizeRatio)
    {
        yield return null;
        // Same as NarrowSize except that the collider ends at 80 percent.
        this.img.rectTransform.DOSizeDelta(new Vector3(this.nativeSize.x * changeSizeRatio, this.nativeSize.y * changeSizeRatio), 1f, false).OnComplete(() => base.GetComponent<BoxCollider2D>().size = new Vector3(this.img.rectTransform.sizeDelta.x * 0.8f, this.img.rectTransform.sizeDelta.y * 0.8f, 10f));
        this.EEA.sizeRatio = changeSizeRatio;
    }

    public void ChangeSizeInRuning()
    {
        // Difference between this enemy's grade and the player's current grade; a sameGrade enemy
        // (offset 2) gives 1 after the player goes up one grade and shrinks to half its native
        // size. Differences outside -1 to 4 leave the size unchanged.
        switch ((this.EEA.Grade - Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade)))
        {
            case -1:
                base.StartCoroutine("NarrowSize", 0.1f);
                return;

            case 0:
                base.StartCoroutine("NarrowSize", 0.3f);
                return;

            case 1:
                base.StartCoroutine("NarrowSize", 0.5f);
                return;

            case 2:
                base.StartCoroutine("NarrowSize", 0.9f);
                return;

            case 3:
                base.StartCoroutine("NarrowSize", 1.3f);
                return;

            case 4:
                base.StartCoroutine("NarrowSize", 1.8f);
                return;
        }
    }
}
