/*
 * Boots the main scene. Awake frees unused assets, starts background music, activates the listed
 * objects and may start the first guide. Start launches the chat poller, a once-per-tick stamina
 * countdown, delayed checks for the card gift and the service activities dialog, and a repeating
 * single-instance check. The class also handles the gold and stamina add buttons.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class InitScenceWindowMain : MonoBehaviour
{
    public GameObject[] needOpenGM;
    public HttpGetMsg hgm;
    public UIUtilManager UM;
    public Talk TK;
    public MaoXianControl MXC;
    public ChatGetMessage CM;
    public Text huifuTiLiTxt;
    // Use this for initialization

    void Start()
    {
        CM.currentCor = StartCoroutine(CM.getMsg(true, false));


        InvokeRepeating("updateTime", 0, 1 * Time.timeScale);
        Invoke("GetCardInfo", 3);

        Invoke("OpenOpenServiceActivities", 0.4f);

        // A fresh id is kept both in memory and in PlayerPrefs, and checkSingle later compares the
        // two.
        string single = System.Guid.NewGuid().ToString();
        AppGlobal.Single = single;
        PlayerPrefs.SetString("single", single);
        Invoke("checkSingle", 2);
    }

    void OpenOpenServiceActivities()
    {
        // The dialog opens only when the level text parses to 3 or more.
        if(int.Parse(AppGlobal.UM.level.text)<3)
        {
            return;
        }
        openServiceActivities op  = Instantiate(Resources.Load<openServiceActivities>("dialog/openServiceActivities"));
        op.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        op.transform.SetAsLastSibling();
        op.isLogin = true;
    }

    void checkSingle()
    {
        string one = PlayerPrefs.GetString("single", string.Empty);
        // If the stored id is missing or has been replaced by a different value, this window
        // returns to the loading scene with an error. Otherwise it checks again in five seconds.
        if (one == string.Empty || AppGlobal.Single != one)
        {
            AppGlobal.ErrorInfo = "不能同時開啟多個魔之谷噢！";
            UnityEngine.SceneManagement.SceneManager.LoadScene("loading");
        }
        else
        {
            Invoke("checkSingle", 5);
        }
    }

    void Awake()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        UM.playBackMusic(UM.audioManager.bg_Default, 0.5f);

        hgm.RecMsg(1);
        foreach (GameObject gm in needOpenGM)
        {
            gm.SetActive(true);
        }
        if (UM.maoxianLevel == 1)
        {
             AppGlobal.UM.newPlayerGuide.firstGuideTalk();
        }
    }

   public void addBtClick(int type)
   {
       if(type==1)
       {
           UM.messageRect.showMessage("金幣可以可以通過冒險，活動，任務獲得。也可以在交易中心購買【地精的金幣】直接獲得金幣噢！");
           UM.diamondExchangeUICtrl.openDialog("13", null, null);
           return;
       }
       if(type==2)
       {
           UM.messageRect.showMessage("體力每2小時會恢復20點，也可以在交易中心購買野果來增加體力！");
           UM.diamondExchangeUICtrl.openDialog("12", null, null);
           return;
       }
   }


    private long getNeedTime()
    {
        long lastLoginTime = long.Parse(AppGlobal.loginTime);
        int needTime = 2;
        // Returns the seconds until the next two-hour boundary of the shifted time, from 1 to
        // 7200. For example, loginTime 100 gives (100+28800)%7200 = 100, so 7100 seconds, shown as
        // 01:58:20.
        lastLoginTime = lastLoginTime + 28800;
        lastLoginTime = lastLoginTime % (3600 * needTime);
        return 3600 * needTime - lastLoginTime;
    }

    void updateTime()
    {
        long time = getNeedTime();
        int hour = (int)(time / 3600);
        int min = (int)(time % 3600 / 60);
        int seo = (int)(time % 60);
        huifuTiLiTxt.text = "體力恢復:" + (hour).ToString("D2") + "<color=green>:</color>" + (min).ToString("D2") + "<color=green>:</color>" + (seo).ToString("D2");
        // Advances the stored time by one second per tick so the next call counts down.
        long oldLt = long.Parse(AppGlobal.loginTime);
        oldLt = oldLt + 1;
        AppGlobal.loginTime = oldLt.ToString();
    }

    private void GetCardInfo()
    {
        HttpUtil hu = new HttpUtil();
        WWWForm fd = new WWWForm();
        hu.resultHandler += CheckLv20Wp_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.checkLv20Wp, fd);
    }

    void CheckLv20Wp_resultHandler(WWW www, JsonData jd)
    {

        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");// That's not a valid `json`
            return;
        }

        GameObject card = transform.Find("cardLiBao").gameObject;
        // State "1" shows the card gift and any other state destroys it, while a failed request
        // leaves it as is.
        if (jd["state"].ToString() == "1")
        {
            card.SetActive(true);
        }
        else
        {
            Destroy(card);
        }


    }

}
