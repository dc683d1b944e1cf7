/*
 * Runs a dice duel between the player and a map creature. Both results are rolled up front and
 * never match, so the player wins only with the higher number. Two coroutines flicker each die for
 * about 0.8 s before showing its result. Result, invoked after 1.8 s, reports the outcome, grants
 * the reward on a win, reopens map touch (closed in Begin) and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GamBling : MonoBehaviour
{
    public Image playerDice, monDice;
    public Sprite[] diceSprites;
    bool playerWin;
    Transform monTF;
    string reward;

    public void Begin(Transform monPos, string getReward)
    {
        monTF = monPos;
        reward = getReward;
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        monDice.transform.position = new Vector3(monPos.position.x, monPos.position.y + 0.5f, monPos.position.z);

        int playerNum, monNum;
        // The int Range excludes 7, so faces run from 1 to 6; rerolling the creature's die rules
        // out a draw.
        playerNum = Random.Range(1, 7);
        do
        {
            monNum = Random.Range(1, 7);
        } while (monNum == playerNum);

        if (playerNum > monNum)
            playerWin = true;


        StartCoroutine(ShakeTheDice(playerDice, playerNum));
        StartCoroutine(ShakeTheDice(monDice, monNum));



        Invoke("Result", 1.8f);
    }


    /// <summary>
    /// Shows sprite 0, then 15 random faces at 0.05 s each, never repeating the previous face, then
    /// the result at index resultNum - 1.
    /// </summary>
    IEnumerator ShakeTheDice(Image img, int resultNum)
    {
        int times = 0;
        img.overrideSprite = diceSprites[0];
        yield return new WaitForSeconds(0.05f);
        int oldRandom = 0;
        while (times < 15)
        {
            int useRandom = 0;
            do
            {
                useRandom = Random.Range(1, 7);
            } while (useRandom == oldRandom);
            oldRandom = useRandom;
            img.overrideSprite = diceSprites[oldRandom - 1];
            times++;
            yield return new WaitForSeconds(0.05f);
        }
        img.overrideSprite = diceSprites[resultNum - 1];
        yield return new WaitForSeconds(1f);
    }

    void Result()
    {
        if (playerWin)
        {
            Debug.Log("勝利");


            Explore.Instance.mapInfo.ShowTips("你贏了", Color.yellow, playerMzgMove.instance.transform);
            PropItem item=Explore.Instance.gainWps(reward, 1);
            if(item!=null)
            {
                Explore.Instance.mapInfo.ShowGetProp(false, reward, monTF.parent);
            }
            else{
                Explore.Instance.EMR.showMessage("你的背包已滿，不能獲得道具了");
                Explore.Instance.gainWps("6", 1);
            }

        }
        else
        {
            Debug.Log("失敗");
            Explore.Instance.mapInfo.ShowTips("你輸了", Color.white, playerMzgMove.instance.transform);
        }
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
        Destroy(gameObject);
    }
}
