/*
 * Controls one trap whose behaviour is chosen by propType. A stone slides down 40 units and fades
 * in over 0.4 s, and its collider is enabled only from 0.35 s to 0.5 s; each enemy entering in
 * that window takes 2 damage. A leaf trap counts down 3-2-1-0 on its text. Each enemy entering it
 * takes 2 damage without knockback, is frozen through isMove and gets a leaf effect. After 3 s the
 * trap frees the frozen enemies and destroys its parent object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class ObstacleControl : MonoBehaviour
{
    public GameObject LeafEffect;
    public PropType propType = PropType.StoneProp;  //障礙物種類
    /// <summary>
    /// The same enemy is added again if it re-enters; releasing it twice is harmless.
    /// </summary>
    private List<EnemyTank> leafET = new List<EnemyTank>();     //被固定的敵人存放區

    private Image stoneImg;
    private Text timeText;

    void OnTriggerEnter2D(Collider2D co)
    {
        if (co.tag == TankConstDefine.enemyTag)
        {
            // Assumes every object with the enemy tag carries an EnemyTank.
            EnemyTank enemyTank = co.gameObject.GetComponent<EnemyTank>();
            switch (propType)
            {
                case PropType.StoneProp:
                    enemyTank.hurt(2);
                    break;
                case PropType.LeafProp:
                    enemyTank.hurt(2, true);
                    enemyTank.isMove = false;
                    leafET.Add(enemyTank);
                    GameObject effect = Instantiate(LeafEffect);
                    effect.transform.SetParent(enemyTank.transform, false);
                    break;
                default:
                    break;
            }
        }
    }

    void Start()
    {
        if (propType == PropType.LeafProp)
        {
            LeafTime();
        }
        if (propType == PropType.StoneProp)
        {
            stoneImg = GetComponent<Image>();
            StoneMove();
        }
    }

    #region 葉子陷阱
    void LeafTime()
    {
        timeText = transform.Find("Text").GetComponent<Text>();
        timeText.gameObject.SetActive(true);
        timeText.text = 3.ToString();
        StartCoroutine(RunLeafTime());
    }
    #endregion

    #region 石頭陷阱
    void StoneMove()
    {
        transform.DOLocalMoveY(transform.localPosition.y - 40, 0.4f, false).SetEase(Ease.InSine);
        stoneImg.DOColor(new Color(1, 1, 1, 1), 0.4f);
        Invoke("StoneHit", 0.35f);
    }

    void StoneHit()
    {
        // Opening the collider briefly limits damage to enemies touching the stone as it lands.
        GetComponent<BoxCollider2D>().enabled = true;
        Invoke("StopStone", 0.15f);
    }

    void StopStone()
    {
        GetComponent<BoxCollider2D>().enabled = false;
    }
    #endregion

    IEnumerator RunLeafTime()
    {
        // Shows 2, 1 and 0 at 1, 2 and 3 seconds, then releases.
        for (int i = 2; i >= 0; i--)
        {
            yield return new WaitForSeconds(1);
            timeText.text = i.ToString();
        }
        DestroyObstacle();
    }

    void DestroyObstacle()
    {
        for (int i = 0; i < leafET.Count; i++)
        {
            // Enemies destroyed meanwhile compare equal to null in Unity and are skipped.
            if (leafET[i] != null)
            {
                leafET[i].isMove = true;
                if (leafET[i].transform.Find("LeafEffect(Clone)") != null)
                {
                    Destroy(leafET[i].transform.Find("LeafEffect(Clone)").gameObject);
                }
            }
        }
        // Destroys the parent, so the trap must sit under a container object.
        Destroy(gameObject.transform.parent.gameObject);
    }
}
