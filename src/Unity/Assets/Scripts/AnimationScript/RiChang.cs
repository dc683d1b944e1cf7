/*
 * Daily-activities panel. Each time it is enabled, it hides the lock overlay on every activity
 * whose unlock level has been reached. It also shows or removes badges on two entries, based on
 * counts in HGM's red-point data. Each open method rechecks the same threshold and shows a message
 * if the level is too low; otherwise it hides this panel and opens the activity, either by showing
 * a scene object or by instantiating one from a path. Hiding the panel fires OnDisable, which
 * clears the badges through CloseRedPoint, so they are rebuilt on the next enable.
 */
using UnityEngine;
using LitJson;

public class RiChang : MonoBehaviour {
    /// <summary>
    /// Its red-point JSON is read on every enable, so it must be assigned before the panel is first
    /// shown.
    /// </summary>
    public HttpGetMsg HGM;
    /// <summary>
    /// Each mask is a lock overlay on one activity entry; the parents of lingDiMask and minGameMask
    /// also carry that entry's badge.
    /// </summary>
    public GameObject husonMask;
    public GameObject qianCengMask;
    public GameObject paiWeiMask;
    public GameObject tongLingMask;
    public GameObject ranShaoMask;
    public GameObject lingDiMask;
    public GameObject minGameMask;
    public GameObject dantiaoMask;
    public GameObject daTiMask;
    public GameObject moShouMask;
    public GameObject pk3v3Mask;
    public GameObject daoMuMask;

