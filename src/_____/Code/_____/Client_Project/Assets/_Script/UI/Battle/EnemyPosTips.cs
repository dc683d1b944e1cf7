/*
 * Shows blinking edge arrows that point toward enemies outside the camera view. Begin reads the
 * canvas reference aspect, starts the looping fades and launches a coroutine. Every 0.3 seconds
 * the coroutine sorts each enemy into a side and turns each arrow on or off by its count.
 * StopChack ends the coroutine and hides all four arrows, so it only works after Begin has stored
 * the coroutine handle.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyPosTips : MonoBehaviour
{
    public Transform leftTips;
    public Transform rightTips;
    public Transform upTips;
    public Transform downTips;

    /// <summary>
    /// Reference height divided by width, such as 1080/1920 = 0.5625, used to weigh vertical
    /// against horizontal offset.
    /// </summary>
    private float screenRatio;

    private Coroutine chackEP;

    public void Begin()
    {
        screenRatio = GameObject.Find("Window").GetComponent<CanvasScaler>().referenceResolution.y /
   GameObject.Find("Window").GetComponent<CanvasScaler>().referenceResolution.x;

        Debug.Log("屏幕比: "+ screenRatio);
        // Each arrow fades toward full alpha over 0.5 s and yoyos back, looping until the tween is
        // killed.
        leftTips.GetComponent<Image>().DOFade(1, 0.5f).SetLoops(-1,LoopType.Yoyo);
        rightTips.GetComponent<Image>().DOFade(1, 0.5f).SetLoops(-1, LoopType.Yoyo);
        upTips.GetComponent<Image>().DOFade(1, 0.5f).SetLoops(-1, LoopType.Yoyo);
        downTips.GetComponent<Image>().DOFade(1, 0.5f).SetLoops(-1, LoopType.Yoyo);

        chackEP = StartCoroutine(ChackEnemyPos());
    }

    IEnumerator ChackEnemyPos()
    {
        // The collection is fetched once, but its Count is read on each pass, so enemies added or
        // removed later are still counted.
        var enemys = BombGameCtrl.instance.enemys;
        while (true)
        {
            int leftCount = 0;
            int rightCount = 0;
            int upCount = 0;
            int downCount = 0;
            for (int i = 0; i < enemys.Count; i++)
            {
                // Result 0 (on screen) matches no case and counts toward no arrow.
                switch (CheckScreenPos(enemys[i].transform.position))
                {
                    case 1:
                        upCount++;
                        break;
                    case 2:
                        downCount++;
                        break;
                    case 3:
                        rightCount++;
                        break;
                    case 4:
                        leftCount++;
                        break;
                }
            }

            ShowTips(leftTips, leftCount);
            ShowTips(rightTips, rightCount);
            ShowTips(upTips, upCount);
            ShowTips(downTips, downCount);
            yield return new WaitForSeconds(0.3f);
        }
    }

    void ShowTips(Transform tip, int value)
    {
        if (value != 0)
        {
            tip.gameObject.SetActive(true);
        }
        else
        {
            tip.gameObject.SetActive(false);
        }
    }

    int CheckScreenPos(Vector2 pos)
    {
        Transform self = Camera.main.transform;
        // The viewport point is truncated to x and y; values from 0 to 1 are on screen.
        Vector2 p = Camera.main.WorldToViewportPoint(pos);
        // Allows a 5% margin past each edge, so an enemy just off screen gets no arrow yet.
        if (p.x >= -0.05f && p.x <= 1.05f && p.y >= -0.05f && p.y <= 1.05f)
        {
            return 0;
        }

        // Scaling dx by the aspect makes the split follow the screen's diagonals: with ratio
        // 0.5625, dx 10 and dy 6 gives 6 > 5.625, so up or down wins.
        if (Mathf.Abs(pos.y - self.position.y) > Mathf.Abs(pos.x - self.position.x) * screenRatio)
        { //上下
            if (pos.y > self.position.y)
            { //上
                return 1;
            }
            else
            { //下
                return 2;
            }
        }
        else
        { //左右
            if (pos.x > self.position.x)
            { //右
                return 3;
            }
            else
            { //左
                return 4;
            }
        }
    }

    public void StopChack()
    {
        StopCoroutine(chackEP);
        leftTips.gameObject.SetActive(false);
        rightTips.gameObject.SetActive(false);
        upTips.gameObject.SetActive(false);
        downTips.gameObject.SetActive(false);
    }
}
