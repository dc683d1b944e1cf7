/*
 * Shows scrolling comments for one monster. openMon requests the comments, and the reply is
 * deduplicated by id into a text list. BarrageTimer then places one item per second into one of
 * three rows. Items come from a pool; each barrageItem moves itself left and hands itself back
 * through RecyclingGo once it is off screen. Close stops the timer, hides the panel and drops the
 * pooled objects.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonBarrage : MonoBehaviour {
    public GameObject barrage;      //彈幕物件
    public Transform barragePar;        //彈幕物件的父階層
    List<GameObject> bufferPool = new List<GameObject>();   //物件池緩衝
    List<GameObject> facePool = new List<GameObject>();     //正在使用的池
    public float[] bornPoint = new float[3];            //彈幕產生的位置
    private string currentMon = "-1";
    /// <summary>
    /// Ids already queued, used to skip duplicates within and across result1 and result2. This list
    /// is cleared on each reply, while disContent is only emptied in Close.
    /// </summary>
    private List<string> dic = new List<string>();
    private List<string> disContent = new List<string>();
    private Coroutine barrageCor;       //彈幕時間間隔協成
    /// <summary>
    /// Last item placed in each row. A row accepts a new item when it is empty or when that item no
    /// longer reports GetBornType.
    /// </summary>
    private barrageItem[] items = new barrageItem[3];       //彈幕行
    public void openMon(string id) {
        Debug.Log("開啟彈幕" + id);
        currentMon = id;
        HttpUtil hu = new HttpUtil ();
        WWWForm wf = new WWWForm ();
         wf.AddField ("mid", JHCodeUtil.Encrypt (id, AppGlobal.MMKey));
        hu.resultHandler += getMonRecommend_resultHandler;
        hu.post (AppGlobal.SERVER_IP + ServerAction.selectMonsterRaiders, wf);
    }

    private void getMonRecommend_resultHandler(WWW www, JsonData jd) {
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null) {
            Debug.Log ("json空的");
            return;
        }
        if (jd ["state"].ToString () != "1") {
            AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
            return;
        }
        dic.Clear();
        JsonData jsd = jd["result1"];
        for (int i = 0; i < jsd.Count; i++) {
            if (dic.Contains(jsd[i]["id"].ToString())) {
                continue;
            }

            dic.Add(jsd[i]["id"].ToString());
            Debug.Log("添加彈幕" + jsd[i]["content"].ToString());
            disContent.Add(jsd[i]["content"].ToString());
        }
        JsonData jsd2 = jd["result2"];
        for (int i = 0; i < jsd2.Count; i++) {
            if (dic.Contains(jsd2[i]["id"].ToString())) {
                continue;
            }

            dic.Add(jsd2[i]["id"].ToString());
            disContent.Add(jsd2[i]["content"].ToString());
        }
        // The timer starts only when there is at least one text, which BarrageTimer relies on when
        // indexing disContent.
        if (disContent.Count > 0) {
            barrageCor = StartCoroutine(BarrageTimer());
        } else {
            Close();
        }
    }

    /// <summary>
    /// 添加彈幕,反回物件
    /// </summary>
    private GameObject AddBarrage() {
            // Reuses the oldest idle object first; a new one is instantiated under barragePar only
            // when the buffer is empty.
            if(bufferPool.Count>0)
            {
                GameObject go = bufferPool[0];
                bufferPool.RemoveAt(0);
            facePool.Add(go);
                return go;
            }
        GameObject newGO = Instantiate(barrage, barragePar);//實例化，生成新物件
        facePool.Add(newGO);
        return newGO; 
    }
        /// <summary>
        /// 回收
        /// </summary>
        /// <param name="oldGo"></param>
    public void RecyclingGo(GameObject oldGo)
    {
        // Called by barrageItem once it passes the left limit. The object keeps its parent and is
        // handed out again by AddBarrage.
        oldGo.SetActive(false);
        facePool.Remove(oldGo);
        bufferPool.Add(oldGo); //回收到緩衝區
      
    }

    /// <summary>
    /// 彈幕時間
    /// </summary>
    /// <returns></returns>
    IEnumerator BarrageTimer() {
        // The index advances only when an item was placed; if the row is busy, the same text is
        // retried a second later. After the last text it wraps to 0 and waits 13 s plus the usual
        // 1 s. With three texts and free rows, they appear at 0, 1 and 2 s, then again from 16 s.
        int disNum = 0;
        while (true) {
            Debug.Log("顯示彈幕: " + disNum);
            // Random.Range with int bounds excludes 3, so the row is 0 to 2, matching bornPoint
            // and items.
            if (BornBarrage(UnityEngine.Random.Range(0, 3), disContent[disNum])) {
                disNum++;                                   //一組彈幕被發射, 數量增加
                if (disNum > disContent.Count - 1) {
                    disNum = 0;
                    yield return new WaitForSeconds(13);
                }
            }
            yield return new WaitForSeconds(1);       //彈幕發射時間差
        }
    }

    private bool BornBarrage(int bornPosNum, string content) {
        if (items[bornPosNum] == null || !items[bornPosNum].GetBornType()) {     //本行彈幕是否可顯示?
            Debug.Log(bornPosNum + "號位產生彈幕");
            barrageItem item = AddBarrage().GetComponent<barrageItem>();
            // Deactivated before Init, which reactivates it after positioning it.
            item.gameObject.SetActive(false);
            item.Init(content, this, bornPoint[bornPosNum]);
            items[bornPosNum] = item;
            return true;
        }
        return false;
    }
    public void Close()
    {
        // A "-1" id means openMon was never called, so there is nothing to stop.
        if (currentMon == "-1")
        {
            return;
        }
        if (barrageCor != null)
        {
            StopCoroutine(barrageCor);
        }
        this.gameObject.SetActive(false);
        disContent.Clear();
        // Children of this object are destroyed, then both pools are emptied so no destroyed
        // object is handed out again.
        for (int i = 0; i < this.transform.childCount; i++) {
            Destroy(this.transform.GetChild(i).gameObject);
        }
        facePool.Clear();
        bufferPool.Clear();
    }

    public void show(HandBook hb) {
        this.gameObject.SetActive(true);
        openMon(hb.getCurrentMonId());
    }
}
