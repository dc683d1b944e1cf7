/*
 * Sets up the login screen: on start it plays the login background music, hands the static notice
 * list to the GongGao panel and destroys the "Window/bg" object. The static server list reaches
 * the server picker only when InitServerRect is called.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;

public class LoginInit : MonoBehaviour
{
	/// <summary>
	/// Static, so every LoginInit shares it; showGG and InitServerRect read it.
	/// </summary>
	public static JsonData notices;
	public static JsonData serversJd;
	public GongGao GG;
	public AudioClip loadingAudioDown;
	public AudioClip loadingAudioUp;
	public SelectServer serverRect ;

    void Start()
	{
		init();
		Destroy (GameObject.Find("Window/bg"));
	}
	
	public void init(){
		AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_login , 0.6f);
		showGG();
	}
	
	public void InitServerRect(){
		serverRect.initServer(serversJd , loadingAudioUp);	
	}
	
	/// <summary>
	/// Plays the up clip when isUp is true, otherwise the down clip, without looping.
	/// </summary>
	public void playLodingAudio(bool isUp){
		AudioClip ac = loadingAudioDown;
		if (isUp) {
			ac = loadingAudioUp ;
		}
		
		AppGlobal.UM.playAudio (ac , false );		
	}

	public void showGG (){
		//notice.jd 保存的是整個list的json
		GG.initNotice(notices , this);
	}

}
