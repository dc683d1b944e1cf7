/*
 * Moves a game object around the SnakeGameCtrl grid in row and column cell steps, wrapping at the
 * edges and tweening its UI position to each cell. It can also be dropped onto a random interior
 * cell that no listed item holds, and it can show a per-second countdown label. Awake must run
 * before the other methods because it finds the Time label that GoWithDir and the countdown use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


//蛇身体
public class SnakeItem : MonoBehaviour
{
    /// <summary>
    /// Target local position from the last step; Awake sets it to the starting position.
    /// </summary>
    public Vector3 des;
    public Image img;
    private Text time;
    public int s_row;
    public int s_col;
    public SnakeDir s_dir = SnakeDir.Right;
    public SnakeType s_type = SnakeType.None;
    public Image dirImg;

    /// <summary>
    /// Next number the countdown shows; Reciprocal resets it to 5.
    /// </summary>
    private int timer = 5;

    private void Awake()
    {
        des = transform.localPosition;
        img = GetComponent<Image>();
        // A child named "Time" with a Text component must exist, or later calls fail.
        time = transform.Find("Time").GetComponent<Text>();
    }
    void Start()
    {
        float scale = Random.Range(0.85f, 1f);
        float spacingSca = Random.Range(-0.2f, 0.2f);
        float duration = Random.Range(0.5f, 1f);

        transform.localScale = new Vector3(scale, scale, scale);
        // Endless yoyo pulse, e.g. scale 0.9 growing to 1.05 and back every 0.7 s.
        transform.DOScale(new Vector3(scale + spacingSca, scale + spacingSca, scale + spacingSca), duration).SetLoops(-1, LoopType.Yoyo);
    }


    public void GoWithDir(float speed)
    {

        switch (s_dir)
        {
            case SnakeDir.None:
                break;
            case SnakeDir.Up:
                s_row--;
                break;
            case SnakeDir.Down:
                s_row++;
                break;
            case SnakeDir.Left:
                s_col--;
                // The Time label gets its own 180° local turn, which cancels the parent's flip so
                // the digits don't read mirrored.
                transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                time.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                break;
            case SnakeDir.Right:
                s_col++;
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                time.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                break;
        }


        // Leaving the grid on any side puts the item on the opposite edge, and isInit records that
        // jump.
        bool isInit = false;
        if (s_row >= SnakeGameCtrl.instance.row)
        {
            s_row = 0;
            isInit = true;
        }
        if (s_row < 0)
        {
            s_row = SnakeGameCtrl.instance.row - 1;
            isInit = true;
        }
        if (s_col >= SnakeGameCtrl.instance.col)
        {
            s_col = 0;
            isInit = true;
        }
        if (s_col < 0)
        {
            s_col = SnakeGameCtrl.instance.col - 1;
            isInit = true;
        }
        // Cells are 50 units with y counted down from mapHeigth, e.g. col 2, row 0, mapHeigth 500
        // gives (125, 475).
        des = new Vector3((50 * s_col + 25), SnakeGameCtrl.instance.mapHeigth - ((1 + s_row) * 50) + 25, 0);
        // DOKill ends every tween on this transform, including the scale pulse from Start.
        transform.DOKill(false);
        if (isInit)
        {
            // Wrapped moves snap into place instead of sliding across the whole map.
            transform.localPosition = des;
        }
        else
        {
            // The tween finishes 0.07 s before speed runs out.
            transform.DOLocalMove(des, speed - 0.07f, false).SetEase(Ease.Linear);
        }
    }

    public void GoRandomPosition(List<SnakeItem> bodyList, List<SnakeItem> faecesList, List<SnakeItem> bombList, List<SnakeItem> changeList, List<SnakeItem> unKnownList)
    {
        int col;
        int row;
        Vector2 appleNow = new Vector2();
        do
        {
            // Integer Random.Range excludes its maximum, so picks run from 1 to col-2 and from 1
            // to row-2, never a border cell.
            col = Random.Range(1, SnakeGameCtrl.instance.col - 1);
            row = Random.Range(1, SnakeGameCtrl.instance.row - 1);
            appleNow.x = col;
            appleNow.y = row;
        } while (SameVec2(bodyList, faecesList, bombList, changeList, unKnownList, appleNow));

        s_row = row;
        s_col = col;
        transform.localPosition = new Vector3((50 * col + 25), SnakeGameCtrl.instance.mapHeigth - ((1 + row) * 50) + 25, 0);
    }

    private bool SameVec2(List<SnakeItem> bodyList, List<SnakeItem> faecesList, List<SnakeItem> bombList, List<SnakeItem> changeList, List<SnakeItem> unKnownList, Vector2 appleNow)
    {
        if (ErgodicPlace(bodyList, appleNow) || ErgodicPlace(faecesList, appleNow) || ErgodicPlace(bombList, appleNow) || ErgodicPlace(changeList, appleNow) || ErgodicPlace(unKnownList, appleNow))
        {
            return true;
        }
        // The item's own current cell also counts as taken.
        if (appleNow.x == s_col && appleNow.y == s_row)
        {
            return true;
        }
        return false;
    }

    private bool ErgodicPlace(List<SnakeItem> ergodicList, Vector2 appleNow)
    {
        for (int i = 0; i < ergodicList.Count; i++)
        {
            if (ergodicList[i].s_col == appleNow.x && ergodicList[i].s_row == appleNow.y)
            {
                return true;
            }
        }
        return false;
    }
    //倒计时
    private void ShowTime()
    {
        // Shows 5 down to 1 once a second; on the sixth tick timer reaches -1 and the label hides
        // in the same call.
        time.text = timer + "";
        timer--;
        if (timer < 0)
        {
            StopReciprocal();
            time.gameObject.SetActive(false);
        }
    }
    public void Reciprocal()
    {
        timer = 5;
        time.gameObject.SetActive(true);
        // The first tick runs at once, then one runs every second.
        InvokeRepeating("ShowTime", 0, 1);
    }
    public void StopReciprocal()
    {
        CancelInvoke();
    }
}
