/*
 * One tile on a match-three board, placed by its row and column and shown with a breathing
 * animation. Start builds a looping scale sequence; doRed and movePos pause it, and backColor and
 * the end of a local move resume it. The grid layout values come from GameControl, so updatePos
 * and movePos put a tile where its row and column say.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Kind of special clear a tile carries; IsLine picks its highlight effect from it.
/// </summary>
public enum SpeacialType
{
    None,Horizontal,Vertical,Bomb,AdjacentCircle,All
}

public class DiamondItem : MonoBehaviour
{
    public Image diamondIcon;
    public int diamondId;
    public int rowIndex;
    public int colIndex;

    private bool isLineItem;

    public GameObject bgEff;
    public GameObject bgEff2;

    private Sequence selfSq;
    public GameObject chooseEff;

    public bool isSpeClear;
    public bool isVerticalClear;
    public SpeacialType sType;
    /// <summary>
    /// Setting this shows or hides a highlight: None uses bgEff at 0°, Vertical uses bgEff rotated
    /// 90°, and every other type uses bgEff2.
    /// </summary>
    public bool IsLine {
        get {
            return isLineItem;
        } set {
            isLineItem = value;
            if (sType == SpeacialType.None) {
                bgEff.transform.eulerAngles = new Vector3(0, 0, 0);
                bgEff.SetActive(isLineItem);
            } else if(sType == SpeacialType.Vertical) {
                bgEff.transform.eulerAngles = new Vector3(0, 0, 90);
                bgEff.SetActive(isLineItem);
            } else {
                bgEff2.SetActive(isLineItem);
            }
        }
    }

	void Start ()
    {
        // Each tile draws its own 1–2 s period, so the board does not pulse in step.
        selfSq = DOTween.Sequence();
        float time2 = UnityEngine.Random.Range(1f, 2f);
        Tweener tw = diamondIcon.transform.DOScale(0.98f, time2 / 2f).SetEase(Ease.Flash);
        selfSq.Append(tw);
        tw = diamondIcon.transform.DOScale(1.02f, time2).SetEase(Ease.Flash);
        selfSq.Append(tw);
        selfSq.SetLoops(-1, LoopType.Yoyo);
    }

    public void setColor(int id) {
        diamondId = id;
        // The sprite is loaded by a name built from the id, with the id as the second argument.
        diamondIcon.overrideSprite = AssetManager.instance.LoadAssetImg("wupinicon" + id, id.ToString());
    }

    public void doRed()
    {
        selfSq.Pause();
        diamondIcon.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.1f);
        chooseEff.SetActive(true);
    }

    public void backColor()
    {
        diamondIcon.transform.DOScale(new Vector3(1, 1, 1), 0.05f);
        selfSq.Play();
        chooseEff.SetActive(false);
    }

    public void setRowAndCol(int row,int col) {
        rowIndex = row;
        colIndex = col;
    }

    public void updatePos() {
        // Row 2 and column 3 with initPos (−300, −300) and gap 100 give (0, −100); rows grow
        // upward.
        transform.localPosition = new Vector3(GameControl.initPos.x + colIndex * GameControl.gap,
                 GameControl.initPos.y +rowIndex* GameControl.gap, 0);
    }

    public void movePos(bool localMove = false) {
        if (localMove)
        {
            // Paused so the breathing scale doesn't fight the squash tweens below.
            selfSq.Pause();

            transform.DOLocalMove(new Vector3(GameControl.initPos.x + colIndex * GameControl.gap,
                    GameControl.initPos.y + rowIndex * GameControl.gap, 0), 0.48f).OnComplete(()=> {
                        diamondIcon.transform.localScale = new Vector3(1, 1, 1);
                        diamondIcon.transform.DOScale(new Vector3(1.1f, 0.9f, 1), 0.4f).SetEase(Ease.OutSine).
                        OnComplete(() => {
                            diamondIcon.transform.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.InSine).OnComplete(() =>
                            {
                                selfSq.Play();
                            });
                        });
                    });
        }
        else
        {
            // Ends 0.01 s before GameControl.ttt_time.
            transform.DOLocalMove(new Vector3(GameControl.initPos.x + colIndex * GameControl.gap,
                    GameControl.initPos.y + rowIndex * GameControl.gap, 0), GameControl.ttt_time - 0.01f).SetEase(Ease.InSine);
        }
    }
}
