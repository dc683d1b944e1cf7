/*
 * Rebuilds the server buttons from JSON and preselects one by simulating its click. That click
 * saves the server id, plays a sound and sets the global server fields.
 */
using UnityEngine;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;

public class SelectServer : MonoBehaviour {

	public GameObject bt ;
	public Transform selectRect ;
	public GameObject loginGm;
	public Text serverTxt;
	[HideInInspector]
	public Transform needFirstGm ;

	public void initServer(JsonData jd , AudioClip loadingAudioUp){
		// The default "-1" matches no id unless a server uses it.
		string oldServer = PlayerPrefs.GetString("oldServer","-1");
		bool isInOld = false ;
		for(int i=0;i<selectRect.childCount;i++){
			Destroy(selectRect.GetChild(i).gameObject);
		}
		// Iterates in reverse, so the last JSON entry becomes the first child.
		for(int i=jd.Count-1;i>=0;i-- ){
			JsonData aa = jd[i];
			GameObject gg = addServer(aa["id"].ToString() , aa["name"].ToString () ,aa["ip"].ToString() , loadingAudioUp , aa["des"].ToString());
			if(oldServer == aa["id"].ToString()){
				needFirstGm = gg.transform;
				isInOld = true;
			}
		}
		
		if (!isInOld && selectRect.childCount > 0) {
			needFirstGm = selectRect.GetChild(0);		
		}
		
		if(needFirstGm != null){
			// Runs the same listener as a real tap, so the saved id is written again.
			needFirstGm.GetComponent<Button>().onClick.Invoke();
			needFirstGm.SetAsFirstSibling();
		}
	}

	private GameObject addServer(string id,string name ,string ip, AudioClip loadingAudio, string des){
		GameObject gm = Instantiate(bt);
		gm.transform.SetParent(selectRect , false);
		Text t = gm.transform.Find("Text").GetComponent<Text>();
		t.text = id+"-"+name + des;
		// The lambda captures this button's id, name and ip.
		gm.GetComponent<Button>().onClick.AddListener(()=>{
			PlayerPrefs.SetString("oldServer" ,id);
			AppGlobal.UM.playAudio(loadingAudio , false);
			clickListen(id , name , ip);							  
		});
		return gm;
	}
	
	private void clickListen(string id,string name ,string ip){
		serverTxt.text = name;		
		AppGlobal.SERVER_IP = ip;		
		// Shows the login panel and hides this picker.
		AppGlobal.UM.setActiveForAnim(loginGm,true,0,true,true);
		AppGlobal.UM.setActiveForAnim(gameObject , false, 0 , true, true);
		AppGlobal.serverId = id;
		AppGlobal.serverName = name;
	}
}
