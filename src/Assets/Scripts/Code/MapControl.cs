/*
 * Drives the adventure world map. When enabled, it colours seven region buttons by the player's
 * adventure progress and puts a marker prefab under the current region. Past level 12 it asks the
 * server where a special opponent sits and moves exoticImage onto that level's icon. Awake must
 * run first: it builds the region-name lookup, takes Adventure's level list and loads or rewrites
 * the per-user level difficulty file.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using System.Text;
using System.Collections.Generic;
using LitJson;

public class MapControl : MonoBehaviour {

    public GameObject currentLevParPre;
    private GameObject currentLevPar;
    public RectTransform[] lands;
    public Transform exoticImage;
    /// <summary>
    /// Keyed by each land's GameObject name, which must match the keys getKeyByLevel returns; a
    /// repeated name makes Dictionary.Add throw.
    /// </summary>
    Dictionary<string, Image> mapBtns = new Dictionary<string, Image>();
    private List<GameObject> levelList;
	void Awake () {
        // Reads exactly the first seven entries of lands, so the array needs at least seven.
        for (int i = 0; i < 7; i++)
        {
            mapBtns.Add(lands[i].gameObject.name, lands[i].GetComponent<Image>());
        }
        levelList = GameObject.Find("Window").transform.Find("Adventure").GetComponent<Adventure>().levelList;
        ReadLevelDiffculty();
	}
	//聚焦动画
	void doAni(string name,RectTransform t){
		// Builds an endless yoyo scale tween to 1 over two seconds and leaves it paused, so
		// nothing animates until it is played.
		Tweener tw = t.DOScale(1, 2).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
		tw.Pause ();
	}
	
	void OnDisable(){
        if(AppGlobal.UM.maoxianLevel>12)
        {
            ShowExoticImage();
        }
        if (currentLevPar != null)
        {
            Destroy(currentLevPar);
        }
	}
	void OnEnable(){
		// Region index from level, ten levels per region: level 25 gives 24/10+1 = 3 and level 10
		// gives 1. Level 0 also gives 1, since integer division truncates toward zero. The result
		// is then clamped to the number of regions.
		int n = (AppGlobal.UM.maoxianLevel-1)/10+1;
        Debug.Log("MaoX=" + n);
        Debug.Log("MX=" + AppGlobal.UM.maoxianLevel);
        n=Mathf.Min(n,mapBtns.Count);
        // Removes the previous marker so that enabling the map again doesn't stack copies.
        if (currentLevPar != null)
        {
            Destroy(currentLevPar);
        }
        if (AppGlobal.UM.maoxianLevel > 12)
        {
            ShowExoticImage();
        }
        // Regions before n stay white, region n gets the marker under its first child, and later
        // regions are dimmed to 35% grey along with their titles.
        for (int i = 1; i <=mapBtns.Count; i++)
        {
            string key = getKeyByLevel(i);
            Image img = mapBtns[key];
            img.color = Color.white;
            img.transform.Find("title").GetComponent<Image>().color = Color.white;
            if (i == n)
            {
                currentLevPar = Instantiate(currentLevParPre) as GameObject;

                currentLevPar.transform.SetParent(img.transform.GetChild(0), false);
                continue;
            }
            if (i >= n)
            {
                img.color = new Color(0.35f, 0.35f, 0.35f);
                img.transform.Find("title").GetComponent<Image>().color = new Color(0.35f, 0.35f, 0.35f);
                continue;
            }
        }
	}

	string getKeyByLevel(int level){
        if (level>mapBtns.Count)
        {
            AppGlobal.UM.messageRect.showMessage("關卡錯誤！");
            return "null";
        }
		string res=string.Empty;
		// Levels below 1 match no case and return an empty string.
		switch (level) {
		case 1:
			res="luoSenDe";
			break;
		case 2:
			res="daLaRan";
			break;
		case 3:
			res="chaoXi";
			break;
		case 4:
			res="bianYuan";
			break;
		case 5:
			res="wenYi";
			break;
		case 6:
			res="baiYangGu";
			break;
		case 7:
			res="hanYu";
			break;
		}
		return res;
	}

    public void ShowExoticImage()
    {
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += Exotic_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getYiYuPos, form);
    }
    void Exotic_resultHandler(WWW www, JsonData jd)
    {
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
        if (jd["state"].ToString() == "1")
        {
            if (jd["canFignt"].ToString() == "1")
            {
                // Maps a global level to its group and slot: level 25 goes to levelList[2], child
                // "5", and level 30 goes to levelList[2], child "10". Each group therefore holds
                // children named 1 to 10.
                int level = int.Parse(jd["level"].ToString());
                //在关卡图标上添加一个异域红人的图片
                exoticImage.gameObject.SetActive(true);
                exoticImage.SetParent(levelList[level % 10 == 0 ? level / 10 - 1 : level / 10].transform
                    .Find(level % 10 != 0 ? (level % 10).ToString() : 10.ToString()), false);
            }
            else
            {
                exoticImage.gameObject.SetActive(false);
            }
             
        }
        else if(jd["state"].ToString() == "0")
        {
            exoticImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 这是一个文件用来存储每个关卡的难易程度
    /// 0-简单 1-中等 2-困难
    /// 文件为UTF-8编码 
    ///每个关卡之间用“/“隔开
    /// </summary>
    #region 存储每个关卡的难度等级
    void ReadLevelDiffculty()
    {
        // The path includes the server id and user id, so each account on each server keeps its
        // own file.
        string dir = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/LevelDifficulty";
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        if (File.Exists(dir + "/" + "levelDifficulty" + ".txt"))
        {
            string d = (dir + "/" + "levelDifficulty" + ".txt").Replace('\\', '/');
            string content = File.ReadAllText(d, Encoding.UTF8);
            // A malformed file is overwritten with whatever UserInfoJH.userLevelDiffculty
            // currently holds.
            if (JudgeString(content))
            {
                UserInfoJH.userLevelDiffculty = content;
            }
            else
            {
                Save();
            }
        }
        // This second check covers the first run, when the file never existed.
        if(!File.Exists(dir + "/" + "levelDifficulty" + ".txt"))
        {
            Save();
        }
    }
    /// <summary>
    /// 分割字符串判断存储的信息格式对不对
    /// </summary>
    bool JudgeString(string str)
    {
        // Needs eight parts, meaning seven values each followed by '/', as in "0/1/2/0/0/1/2/".
        // Only the first seven are checked; the eighth may hold anything.
        string[] s = str.Split('/');
        if (s.Length != 8)
            return false;
        for (int i = 0; i < 7; i++)
        {
            if (s[i]!="0"&&s[i] != "1"&&s[i] != "2")
                return false;
        }
        return true;
    }
    /// <summary>
    /// 保存为文件
    /// </summary>
    void Save()
    {
        string dir = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/" + "LevelDifficulty";
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        if (!File.Exists(dir + "/" + "levelDifficulty" + ".txt"))
        {
            FileStream fs = new FileStream(dir + "/" + "levelDifficulty" + ".txt", FileMode.CreateNew);
            fs.Close();
        }
        // With append set to false, the writer replaces the whole file content with the in-memory
        // string.
        StreamWriter sw = new StreamWriter(dir + "/" + "levelDifficulty" + ".txt", false);
        sw.Write(UserInfoJH.userLevelDiffculty);
        sw.Flush();
        sw.Close();
    }
    /// <summary>
    /// Public entry that writes the in-memory difficulty string to disk.
    /// </summary>
    public void SetString()
    {
        Save();
    }
    #endregion
}
