/*
 * Shows a reward popup listing the items just granted. For each JSON entry, it adds the item to
 * the player's inventory, spawns a wpGmItem under wpParent with icon, name and count, and makes it
 * open the item's detail view on click. OnDisable clears the spawned entries so the next popup
 * starts empty.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class WPJiangLi : MonoBehaviour
{
    public Transform wpGmItem;
    public Transform wpParent;

    public void showWuPin(JsonData wpDatas)
    {
        // With no items, the popup is neither shown nor played.
        if (wpDatas == null || wpDatas.Count < 1)
        {
            return;
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
        AppGlobal.UM.setActiveForAnim(gameObject, true);

        for (int i = 0; i < wpDatas.Count; i++)
        {
            //加载武品到人物背包;返回该武品总数
            int allWpCount = JHDataTools.addUserWuPin(wpDatas[i]);

            Transform item = Instantiate(wpGmItem);
            item.SetParent(wpParent, false);
            string wpId = wpDatas[i]["wupinId"].ToString();
            // Declared inside the loop so each click handler captures its own item's id.
            string usWpId = wpDatas[i]["id"].ToString();
            item.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wpId);
            item.Find("name").GetComponent<Text>().text = wpDatas[i]["name"].ToString();
            wpDatas[i]["name"].ToString();
            item.Find("nm").GetComponent<Text>().text = "×" + allWpCount;

            item.GetComponent<Button>().onClick.AddListener(delegate
            {
                AppGlobal.UM.zhuangBeiDes.openRealZbInfo(usWpId);
            });
        }
    }
    void OnDisable()
    {
        // Destroy is deferred until the end of the frame, so childCount stays stable while
        // iterating by index.
        for (int i = 0; i < wpParent.childCount; i++)
        {
            Destroy(wpParent.GetChild(i).gameObject);
        }
    }
}
