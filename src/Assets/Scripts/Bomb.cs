/*
 * A grid bomb with a fuse. readyBomb arms it, Update counts waitTime down each frame and swaps the
 * idle squash tween for a one-shot swell in the last 0.6 seconds. At zero it calls startBomb,
 * which may play the blast sound and then passes the bomb to BombGameCtrl.bombPos. fwLevel indexes
 * FWLv to give the blast reach returned by fwDis.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Bomb : BombGird
{
	private int _fwLevel;
    public ArrayList cantCollisionObjs = new ArrayList();//碰撞列表
    private float waitTime = 2.5f;
    private int[] FWLv = { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
    public bool isFromPlayer = true;//是否来自玩家

    public int fwLevel {
		get{
			return _fwLevel;
		}
		set{
			_fwLevel = value;
			// Clamps only the upper end. For example 12 is stored as 8, so fwDis returns 9.
			if (_fwLevel >= FWLv.Length) {
				_fwLevel = FWLv.Length - 1;
			}
		}
	}
	public int harm { get; set; }
	public int fwDis()
	{
		return FWLv [_fwLevel];
	}

	public override void setWidthAndHeight (float w, float h)
	{
		width = w;
		height = h;
		// The image is drawn at 80% of the cell. Both flags are reset so a reused bomb starts
		// unarmed and accepts a new setWaitTime.
		showImg.GetComponent<RectTransform> ().sizeDelta = new Vector2 (w*0.8f, h*0.8f);
        sureReadyBomb = false;
        beBombed = false;
	}

	public override void updatePos ()
	{
		float x = (col + 0.5f) * width;
		// Row 0 is the top row, and y is the cell's bottom edge. With mapHeight 500, height 50 and
		// row 0, y = 450; with col 2 and width 50, x = 125.
		float y = mapHeight-(row + 1) * height;
		transform.localPosition = new Vector3 (x, y, 0);
	}
    public bool sureReadyBomb = false;
    private bool beBombed = false;

    public void setWaitTime(float time)
    {
        // Only the first call takes effect until setWidthAndHeight clears the flag. It also makes
        // startBomb skip the sound.
        if (!beBombed)
        {//每次预热，被设置一次即可
            beBombed = true;
            waitTime = time;
        }
    }

    public Tween normalTween;
    public Tween bombTween;
    private bool isDanger = false;

    private void Awake()
    {
        // A looping yoyo squash and a one-shot swell, both built paused. Update switches from the
        // first to the second once.
        normalTween = transform.DOScale(new Vector3(1.06f, 0.92f, 1f), 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        normalTween.Pause();
        bombTween = transform.DOScale(new Vector3(1.15f, 1.15f, 1f), 0.5f).SetEase(Ease.OutBack);
        bombTween.Pause();
    }
    public void readyBomb(bool fromPlayer = true)
    {
        isFromPlayer = fromPlayer;
        sureReadyBomb = true;
    }
    void Update()
    {
        if (sureReadyBomb)
        {
            waitTime -= Time.deltaTime;
            // isDanger makes the switch happen once, on the first frame below 0.6 seconds.
            if (waitTime < 0.6f && !isDanger)
            {
                normalTween.Pause();
                bombTween.Play();
                isDanger = true;
            }
            if (waitTime <= 0f)
            {
                sureReadyBomb = false;
                startBomb();
            }
        }
    }

    public void startBomb()
    {
        if (!beBombed&&DistacneForPlayer())
        {
            AppGlobal.UM.playAudio(BombGameCtrl.instance.audio_Bomb, false);
        }
        BombGameCtrl.instance.bombPos(this);
    }

    private bool DistacneForPlayer()
    {
        Vector2 playerPos = BombGameCtrl.instance.player.getRowAndCol();
        // playerPos.x is compared with row and y with col. The sound plays within 6 rows and 8
        // columns inclusive: with the player at (10,10), row 16 passes and row 17 does not.
        if (this.row < playerPos.x-6
            || this.row > playerPos.x+6
            ||this.col < playerPos.y-8
            || this.col > playerPos.y+8)
        {
            return false;
        }
        return true;
    }

    public Rect getCollisionRect()
    {
        // Shifts x from the cell centre to its left edge; y is already the bottom edge set by
        // updatePos.
        float x = transform.localPosition.x - 0.5f * width;
        float y = transform.localPosition.y;
        return new Rect(x, y, width, height);
    }

	void OnDestroy(){
        cantCollisionObjs.Clear ();
		cantCollisionObjs = null;
	}
}
