/*
 * Starts paid mini-games and reports their scores to the server. Each open method stores its
 * launcher in gameEvt and calls checkGameBi. The server reply comes back to doGame_resultHandler,
 * which on state "1" deducts one item and runs gameEvt. The launcher loads a prefab from
 * Resources, gives its controller this manager, and instantiates it under "Window/dialog". Games
 * report back through uploadScorce, which either posts to the server or defers to RiskGame
 * depending on g_type. DestoryGame tears a game down.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class OtherGameManager : MonoBehaviour
{
    public delegate void needCloseFun();
    public needCloseFun tempFun;
    public delegate void GameDelete();
    public event GameDelete gameEvt;
    /// <summary>
    /// Only 1 takes the server upload path in uploadScorce; any other value hands the score to
    /// RiskGame on the parent.
    /// </summary>
    public int g_type = 1;//1古墓游戏，2 历盲游戏
    /// <summary>
    /// 是否可以开 游戏关
    /// </summary>
    private void checkGameBi(string type)
    {
        // The loading indicator shown here is closed by doGame_resultHandler in every outcome.
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        http.resultHandler += new HttpUtil.ResultEvent(doGame_resultHandler);
        wf.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.doGame, wf);
    }

    /// <summary>
    /// 开游戏 网络处理
    /// 
    /// </summary>
    private void doGame_resultHandler(WWW www, JsonData jd)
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

        // On success the game music starts, one unit of the item usWpId is removed, and the stored
        // launcher runs.
        if (jd["state"].ToString() == "1")
        {
            AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_smallgame, 1);

            JHDataTools.removeUserWuPin(jd["usWpId"].ToString(), 1);//扣除开游戏的币

            gameEvt();

        }
        else
        {
            // Any other state opens the exchange dialog with the id "1009" instead of a game.
            AppGlobal.UM.diamondExchangeUICtrl.openDialog("1009", null, null);
        }


    }

    /// <summary>
    /// Each open call overwrites gameEvt, so a successful reply runs whichever game was requested
    /// last.
    /// </summary>
    public void openShouHuGame()
    {
        gameEvt = delegate ()
        {
            openShouHuGame1();
        };

        checkGameBi("shouHu");
    }
    public void openShouHuGame1()
    {
        // otherGameManager is set on the loaded prefab's controller before Instantiate.
        TankGameCtrl tankGameCtrl = Resources.Load<TankGameCtrl>("Game/TankGame");
        tankGameCtrl.otherGameManager = this;
        GameObject temp = GameObject.Instantiate(tankGameCtrl.gameObject);
        // false keeps the prefab's local layout when it is attached under the dialog window.
        temp.transform.SetParent(GameObject.Find("Window/dialog").transform, false);

    }

    public void openShiZheShengCun()
    {
        gameEvt = delegate ()
        {
            openShiZheShengCun1();
        };

        checkGameBi("shiZhe");
    }
    public void openShiZheShengCun1()
    {

        Eat_Mananger tankGameCtrl = Resources.Load<Eat_Mananger>("Game/EatEnemy");
        tankGameCtrl.otherGameManager = this;
        GameObject temp = GameObject.Instantiate(tankGameCtrl.gameObject);
        temp.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
    }


    public void openFlyGame()
    {
        gameEvt = delegate ()
        {
            openFlyGame1();
        };

        checkGameBi("congLin");
    }

    public void openFlyGame1()
    {

        FlyPlayerController tankGameCtrl = Resources.Load<FlyPlayerController>("Game/FlyGame");
        tankGameCtrl.otherGameManager = this;
        GameObject temp = GameObject.Instantiate(tankGameCtrl.gameObject);
        temp.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
    }

    public void openYingXiongWuDi()
    {
        gameEvt = delegate ()
        {
            openYingXiongWuDi1();
        };

        checkGameBi("bingQi");
    }

    public void openYingXiongWuDi1()
    {

        MonsterGameCtrl tankGameCtrl = Resources.Load<MonsterGameCtrl>("Game/MonsterFight");
        tankGameCtrl.otherGameManager = this;
        GameObject temp = GameObject.Instantiate(tankGameCtrl.gameObject);
        temp.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
    }
    /// <summary>
    /// 碰撞游尸
    /// </summary>
    public void openTanChiShe()
    {
        gameEvt = delegate ()
        {
            openTanChiShe1();
        };

        checkGameBi("TanChiShe");
      
    }

    public void openTanChiShe1()
    {
        SnakeGameCtrl tankGameCtrl = Resources.Load<SnakeGameCtrl>("Game/SnakeGame");
        tankGameCtrl.otherGameManager = this;
        GameObject temp = GameObject.Instantiate(tankGameCtrl.gameObject);
        temp.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
    }

    /// <summary>
    /// 三消
    /// </summary>
    public void openSanXiao()
    {
        gameEvt = delegate ()
        {
            openSanXiao1();
        };

        checkGameBi("SanXiao");
    }

    public void openSanXiao1()
    {

        GameControl tankGameCtrl = Resources.Load<GameControl>("Game/clearScene");
        tankGameCtrl.otherGameManager = this;
        GameObject temp = GameObject.Instantiate(tankGameCtrl.gameObject);
        temp.transform.SetParent(GameObject.Find("Window/dialog").transform, false);

    }
    public void openBom()
    {
        gameEvt = delegate ()
        {
            openBom1();
        };

        checkGameBi("Bomb");
    }

    public void openBom1()
    {

        BombGameCtrl tankGameCtrl = Resources.Load<BombGameCtrl>("Game/BombGame");
        tankGameCtrl.otherGameManager = this;
        GameObject temp = GameObject.Instantiate(tankGameCtrl.gameObject);
        temp.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
    }

    /// <summary>
    /// 开小游戏上传分数
    /// </summary>
    public void uploadScorce(string scorce,string type,needCloseFun fun)
    {
        // With g_type 1, the score and type are encrypted with AppGlobal.MMKey and posted. The
        // reply arrives in hu_resultHandler.
        if (g_type == 1)
        {
            // Kept until the reply arrives; it runs only on state "1".
            tempFun = fun;
            AppGlobal.UM.loding.showLoding();
            HttpUtil http = new HttpUtil();
            WWWForm wf = new WWWForm();
            wf.AddField("gameScore", JHCodeUtil.Encrypt(scorce, AppGlobal.MMKey));
            wf.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
            http.resultHandler += new HttpUtil.ResultEvent(hu_resultHandler);
            http.post(AppGlobal.SERVER_IP + ServerAction.updateLoadScore, wf);
        }
        else
        {
            // Other modes skip the server and need a RiskGame component on the parent object.
            transform.parent.GetComponent<RiskGame>().tjScore(scorce,type,fun);
        }

    }

    //开小游戏上传分数 网络处理
    private void hu_resultHandler(WWW www, JsonData jd)
    {

        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("網絡連接失敗，請重試！");
            return;
        }

        if (jd == null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器異常!");
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() == "1")
        {
            if (tempFun!=null)
            {
                tempFun();
            }
          
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
            // Example: coin text "120" and adJb "30" become "150".
            AppGlobal.UM.jinBi.text = (int.Parse(AppGlobal.UM.jinBi.text) + int.Parse(jd["adJb"].ToString())).ToString();

            JsonData arr = jd["buZhuaArr"];
            // A non-empty buZhuaArr opens a BuZhuo dialog filled from that array.
            if (arr != null && arr.Count > 0)
            {
                BuZhuo temp = Instantiate(Resources.Load<BuZhuo>("dialog/buzhuaDG"));
                temp.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                temp.init(arr);
            }
        }

    }

    /// <summary>
    /// Destroys the game object, frees unused assets, forces a garbage collection, and brings back
    /// the default music at volume 0.5.
    /// </summary>
    public void DestoryGame(GameObject obj)
    {
        Destroy(obj);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
    }

}
