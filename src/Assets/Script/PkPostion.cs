/*
 * Manages a nine-slot battle formation panel. On enable, init rebuilds every slot from
 * UserInfoJH.userMonsters using each monster's pkPostion (1–9 maps to index 0–8), starts a looping
 * float tween on occupied slots and fills monsterIdList; getZfInfo then fetches the formation
 * list. Clicking an occupied slot asks the server to remove that monster and, on success, empties
 * the slot, zeroes its pkPostion and refreshes BSM's selection list. Formation buttons are built
 * from server data plus an extra no-formation entry at index 0; choosing one posts the id, and
 * refreshPanUI writes each slot's bonus text. OnDisable destroys the formation buttons and kills
 * tweens so the next enable starts fresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class PkPostion : MonoBehaviour
{
    /// <summary>
    /// Together with defaultSize (130×130), this restores an empty slot's look.
    /// </summary>
    public Sprite defalutMosIcon;
    public UIUtilManager UM;
    public Text shangzhenTxt;
	public BuZhenSelectMonster BSM;
	/// <summary>
	/// Maps slot index 0–8 to userMoId; init rebuilds it, and pkClickDown ignores slots missing
	/// from it.
	/// </summary>
	public Dictionary<int, string> monsterIdList;
	/// <summary>
	/// Shown as "count/maxShangZhen".
	/// </summary>
	private int shangzhenCount;

	/// <summary>
	/// Slot whose removal is pending, read by pkDwon_resultHandler; a second click before the reply
	/// arrives overwrites it.
	/// </summary>
	public int currentIndex;
	/// <summary>
	/// Awake and init index slots 0–8 directly, so nine assigned buttons are required.
	/// </summary>
	public Button[] pkMonsters = new Button[9];
	private Vector2 defaultSize = new Vector2(130, 130);

    /// <summary>
    /// 對話
    /// </summary>
    public Talk TK;
    /// <summary>
    /// 冒險
    /// </summary>
    public Adventure AV;

	/// <summary>
	/// buzheng父物体
	/// </summary>
	public GameObject buzhenGm;	

    public InitScenceWindowMain ISWM;

    private void Awake()
    {
        for (int i = 0; i < 9; i++)
        {
            // Copies i so each listener captures its own slot; capturing the shared loop variable
            // would give every button 9.
            int index = i;
            pkMonsters[i].onClick.AddListener(() => pkClickDown(index));
        }       
    }

    private void OnEnable()
    {
        init();
        getZfInfo();
    }

    /// <summary>
    /// Stops the endless scale tweens started in init on every slot.
    /// </summary>
    private void KillMonHuXi()
    {
        for (int i = 0; i < pkMonsters.Length; i++)
        {
            pkMonsters[i].GetComponent<RectTransform>().DOKill();
        }
    }


    /// <summary>
    /// 初始化
    /// </summary>
    public void init() {
		// All nine slots are reset first so monsters deployed elsewhere since the last open do not
		// linger.
		shangzhenCount = 0;
		for (int i = 0; i < 9;i++) {
			BuZhenDragMe buZhenDragMe = pkMonsters[i].GetComponent<BuZhenDragMe>();
			buZhenDragMe.currentGwId = null;
            buZhenDragMe.isBy = "0";
            buZhenDragMe.byColor = string.Empty;
			buZhenDragMe.userMid = null;
			pkMonsters[i].image.overrideSprite = defalutMosIcon;
			pkMonsters[i].image.rectTransform.sizeDelta = defaultSize;
            pkMonsters[i].transform.parent.GetChild(1).gameObject.SetActive(false);
            pkMonsters[i].transform.parent.Find("des").gameObject.SetActive(false);
            // The first child of each panParentTrs slot is its position label, shown only while
            // the slot is empty.
            panParentTrs.GetChild(i).GetChild(0).gameObject.SetActive(true);        
        }
		// Rebuilt on each call; Add throws if two monsters share the same pkPostion.
		monsterIdList = new Dictionary<int,string> ();
		foreach (Monsters monsters in UserInfoJH.userMonsters.Values) {
			// pkPostion 0 means not deployed; for example, pkPostion 3 fills pkMonsters[2].
			if (monsters.pkPostion > 0) {
                shangzhenCount++;
				monsterIdList.Add(monsters.pkPostion-1,monsters.userMoId);
				Button button = pkMonsters[monsters.pkPostion-1];
				BuZhenDragMe buZhenDragMe = button.GetComponent<BuZhenDragMe>();
				buZhenDragMe.currentGwId = monsters.mid;
                buZhenDragMe.isBy = monsters.isBY;
                buZhenDragMe.byColor = monsters.byColor;
                buZhenDragMe.userMid = monsters.userMoId;
                button.image.overrideSprite = JhUtils.getMonseterModel(monsters.mid);
				button.image.SetNativeSize();
                // After SetNativeSize the sprite is scaled to 80%, so a 200×250 sprite becomes
                // 160×200.
                button.image.rectTransform.sizeDelta = new Vector2(button.image.rectTransform.sizeDelta.x * 0.8f, button.image.rectTransform.sizeDelta.y * 0.8f);
                //進行浮动
                button.GetComponent<RectTransform>().DOScaleY(1.025f, Random.Range(0.6f, 1.7f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
                panParentTrs.GetChild(monsters.pkPostion-1).GetChild(0).gameObject.SetActive(false);
                // A monster with isBY "1" gets its byColor material; otherwise the material is
                // cleared so a reused button loses an earlier tint.
                if (monsters.isBY == "1"){
                    JhDataInfo.setByColor(monsters.byColor, button.image);
                }
                else {
                    button.image.material = null;
                }
                Text nameText = button.transform.parent.Find("name").GetComponent<Text>();
                nameText.gameObject.SetActive(true);
                nameText.text = monsters.name;
                button.transform.parent.Find("des").gameObject.SetActive(true);
            }
        }
        // With no monster deployed, the text is left as it was.
        if (shangzhenCount > 0)
        {
            shangzhenTxt.text = shangzhenCount+"/"+UM.maxShangZhen;
        }
    }
   /// <summary>
   /// Posts a removal only for occupied slots; the loading overlay is closed in the reply handler.
   /// </summary>
   public void pkClickDown(int index){
        if (!monsterIdList.ContainsKey(index))
        {
            return;
        }
        currentIndex = index;
		UM.loding.showLoding();
		HttpUtil http = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("usGuaiWuId",JHCodeUtil.Encrypt(monsterIdList[index],AppGlobal.MMKey));
		http.resultHandler += new HttpUtil.ResultEvent (pkDwon_resultHandler);
        http.post(AppGlobal.SERVER_IP +ServerAction.removePkPostion, wWWForm);
    }

    private void pkDwon_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "1")
        {
            pkMonsters[currentIndex].image.overrideSprite = defalutMosIcon;
            pkMonsters[currentIndex].image.rectTransform.sizeDelta = defaultSize;
            pkMonsters[currentIndex].transform.parent.GetChild(1).gameObject.SetActive(false);
            panParentTrs.GetChild(currentIndex).GetChild(0).gameObject.SetActive(true);
            pkMonsters[currentIndex].transform.parent.Find("des").gameObject.SetActive(false);
            // Clears pkPostion in the shared UserInfoJH cache so the next init and
            // BSM.initSelectMos treat the monster as free.
            UserInfoJH.userMonsters[monsterIdList[currentIndex]].pkPostion = 0;
            monsterIdList.Remove(currentIndex);
            shangzhenCount--;
            // Unlike init, this also writes the text when the count reaches 0.
            shangzhenTxt.text = shangzhenCount + "/" + UM.maxShangZhen;
            BSM.initSelectMos();
        }
         
        UM.messageRect.showMessage(jd["msg"].ToString());
    }


    public void newPlayer() {
        AppGlobal.UM.newPlayerGuide.toFirstMaoLv3();
    }
    #region 陣法

    /// <summary>
    /// 陣法
    /// </summary>
    public Transform panParentTrs;
    /// <summary>
    /// 陣法显示父物体
    /// </summary>
    public Transform zFContent;
    /// <summary>
    /// 陣法按钮
    /// </summary>
    public Button zfBtn;
    /// <summary>
    /// 陣法数据
    /// </summary>
    private JsonData zhenFaData;
    /// <summary>
    /// 当前陣法Id
    /// </summary>
    private int currentId;
    /// <summary>
    /// 临时陣法ID
    /// </summary>
    private int tempId;
    /// <summary>
    /// 陣法按钮
    /// </summary>
    private List<Transform> zfBtns = new List<Transform>();
    /// <summary>
    /// 陣法Id 对应 陣法按钮下标
    /// </summary>
    private Dictionary<int, int> posDics = new Dictionary<int, int>();

    /// <summary>
    /// 打开陣法界面
    /// </summary>
    private void getZfInfo()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wWWForm = new WWWForm();
        http.resultHandler += new HttpUtil.ResultEvent(ZfInfo_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.getZfInfo, wWWForm);
    }

    private void ZfInfo_resultHandler(WWW www, JsonData jd)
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
        // State "0" is an error; any other state goes to updateZf.
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        updateZf(jd);
    }
    /// <summary>
    /// 清除陣法
    /// </summary>
    private void clearZf()
    {
        // Destroy takes effect at the end of the frame, so the buttons stay children until then.
        foreach (Transform item in zFContent)
        {
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// 更新陣法
    /// </summary>
    /// <param name="jd"></param>
    private void updateZf(JsonData jd)
    {
        // Only the bookkeeping is cleared; earlier button objects under zFContent are removed by
        // clearZf in OnDisable.
        zfBtns.Clear();
        posDics.Clear();
        zhenFaData = jd["data"];
        int did = JHJsonUtils.optionInt(jd, "did");
        currentId = did;
        // Builds Count + 1 buttons: index 0 is "no formation" (id 0, prefab text) and index i
        // shows data entry i − 1, so 3 entries give 4 buttons.
        for (int i = 0; i < zhenFaData.Count + 1; i++)
        {
            Button zf = Instantiate(zfBtn);
            zf.transform.SetParent(zFContent, false);
            zfBtns.Add(zf.transform);

            int id = 0;
            if (i > 0)
            {
                id = JHJsonUtils.optionInt(zhenFaData[i - 1], "zfid");
                zf.GetComponentInChildren<Text>().text = JHJsonUtils.optionString(zhenFaData[i - 1], "zName");
            }
            // posDics maps zfid to button index; a duplicate zfid, or a zfid of 0, makes Add
            // throw.
            posDics.Add(id, i);
            // Each listener captures its own id; clicking the active formation only shows a
            // message.
            zf.onClick.AddListener(() =>
            {
                tempId = id;
                if (currentId == tempId)
                {
                    AppGlobal.UM.messageRect.showMessage("你已經切換為當前陣法了!");
                    return;
                }
                changeZf();
            });
        }
        refreshPanUI();
    }

    /// <summary>
    /// 换一个陣法
    /// </summary>
    private void changeZf()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wWWForm = new WWWForm();
        // Sends tempId; currentId changes only after the server accepts, so a failed switch keeps
        // the current display.
        wWWForm.AddField("zfid", JHCodeUtil.Encrypt(tempId.ToString(), AppGlobal.MMKey));
        http.resultHandler += new HttpUtil.ResultEvent(useZf_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.userZf, wWWForm);
    }

    private void useZf_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() == "0")
        {
            return;
        }
        currentId = tempId;
        refreshPanUI();
    }


    /// <summary>
    /// 刷新界面
    /// </summary>
    private void refreshPanUI()
    {
        // zhenFaData stays null until the first formation reply arrives.
        if (zhenFaData == null)
        {
            AppGlobal.UM.messageRect.showMessage("數據異常");
            return;
        }
        // Clears the selection marker on every child of zFContent, then sets it only on the active
        // button.
        foreach (Transform item in zFContent)
        {
            item.Find("show").gameObject.SetActive(false);
        }
        // A did value that is missing from the data list makes this lookup throw.
        int pos = posDics[currentId];
        if (currentId != 0)
        {
            zfBtns[pos].Find("show").gameObject.SetActive(true);
            // Uses pos − 1 because button 0 has no data entry.
            JsonData data = zhenFaData[pos - 1];
            for (int i = 1; i <= 9; i++)
            {
                // Fields p1–p9 give each slot's bonus: "-1" means none, otherwise "key|fraction",
                // where key indexes allSkillCanshu and the fraction becomes a truncated percent;
                // for example, "k|0.155" gives "+15" and "k|-0.1" gives "-10".
                string desStr = JHJsonUtils.optionString(data, "p" + i);
                Button btn = pkMonsters[i - 1];
                Text des = btn.transform.parent.Find("des").GetComponent<Text>();
                if (desStr.Equals("-1"))
                {
                    des.text = "<size=24>(無加成)</size>";
                    // The empty-slot label is prefixed with the slot number i.
                    panParentTrs.GetChild(i - 1).GetChild(0).GetComponent<Text>().text = i + "\n<color=#FBFBFBFF><size=24>(無加成)</size></color>";
                }
                else
                {
                    string key = desStr.Split('|')[0];
                    int num = (int)(float.Parse(desStr.Split('|')[1], System.Globalization.CultureInfo.InvariantCulture) * 100);
                    string numstr = "+" + num;
                    if (num < 0)
                    {
                        numstr = "-" + Mathf.Abs(num);
                    }
                    des.text = "(" + UserInfoJH.allSkillCanshu[key] + numstr + "%)";
                    panParentTrs.GetChild(i - 1).GetChild(0).GetComponent<Text>().text = i + "\n<color=#FBFBFBFF><size=24>(" + UserInfoJH.allSkillCanshu[key] + numstr + "%)</size></color>";
                }

            }
        }
        else
        {
            // Formation id 0 marks the extra button and gives all nine slots the no-bonus text.
            zfBtns[pos].Find("show").gameObject.SetActive(true);
            for (int i = 1; i <= 9; i++)
            {            
                Button btn = pkMonsters[i - 1];
                Text des = btn.transform.parent.Find("des").GetComponent<Text>();
                des.text = "<size=24>(無加成)</size>";
                panParentTrs.GetChild(i - 1).GetChild(0).GetComponent<Text>().text = i + "\n<color=#FBFBFBFF><size=24>(無加成)</size></color>";             
            }
        }      
    }

    private void OnDisable()
    {
        // Clearing here leaves the next OnEnable free to build a single fresh set of buttons.
        clearZf();
        KillMonHuXi();
    }
    #endregion
}
