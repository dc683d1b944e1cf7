/*
 * Drives a nine-slot defence lineup screen. On enable it asks the server for the lineup, then
 * fills each slot's picture, name and bonus text from the reply. Slot k (1–9) maps to child k-1 of
 * selectRoomParent and to key k of ids, where "0" marks an empty slot. battle selects a slot,
 * showChoose opens the monster picker whose callback battleEnter posts a placement, and
 * downBattleEnter posts a removal; the replies rebuild the slots through initMons. refreshZfUI
 * reads tempMonArrs, so it must run after that is set, and it keeps its input in lastZfJd so a
 * removal can redraw the bonuses without another request.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

public class JjDefend : MonoBehaviour {
    /// <summary>
    /// Slot number from 1 to 9, chosen by battle and sent by both the place and the remove
    /// requests.
    /// </summary>
    private int currentP;
    public Transform selectRoomParent;
    public GameObject batterOrDownUI;
    public Text shangHeTiHuan;
    private CoMonSelectUI comSelectUI;
    /// <summary>
    /// Monster id picked in the selector; "-1" means nothing has been picked.
    /// </summary>
    private string currentUserMid = "-1";

    //阵容ui
    public Text zfText;

    /// <summary>
    /// monArrs array from the latest server reply; refreshZfUI reads it, so it has to be assigned
    /// before that method runs.
    /// </summary>
    private JsonData tempMonArrs;
    
    
    /// <summary>
    /// Maps slot number to monster id, with "0" for empty. It is only filled by clear inside
    /// initMons, so it holds no keys until the first reply arrives.
    /// </summary>
    private Dictionary<int, string> ids = new Dictionary<int, string>();
    void OnEnable()
    {
        getDefendContent();
        //呼吸
        for (int i = 0; i < selectRoomParent.childCount; i++)
        {
            // Each model gets its own endless loop: y scale goes to 0.98 and back, each half
            // taking a random 0.8–1.2 s, so the slots breathe out of step.
            Transform temp = selectRoomParent.GetChild(i).Find("model");
            Sequence mySequence = DOTween.Sequence();
            float randomTime = Random.Range(0.8f,1.2f);
            mySequence.Append(temp.DOScale(new Vector3(1, 0.98f, 1), randomTime));
            mySequence.Append(temp.DOScale(new Vector3(1, 1, 1), randomTime));
            mySequence.SetLoops(-1);
        }
    }

    /// <summary>
    /// 获取防守阵型
    /// </summary>
    public void getDefendContent()
    {
        // The result handler closes this overlay first, before any of its checks.
        AppGlobal.UM.loding.showLoding();
        HttpUtil h = new HttpUtil();
        WWWForm w = new WWWForm();
        h.resultHandler += new HttpUtil.ResultEvent(getDefendContent_resultHandler);
        h.post(AppGlobal.SERVER_IP + ServerAction.getDefend, w);
    }

    void getDefendContent_resultHandler(WWW www, JsonData jd)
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

        // A state of "1" means success; any other state shows the server's msg and changes
        // nothing.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        tempMonArrs = jd["monArrs"];
        // initMons runs first because refreshZfUI reads the tempMonArrs it has just stored.
        initMons(tempMonArrs);
        refreshZfUI(jd);
        
    }

    /// <summary>
    /// 选择生物
    /// </summary>
    /// <param name="p">位置</param>
    public void battle(int p)
    {
        currentUserMid = "-1";
        currentP = p;
        // Opens the action panel for slot p. Its label reads 上陣 for an empty slot and 替換 when ids
        // already holds a monster there.
        AppGlobal.UM.setActiveForAnim(batterOrDownUI,true,0,true,true);
        shangHeTiHuan.text = "上陣";
        if (ids[currentP] != "0")
        {
            shangHeTiHuan.text = "替換";
            
        }
    }

    /// <summary>
    /// 选择一个生物
    /// </summary>
    public void showChoose()
    {
        currentUserMid = "-1";
        // Creates the selector as a child of this screen. It reports a pick through battleEnter
        // and a cancel through closeSelectMons.
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform,false);
        comSelectUI.showComSelectUI(battleEnter, closeSelectMons, "選擇生物","-1");
    }

    /// <summary>
    /// 上陣
    /// </summary>
    public void battleEnter(string id)
    {
        currentUserMid = id;
        // "-1" means the selector returned with no pick, so no request is sent.
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您還未選擇出戰生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil h = new HttpUtil();
        WWWForm w = new WWWForm();
        h.resultHandler += new HttpUtil.ResultEvent(battle_resultHandler);
        // The slot number and the monster id are both encrypted with AppGlobal.MMKey before they
        // are posted.
        w.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        w.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        h.post(AppGlobal.SERVER_IP + ServerAction.defendBattle, w);
    }

    void battle_resultHandler(WWW www,JsonData jd)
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

            // The server message is shown whether or not the state is "1".
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // On success the open selector's noClick is called, and the slots are rebuilt from the
        // returned monArrs.
        comSelectUI.noClick();
        tempMonArrs = jd["monArrs"];
        initMons(tempMonArrs);
    }

    /// <summary>
    /// 关闭选择生物界面
    /// </summary>
    public void closeSelectMons()
    {
        currentUserMid = "-1";
    }

    //全部设置为默认
    private void clear()
    {
        // Rebuilds the map so keys 1 to 9 always exist afterwards, all set to empty.
        ids.Clear();
        for (int i = 1; i < 10; i++)
        {
            ids.Add(i, "0");
        }
    }
    /// <summary>
    /// 初始化生物
    /// jd["monArrs"]
    /// </summary>
    /// <param name="monArrs"></param>
    private void initMons(JsonData monArrs)
    {
        clear();
        // Every slot first returns to the default icon with des hidden and the placeholder text
        // shown, so a slot left out of the reply looks empty.
        for (int i = 0; i < selectRoomParent.childCount; i++)
        {
            selectRoomParent.GetChild(i).Find("des").gameObject.SetActive(false);
            selectRoomParent.GetChild(i).Find("model").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
            selectRoomParent.GetChild(i).Find("Image").GetComponentInChildren<Text>().enabled = true;
        }

        if (monArrs.Count <= 0)
        {
            return;
        }
        // Only the first element is used; it holds keys p1 to p9 with monster ids.
        monArrs = monArrs[0];
        for (int k = 1; k < 10; k++)
        {
            // int.Parse throws on a missing or non-numeric value. An id of 0 or less, or one the
            // user does not own, leaves the slot empty.
            int id = (int.Parse(monArrs["p" + k].ToString()));
            if (id > 0 && UserInfoJH.userMonsters.ContainsKey(id.ToString()))
            {
                ids[k] = id.ToString();
                Monsters mon;
                UserInfoJH.userMonsters.TryGetValue(id.ToString(), out mon);


                // Slot k uses child k-1, so selectRoomParent needs at least nine children.
                Transform room = selectRoomParent.GetChild(k-1);
                room.transform.Find("des").gameObject.SetActive(true);
                room.transform.Find("Image").GetComponentInChildren<Text>().enabled = false;
                Image image = room.Find("model").GetComponent<Image>();
                image.overrideSprite = JhUtils.getMonseterModel(mon.mid);
                // After native sizing, slots 1, 4 and 7 are scaled by 0.8 and slots 2, 5 and 8 by
                // 0.9, then every slot by another 0.9. A sprite 200 wide ends up 144 wide in slot
                // 1, 162 in slot 2 and 180 in slot 3.
                image.SetNativeSize();
                if (k == 1 || k == 4 || k == 7)
                {
                    image.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x * 0.8f, image.rectTransform.sizeDelta.y * 0.8f);
                }
                if (k == 2 || k == 5 || k == 8)
                {
                    image.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x * 0.9f, image.rectTransform.sizeDelta.y * 0.9f);
                }
                image.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x * 0.9f, image.rectTransform.sizeDelta.y * 0.9f);
                // An isBY of "1" colours the image through setByColor; otherwise the material is
                // cleared, so the image drops any colour set for an earlier monster.
                if (mon.isBY =="1")
                {
                    JhDataInfo.setByColor(mon.byColor, (image));
                }else{
                    image.material = null;
                }
                room.transform.Find("name").GetComponent<Text>().text = "<" + mon.level + ">" + mon.name;
            }
        }
    }

    /// <summary>
    /// 隐藏ui
    /// </summary>
    public void exit()
    {
        AppGlobal.UM.destroyGm(this.gameObject);
    }


    /// <summary>
    /// 下阵
    /// </summary>
    public void downBattleEnter()
    {
        // Removal needs a monster in the chosen slot.
        if (ids[currentP] == "0")
        {
            AppGlobal.UM.messageRect.showMessage("該位置沒有生物!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil h = new HttpUtil();
        WWWForm w = new WWWForm();
        h.resultHandler += new HttpUtil.ResultEvent(downBattle_resultHandler);
        w.AddField("p",JHCodeUtil.Encrypt(currentP.ToString(),AppGlobal.MMKey));
        h.post(AppGlobal.SERVER_IP + ServerAction.downBattle, w);
    }

    void downBattle_resultHandler(WWW www,JsonData jd)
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
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        tempMonArrs = jd["monArrs"];
        initMons(tempMonArrs);
        // This reply carries no formation data, so the bonuses are redrawn from the lastZfJd
        // stored by an earlier refreshZfUI call.
        refreshZfUI(lastZfJd);
    }
    void OnDisable()
    {
        // Drops the cached replies so a reopened screen waits for fresh data.
        tempMonArrs = null;
        lastZfJd = null;
    }


    /// <summary>
    /// 打开选择阵型ui
    /// </summary>
    public void openComZfUI()
    {
        ComZfChoose zfChoose = Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose"));
        zfChoose.transform.SetParent(transform,false);
        // Passes refreshZfUI as the callback, so choosing a formation redraws the labels with the
        // chooser's JSON.
        zfChoose.openZfComUI("jj", string.Empty,refreshZfUI);
    }


    private JsonData lastZfJd;
    /// <summary>
    /// Expects jd["zfInfo"], whose first element maps p1–p9 either to "-1" for no bonus or to
    /// "key|factor". With an empty zfInfo every slot shows 無加成.
    /// </summary>
    void refreshZfUI(JsonData jd)
    {
        lastZfJd = jd;
        JsonData zfInfo = jd["zfInfo"];
        zfText.text = "普通陣\n<size=25>(點擊切換陣法)</size>";
        if (zfInfo.Count > 0)
        {
            zfText.text = JHJsonUtils.optionString(zfInfo[0], "zName") + "\n<size=25>(點擊切換陣法)</size>";
        }
        for (int i = 0; i < selectRoomParent.childCount; i++)
        {
            // When tempMonArrs is empty, the id is 0 and the slot counts as unoccupied.
            int id = tempMonArrs.Count > 0 ? JHJsonUtils.optionInt(tempMonArrs[0], "p" + (i + 1)) : 0;
            Monsters mon = null;
            if (id > 0 && UserInfoJH.userMonsters.ContainsKey(id.ToString()))
            {
                UserInfoJH.userMonsters.TryGetValue(id.ToString(), out mon);
            }

            if (zfInfo.Count > 0)
            {
                string position = JHJsonUtils.optionString(zfInfo[0], "p" + (i + 1));
                // An occupied slot shows the monster's level and name in its name field; an empty
                // slot shows the bonus text there instead.
                if (position.Equals("-1"))
                {
                    //如果有生物
                    if (mon != null)
                    {
                        selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text="<"+mon.level+">"+mon.name;
                    }else{
                        selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text = "<color=#7EFDE2FF><size=20>(無加成)</size></color>";
                    }
                    selectRoomParent.GetChild(i).Find("des").GetComponent<Text>().text="<size=20>(無加成)</size>";
                }
                else {
                    //skill="skill1|0.2" ability="ability1|0.2"
                    string pos = position.Split('|')[0];
                    // The factor becomes a whole percent, truncated. For example "skill1|0.2"
                    // gives 20, so des reads "(" + allSkillCanshu["skill1"] + "+20%)". The
                    // invariant culture makes the dot parse as the decimal point on every device.
                    int times = (int)(float.Parse(position.Split('|')[1], System.Globalization.CultureInfo.InvariantCulture)*100);
                    string res = "+" + times;
                    if (times < 0)
                    {
                        res = "+"+Mathf.Abs(times);
                    }
                    if (mon != null)
                    {
                        selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text = "<" + mon.level + ">" + mon.name;
                    } else {
                        selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text = "<size=20>(" + UserInfoJH.allSkillCanshu[pos] + res + "%)</size>";
                    }

                    selectRoomParent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=20>(" + UserInfoJH.allSkillCanshu[pos] + res + "%)</size>";
                }
                
            }
            else
            {
                //如果有生物
                if (mon != null)
                {
                    selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text = "<" + mon.level + ">" + mon.name;
                }else{
                    selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text = "<color=#7EFDE2FF><size=20>(無加成)</size></color>";
                }
                selectRoomParent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=20>(無加成)</size>";
            }
        }
    }
}
