/*
 * Event panel. Below label level 3 it shows a message and destroys itself; otherwise it posts the
 * encrypted channel to getKaiFuAllInfo and builds one button per returned activity. A button whose
 * url is not "-1" shows a downloaded or cached image, other buttons show the text content, and the
 * first button is clicked automatically. Two fixed buttons follow, one opening the KaiFuSignSys
 * dialog and one calling ShowFuli on the fuLi panel. Both then go through DestoryGm, which also
 * opens the SignSystem dialog when isLogin is true.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class openServiceActivities : MonoBehaviour
{

	public  Text Info;
	public  RawImage InfoImage;

	public  Button activitiesBt;

	public  Transform btParent;
    /// <summary>
    /// Both fixed buttons set this to false before calling DestoryGm, so only a direct DestoryGm
    /// call can see it true.
    /// </summary>
    public bool isLogin;

	void OnEnable(){
		if (int.Parse (AppGlobal.UM.level.text) < 3) {
			AppGlobal.UM.messageRect.showMessage("食物鏈達到3段開啟精彩活動！");
			Destroy(gameObject);
			return;
		}
		// Clears leftover text before the new request.
		Info.text=string.Empty;
		GetActivitiesMessage();
	}
	private void GetActivitiesMessage()
	{
		AppGlobal.UM.playBtClickAudio("click");
		HttpUtil ht=new HttpUtil();
		ht.resultHandler+=new HttpUtil.ResultEvent(activityMsg_resultHandler);
		WWWForm form=new WWWForm();
		form.AddField("channel",JHCodeUtil.Encrypt(JhSDKUtils.channel,AppGlobal.MMKey));
		AppGlobal.UM.loding.showLoding();
		ht.post(AppGlobal.SERVER_IP+ServerAction.getKaiFuAllInfo,form);
	}
	void activityMsg_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) 
		{
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}

		if (jd ["state"].ToString () == "1") 
		{
			JsonData activites = jd["data"];
			for(int i=0;i<activites.Count;i++)
			{
				JsonData ac=activites[i];
				string title=JHJsonUtils.optionString(ac,"title");
				string info=JHJsonUtils.optionString(ac,"content");
				string url=JHJsonUtils.optionString(ac,"url");
				Button bt=Instantiate(activitiesBt);
				bt.transform.SetParent(btParent,false);
				// Child 0 of the button prefab must hold the title Text.
				bt.transform.GetChild(0).GetComponent<Text>().text=title;


				// Each lambda captures this iteration's own url or info, because those variables
				// are declared inside the loop body.
				if(url!="-1")
				{
					bt.onClick.AddListener(()=>{
						Info.transform.parent.gameObject.SetActive(false);
						InfoImage.transform.parent.gameObject.SetActive(true);
						InfoImage.material.mainTexture=null;
						StartCoroutine(loadImage(url));
					});


				}
				else
				{
					bt.onClick.AddListener(()=>{
						InfoImage.transform.parent.gameObject.SetActive(false);
						Info.transform.parent.gameObject.SetActive(true);
						Info.text=info;
					});

				}
				if(i==0)
				{
					// Invoking the first button's click fills the detail area as soon as the list
					// is built.
					bt.onClick.Invoke();
				}
			}
            Button btLibao = Instantiate(activitiesBt);
            btLibao.transform.SetParent(btParent, false);
            btLibao.transform.GetChild(0).GetComponent<Text>().text = "開服禮包";
            btLibao.onClick.AddListener(() =>
            {
                isLogin = false;
                OpenLiBao();
            });



            Button fuli = Instantiate(activitiesBt);
            fuli.transform.SetParent(btParent, false);
            fuli.transform.GetChild(0).GetComponent<Text>().text = "福利活動";
            fuli.onClick.AddListener(() =>
            {
                isLogin = false;
                GameObject.Find("Window/ScenceWinowMain/fuLi").GetComponent<ShowFuli>().showFuliPanel(0);
                DestoryGm();
            });
        }





	}
	void ShowChoice(Button bt)
	{

	}
	IEnumerator loadImage (string url)
	{
		// Textures are cached per url in openActivitiesImageDic, so a repeated click skips the
		// download.
		if(AppGlobal.UM.openActivitiesImageDic.ContainsKey(url))
		{
			InfoImage.texture=AppGlobal.UM.openActivitiesImageDic[url];
		}
		else
		{
			WWW myWWW = new WWW(url);
			yield return myWWW;
			if (myWWW.error == null){
				// Only successful downloads are cached; a failure shows a message, switches back
				// to an empty text view and skips the sizing below.
				AppGlobal.UM.openActivitiesImageDic.Add(url,myWWW.texture);
				InfoImage.texture=myWWW.texture;
			}
			else
			{
				AppGlobal.UM.messageRect.showMessage("圖片下載失敗！");
				InfoImage.transform.parent.gameObject.SetActive(false);
				Info.transform.parent.gameObject.SetActive(true);
				Info.text=string.Empty;
				yield break;
			}
		}
            
        InfoImage.SetNativeSize();
        // Width is fixed at 875 while keeping the native aspect ratio: a 500 by 250 texture
        // becomes 875 by 437.5.
        InfoImage.rectTransform.sizeDelta = new Vector2(875, 875 * (InfoImage.rectTransform.sizeDelta.y / InfoImage.rectTransform.sizeDelta.x));

	}

    public void DestoryGm()
    {
        if (isLogin)
        {
            SignSystem box = Instantiate(Resources.Load<SignSystem>("dialog/SignSystem"));
            box.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
            box.openSign(true);  
        }
        Destroy(gameObject);
    }


    private void OpenLiBao()
    {
        KaiFuSignSys box = Instantiate(Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem"));
        box.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        box.openSign(false);
        DestoryGm();
    }
}
