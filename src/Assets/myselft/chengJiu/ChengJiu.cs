/*
 * Shows one category of achievements fetched from the server and lets the player claim their
 * rewards. OnEnable calls init with the last category. init clears the tab tips and old rows, then
 * posts the encrypted category; hu_resultHandler builds one row per entry, puts tips on tabs
 * listed in notGetData, and orders claimable rows first. A row's button calls lingQi, and
 * lingQuChengJiu_resultHandler shows the reward, moves the row to the end and decrements hdCt.
 * When hdCt reaches zero, the current tab's tip is removed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class ChengJiu : MonoBehaviour
{
     public Transform item;
     public Transform itemParent;

     /// <summary>
     /// Child index in parentLv of the current category's tab: 1 shengWu, 2 huoDong, 3 smGame, and
     /// 0 for liCheng or any other type.
     /// </summary>
     private int redPIndex;
     public Text cvalTxt;

     public Transform parentLv;

     /// <summary>
     /// Count of rows whose claim button is active; set while building rows and decremented on each
     /// successful claim.
     /// </summary>
     private int hdCt;

     /// <summary>
     /// Button of the row whose claim was last clicked, replaced on every click and used when the
     /// reply arrives.
     /// </summary>
     private Transform currentBt;

     /// <summary>
     /// Kept so OnEnable reopens the last shown category.
     /// </summary>
     private string currentType = "liCheng";


     void OnEnable()
     {
          init(currentType);
     }

     public void init(string type)
     {
          currentType = type;
          redPIndex = 0;
          if (type == "shengWu") redPIndex = 1;
          if (type == "huoDong") redPIndex = 2;
          if (type == "smGame") redPIndex = 3;
          //red
          for (int i = 0; i < parentLv.childCount; i++)
          {
               // Clears the tips on every tab; the response adds them back for tabs named in
               // notGetData.
               AppGlobal.UM.DestoryTipsHas(parentLv.GetChild(i));
          }

          // Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay valid
          // while this loop runs.
          for (int i = 0; i < itemParent.childCount; i++)
          {
               Destroy(itemParent.GetChild(i).gameObject);
          }
          AppGlobal.UM.loding.showLoding();
          HttpUtil h = new HttpUtil();
          WWWForm fd = new WWWForm();
          // The category is sent encrypted with AppGlobal.MMKey.
          fd.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
          h.resultHandler += new HttpUtil.ResultEvent(hu_resultHandler);
          h.post(AppGlobal.SERVER_IP + ServerAction.getChengJiuInfo, fd);
     }
     void OnDisable()
     {
          for (int i = 0; i < itemParent.childCount; i++)
          {
               Destroy(itemParent.GetChild(i).gameObject);
          }
     }
     private void hu_resultHandler(WWW www, JsonData jd)
     {
          AppGlobal.UM.loding.closeLoding();
          // A network failure or a null body hides the panel, while a state other than "1" only
          // shows the server message and leaves the panel open.
          if (www.error != null)
          {
               AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
               this.gameObject.SetActive(false);
               return;
          }
          if (jd == null)
          {
               Debug.Log("json空的");
               this.gameObject.SetActive(false);
               return;
          }
          if (jd["state"].ToString() != "1")
          {
               AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
               return;
          }
          cvalTxt.text = jd["cval"].ToString();
          List<Transform> maxHDt = new List<Transform>();
          List<Transform> maxHDt2 = new List<Transform>();

          JsonData noData = jd["notGetData"];
          if (noData != null)
          {
               for (int i = 0; i < noData.Count; i++)
               {

                    // Each notGetData entry names a tab child by its type; the tip is placed 55
                    // units to the left.
                    AppGlobal.UM.ShowTipsHas(parentLv.Find(noData[i]["type"].ToString()), new Vector3(-55, 0, 0), Vector3.one);
               }
          }

          JsonData picData = jd["data"];
          hdCt = 0;
          for (int i = 0; i < picData.Count; i++)
          {
               Transform picOne = GameObject.Instantiate(item);
               picOne.SetParent(itemParent, false);
               picOne.Find("name").GetComponent<Text>().text = picData[i]["name"].ToString();
               picOne.Find("des").GetComponent<Text>().text = picData[i]["des"].ToString();
               picOne.Find("addCj").Find("addCj").GetComponent<Text>().text = picData[i]["addCj"].ToString();
               Text dc = picOne.Find("dc").GetComponent<Text>();
               // Entries with cTime replace the dc text with the achievement time in a 20-point
               // font.
               if (picData[i]["cTime"] != null)
               {
                    dc.text = "達成時間\n" + picData[i]["cTime"].ToString();
                    dc.fontSize = 20;
               }
               Image wp = picOne.Find("wp").GetComponent<Image>();
               if (picData[i]["wpId"] != null)
               {
                    // wpId is "itemId|count", so "A|3" shows item A's icon with "×3".
                    string[] ws = picData[i]["wpId"].ToString().Split('|');
                    wp.overrideSprite = JhUtils.getWuPiIcon(ws[0], false);
                    wp.GetComponentInChildren<Text>().text = "×" + ws[1];
               }
               else
               {
                    wp.gameObject.SetActive(false);
               }
               Transform bt = picOne.Find("bt");

               // The button stays hidden when isLwu is missing or "1", or when there is no reward
               // item; only rows with isLwu "1" go to maxHDt2.
               if (picData[i]["isLwu"] == null || picData[i]["isLwu"].ToString() == "1" || picData[i]["wpId"] == null)
               {
                    bt.gameObject.SetActive(false);
                    if (picData[i]["isLwu"] != null && picData[i]["isLwu"].ToString() == "1")
                    {
                         maxHDt2.Add(picOne);
                    }
               }
               else
               {
                    maxHDt.Add(picOne);
                    hdCt++;
                    string cjId = picData[i]["id"].ToString();
                    // cjId is a new local on each pass, so every listener captures its own id. The
                    // button and item icon hide at once on click.
                    bt.GetComponent<Button>().onClick.AddListener(delegate
                    () {
                         bt.gameObject.SetActive(false);
                         wp.gameObject.SetActive(false);
                         currentBt = bt;
                         lingQi(cjId);
                    });
               }


               // Because this runs inside the row loop, ordering repeats after every new row:
               // maxHDt2 rows move to the end, then each maxHDt row moves to the front. After the
               // last pass the claimable rows A, B, C sit first as C, B, A.
               foreach (Transform t in maxHDt2)
               {
                    t.SetAsLastSibling();
               }
               foreach (Transform t in maxHDt)
               {
                    t.SetAsFirstSibling();
               }
          }
     }



     // 领取成就
     void lingQi(string cjid)
     {
          AppGlobal.UM.loding.showLoding();
          HttpUtil h = new HttpUtil();
          WWWForm fd = new WWWForm();
          // The achievement id is encrypted like the category in init.
          fd.AddField("id", JHCodeUtil.Encrypt(cjid, AppGlobal.MMKey));
          h.resultHandler += new HttpUtil.ResultEvent(lingQuChengJiu_resultHandler);
          h.post(AppGlobal.SERVER_IP + ServerAction.lingQuChengJiu, fd);
     }
     // 领取成就
     void lingQuChengJiu_resultHandler(WWW www, JsonData jd)
     {
          AppGlobal.UM.loding.closeLoding();
          if (www.error != null)
          {
               AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
               return;
          }
          if (jd == null)
          {
               Debug.Log("json空的");
               return;
          }


          // The server message is shown whether or not the claim succeeded.
          AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
          if (jd["state"].ToString() == "1")
          {
               AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
               // The single wupin object is wrapped in a JSON array before it goes to showWuPin.
               JsonData data = new JsonData();
               data.Add(jd["wupin"]);
               AppGlobal.UM.wuPinJLDig.showWuPin(data);
               currentBt.gameObject.SetActive(false);
               // The claimed row moves to the end, where isLwu "1" rows are placed on load.
               currentBt.transform.parent.SetAsLastSibling();

               hdCt--;
               // Once no claimable rows remain, the tip on the tab at redPIndex is removed.
               if (hdCt < 1)
               {
                    AppGlobal.UM.DestoryTipsHas(parentLv.GetChild(redPIndex));
               }
          }
     }

     public void CloseChengJiu()
     {
          // Closes the panel, removes the tip on the main scene's achievement entry and sets the
          // cJResult red-point flag to "0".
          AppGlobal.UM.closeGmScritp.closeGM(this.gameObject);
          AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window/ScenceWinowMain/chengJiu").transform);
          GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("cJResult", "0");

     }
}
