/*
 * Startup script that shows the background, keeps the screen awake, and fills the
 * JhDataInfo.zhongzuDic and JhDataInfo.PingJia lookup tables. It then loads the login dialog after
 * a short delay behind the loading indicator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public  class InitJhData : MonoBehaviour {

	// Use this for initialization
	void Start () {

        transform.Find("bg").gameObject.SetActive(true);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        initZhongZu();
        initPingJia();
        AppGlobal.UM.loding.showLoding ();
        StartCoroutine(lodingLogin());
        
    }

/// <summary>
/// Waits 0.3 s, then instantiates dialog/login from Resources under this object as its first child,
/// so the dialog draws behind later siblings. Closes the loading indicator after that.
/// </summary>
IEnumerator lodingLogin()
{
	yield return new WaitForSeconds (0.3f);
		GameObject g = Instantiate(Resources.Load<GameObject>("dialog/login"));
        g.name="login";
		g.transform.SetParent (transform,false);
		g.transform.SetAsFirstSibling();
		yield return g;
		AppGlobal.UM.loding.closeLoding ();
}
    //評價key -- value
    void initPingJia()
    {
        // Cleared first so that running Start again does not add the same keys twice.
        JhDataInfo.PingJia.Clear();
        JhDataInfo.PingJia.Add(0, "-");
        JhDataInfo.PingJia.Add(9, "C");
        JhDataInfo.PingJia.Add(12, "B");
        JhDataInfo.PingJia.Add(15, "A");
        JhDataInfo.PingJia.Add(18, "S");
        JhDataInfo.PingJia.Add(20, "SS");
        JhDataInfo.PingJia.Add(24, "SSS");
        JhDataInfo.PingJia.Add(1000, "傳說");
    }
    //初始化种族
    void initZhongZu()
    {
       // Cleared for the same reason as PingJia, so repeated initialization starts from an empty
       // table.
       JhDataInfo.zhongzuDic.Clear();
       JhDataInfo.zhongzuDic.Add("jingling","精靈");
       JhDataInfo.zhongzuDic.Add("juyan","巨巖");
       JhDataInfo.zhongzuDic.Add("longzu","龍族");
       JhDataInfo.zhongzuDic.Add("putong","普通");
       JhDataInfo.zhongzuDic.Add("shouzu","獸族");
       JhDataInfo.zhongzuDic.Add("wangling","亡靈");
       JhDataInfo.zhongzuDic.Add("najia","娜迦");
    }
	


}