    void OnEnable() {
        // The level comes from a UI label parsed as an integer and drives every check below; for
        // example "24" hides the masks for thresholds 7, 10, 15, 21, 23 and 24, while those for
        // 25, 26, 27, 30 and 32 stay visible.
        int hou = int.Parse(AppGlobal.UM.level.text);
        // Only this entry is gated by maoxianLevel instead of the label, matching the check in
        // openDaoMu.
        if(AppGlobal.UM.maoxianLevel>=9)
        {
            daoMuMask.SetActive(false);
        }
        // Masks are only ever hidden in this file, never shown again.
        if (hou >= 10)
        {
            daTiMask.SetActive(false);
        }
        if (hou >= 7) {
            husonMask.SetActive(false);
        }
        if (hou >= 26) {
            qianCengMask.SetActive(false);
        }
        if (hou >= 15) {
            ranShaoMask.SetActive(false);
        }
        if (hou >= 21) {
            minGameMask.SetActive(false);
        }
        if (hou >= 24) {
            paiWeiMask.SetActive(false);
        }
        if (hou >= 23) {
            tongLingMask.SetActive(false);
        }
        if (hou >= 27) {
            lingDiMask.SetActive(false);
        }
        if (hou >=25) {
            pk3v3Mask.SetActive(false);
        }
        if (hou >= 30) {
            dantiaoMask.SetActive(false);
        }
        if (hou >= 32) {
            moShouMask.SetActive(false);
        }
        // A positive count under this key puts a badge on the entry's parent at offset (44, -20,
        // 1) with unit scale; zero or less removes any badge there.
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "zlldResult") >0)//食物链领地
        {
            AppGlobal.UM.ShowTipsHas(lingDiMask.transform.parent, new Vector3(44, -20, 1), new Vector3(1, 1, 1));
       }
        else
        {
            AppGlobal.UM.DestoryTipsHas(lingDiMask.transform.parent);
        }
        // Same rule for the mini-game entry; RiskGame.exit writes "0" under this key through an
        // HttpGetMsg it finds in the scene.
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "xyxResult") >0)
        {
            AppGlobal.UM.ShowTipsHas(minGameMask.transform.parent, new Vector3(44, -20, 1), new Vector3(1, 1, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(minGameMask.transform.parent);
        }
        
    }

    /// <summary>
    /// The threshold matches OnEnable's daoMu check, so a click while the mask still shows ends
    /// here with a message.
    /// </summary>
    public void openDaoMu(GameObject daoMuGm)
    {
        if (AppGlobal.UM.maoxianLevel < 9)
        {
            AppGlobal.UM.messageRect.showMessage("開啟考古，需要冒險等級達到9級哦！");
            return;
        }
        // Hiding this panel first runs OnDisable and clears the badges, then the activity object
        // is shown through setActiveForAnim.
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(daoMuGm, true,0,true,true);
    }

    public void openDaTi(GameObject daTiGm)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 10)
        {
            AppGlobal.UM.messageRect.showMessage("開麥迪文考驗，需要食物鏈達到10段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(daTiGm, true,0,true,true);
    }

    public void openHuSongCaiBao(GameObject husonGm)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 7)
        {
            AppGlobal.UM.messageRect.showMessage("開啟護送功能，需要食物鏈達到7段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(husonGm, true,0,true,true);
    }

    public void openQianCeng(GameObject qianCeng)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 26)
        {
            AppGlobal.UM.messageRect.showMessage("開啟千層塔，需要食物鏈達到26段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(qianCeng, true,0,true,true);
    }

	public void openLingDi(GameObject lingdi)
	{
		if (int.Parse(AppGlobal.UM.level.text) < 27)
		{
			AppGlobal.UM.messageRect.showMessage("開啟領地之爭，需要食物鏈達到27段哦！");
			return;
		}
		gameObject.SetActive(false);
		AppGlobal.UM.setActiveForAnim(lingdi, true,0,true,true);
	}

    public void openPaiWei(GameObject paiwei)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 24)
        {
            AppGlobal.UM.messageRect.showMessage("開啟排位賽，需要食物鏈達到24段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(paiwei, true,0,true,true);
    }

    /// <summary>
    /// The path-based openers instantiate the activity from the given path instead of showing an
    /// existing object, and play the click sound themselves.
    /// </summary>
    public void opeTongLing(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 23)
        {
            AppGlobal.UM.messageRect.showMessage("開啟通靈神殿，需要食物鏈達到23段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
        AppGlobal.UM.playBtClickAudio("click");
    }


    public void opeRanShao(GameObject ranShao)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 15)
        {
            AppGlobal.UM.messageRect.showMessage("開啟燃燒軍團，需要食物鏈達到15段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(ranShao, true,0,true,true);
    }

    public void opPk3V3(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 25)
        {
            AppGlobal.UM.messageRect.showMessage("開啟《戰斗到底》，需要食物鏈達到25段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
        AppGlobal.UM.playBtClickAudio("click");
    }

    public void opeDanTiao(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 30)
        {
            AppGlobal.UM.messageRect.showMessage("開啟單挑之王，需要食物鏈達到30段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
        AppGlobal.UM.playBtClickAudio("click");
    }

    public void opeMinGame(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 21)
        {
            AppGlobal.UM.messageRect.showMessage("開啟小遊戲大挑戰，需要食物鏈達到21段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
        AppGlobal.UM.playBtClickAudio("click");
    }

    public void opeMoShou(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 32)
        {
            AppGlobal.UM.messageRect.showMessage("開啟上古魔獸副本，需要食物鏈達到32段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
        AppGlobal.UM.playBtClickAudio("click");
    }

    /// <summary>
    /// Any deactivation, including the one done by each opener, clears the badges.
    /// </summary>
    void OnDisable()
    {
        CloseRedPoint();
    }


    public void CloseRiChang()
    {
        // CloseRedPoint runs after closeGM no matter what closeGM does to this object's active
        // state.
        AppGlobal.UM.closeGmScritp.closeGM(gameObject);
        CloseRedPoint();
    }

    private void CloseRedPoint()
    {
        AppGlobal.UM.DestoryTipsHas(lingDiMask.transform.parent);
        AppGlobal.UM.DestoryTipsHas(minGameMask.transform.parent);
        // Also removes the badge on the main window's daily-activities entry, looked up by scene
        // path on each call, so an object named Window must exist.
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/richang").transform);
    }
}
