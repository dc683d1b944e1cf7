/*
 * Acts as the shared UI hub: Awake registers it as AppGlobal.UM, and other panels reach its
 * dialogs, audio sources and player-state fields through it. Awake loads the audio switches from
 * PlayerPrefs and disables the sources to match. The music and sound helpers then do nothing while
 * their source is disabled. It also shows and hides objects after a delay through Animator
 * triggers, blocks input with pingBi and animPingBi during transitions, and instantiates and
 * destroys prefabs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIUtilManager : MonoBehaviour
{
	public CanMonsterInfo canMonsterInfo;
	public DiamondExchangeUICtrl diamondExchangeUICtrl;
	public WPJiangLi wuPinJLDig;
	public JhSetting JS;
	public ChengJiuDg chengJiuDg;
	public ShowGameObject showGmScritp;
	public CloseGameObject closeGmScritp;
	public DialogisOK dialogisOK;
	public PKControl PC;
	public Talk TK;
	public SeeUserInfo SUI;
	public BaoXiang baoXiang;
	public bool isCanTiaoZhanBaOwang;
	public List<string> pkEftList = new List<string>();
	public GameObject newChengJiuImg;
	public NewPlayerGuide newPlayerGuide;
	public ZhuangBeiDes zhuangBeiDes;
	public Transform newPlayerView;
	public Dictionary<string, Texture> openActivitiesImageDic = new Dictionary<string, Texture>();
	public string blId = "0";
	[HideInInspector]
	public string headIdColor = "0";
	private string headId = "0";
	public string mingWang = "0";
	public string jinState = "0|";
	private string tiLi = "0";
	public string maxTiLi = "0";
	public string _selfChenHao = string.Empty;
	[HideInInspector]
	public int maoxianLevel = 1;
	public RectTransform selectTf;
	public AudioSource audioSource;
	public AudioSource bgAudioSource;
	public AudioManager audioManager;
	public LodingUtil loding;
	public MessageRect messageRect;
	public Text zuanShi;
	public Text nickName;
	public Text jinBi;
	public Text level;
	public Image headImg;
	public GameObject pingBi;
	public GameObject animPingBi;
	public Sprite defaultSkIcon;
	public string maxShangZhen;
	public Text tiliTxt;
	[HideInInspector]
	public int chongzhiRMB;
	[HideInInspector]
	public int vipLevel;
	public Text vipText;
	private Transform parentGgInsence;
	public Transform tipsHas;
	private void Awake()
	{
		Application.targetFrameRate = 30;
		UserInfoJH.addSkillCanShu();
		UserInfoJH.restart();
		AppGlobal.UM = this;
		// A stored int overrides the AppSetting value only when its key exists, and 0 disables the
		// matching source.
		if (PlayerPrefs.HasKey("canAudio"))
		{
			AppSetting.AUDIO_IS_OPEN = PlayerPrefs.GetInt("canAudio");
		}
		if (AppSetting.AUDIO_IS_OPEN == 0)
		{
			this.bgAudioSource.enabled = false;
		}
		if (PlayerPrefs.HasKey("canEffectAudio"))
		{
			AppSetting.Effect_AUDIO_IS_OPEN = PlayerPrefs.GetInt("canEffectAudio");
		}
		if (AppSetting.Effect_AUDIO_IS_OPEN == 0)
		{
			this.audioSource.enabled = false;
		}
		if (PlayerPrefs.HasKey("canVoiceAudio"))
		{
			AppSetting.Voice_AUDIO_IS_OPEN = PlayerPrefs.GetInt("canVoiceAudio");
		}
		if (AppSetting.Voice_AUDIO_IS_OPEN == 0)
		{
			this.newPlayerGuide.audioSource.enabled = false;
		}
		// Runs after the audio flags are loaded.
		this.JS.init();
	}
	public void playBackMusic(AudioClip bgMusic, float volume = 1f)
	{
		// The clip is assigned before the early return, so a disabled source still holds the
		// latest requested track.
		this.bgAudioSource.clip = bgMusic;
		if (!this.bgAudioSource.enabled)
		{
			return;
		}
		// Stop then Play restarts from the beginning even when the clip is unchanged.
		this.bgAudioSource.Stop();
		this.bgAudioSource.Play();
		this.bgAudioSource.volume = volume;
	}
	public void playAudio(AudioClip ap, bool isStop = false)
	{
		if (!this.audioSource.enabled)
		{
			return;
		}
		if (isStop)
		{
			this.audioSource.Stop();
		}
		this.audioSource.PlayOneShot(ap);
	}
	public void playBtClickAudio(string type = "click")
	{
		// "hint" and "ding" pick their own clips; any other type plays the open sound.
		AudioClip ap = this.audioManager.b_OPEN;
		if (type == "hint")
		{
			ap = this.audioManager.b_Hint;
		}
		if (type == "ding")
		{
			ap = this.audioManager.b_ding;
		}
		this.playAudio(ap, false);
	}
	public string HeadId
	{
		get
		{
			return this.headId;
		}
		set
		{
			this.headId = value;
			this.headImg.overrideSprite = JhUtils.getMonseterIcon(this.headId);
			// headIdColor is read here, so it must be set before HeadId for the colour to apply;
			// "0" clears the material instead.
			if (this.headIdColor != "0")
			{
				JhDataInfo.setByColor(this.headIdColor, this.headImg);
			}
			else
			{
				this.headImg.material = null;
			}
		}
	}
	public string TiLi
	{
		get
		{
			return this.tiLi;
		}
		set
		{
			this.tiLi = value;
			// Shows "tiLi/maxTiLi"; changing maxTiLi alone does not refresh the label.
			this.tiliTxt.text = this.tiLi + "/" + this.maxTiLi;
		}
	}
	public void exitGm()
	{
		JhSDKUtils.exit();
	}
	public void setActiveForAnim(GameObject gm, bool b, float delay = 0f, bool isAudio = true, bool animPingBi = true)
	{
		base.StartCoroutine(this.WaitAndPrint(delay, gm, b, isAudio, animPingBi));
	}
	private void closePb()
	{
		this.animPingBi.SetActive(false);
	}
	/// <summary>
	/// After the delay this may show the animation blocker, and it always schedules closePb for
	/// 0.15 seconds. With an Animator, opening activates the object and fires "open". Closing fires
	/// "close" only if the object is active, then deactivates it 0.2 seconds later. Without an
	/// Animator it toggles the object directly.
	/// </summary>
	private IEnumerator WaitAndPrint(float waitTime, GameObject gm, bool b, bool isAudio, bool pinbi)
	{
		yield return new WaitForSeconds(waitTime);
		if (pinbi)
		{
			this.animPingBi.SetActive(true);
		}
		base.Invoke("closePb", 0.15f);
		Animator anim = gm.GetComponent<Animator>();
		if (anim != null)
		{
			if (b)
			{
				gm.SetActive(true);
				if (isAudio)
				{
					this.playAudio(this.audioManager.b_OPEN, false);
				}
				anim.SetTrigger("open");
			}
			else if (gm.activeSelf)
			{
				if (isAudio)
				{
					this.playAudio(this.audioManager.b_CLOSE, false);
				}
				anim.SetTrigger("close");
				yield return new WaitForSeconds(0.2f);
				gm.SetActive(false);
			}
		}
		else
		{
			if (isAudio)
			{
				if (b)
				{
					this.playAudio(this.audioManager.b_OPEN, false);
				}
				else
				{
					this.playAudio(this.audioManager.b_CLOSE, false);
				}
			}
			gm.SetActive(b);
		}
	}
	public void setParent(Transform pt)
	{
		this.parentGgInsence = pt;
	}
	public void instenceGm(string path)
	{
		// If setParent was never called, the parent is null and the instance sits at the scene
		// root.
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>(path));
		gameObject.transform.SetParent(this.parentGgInsence, false);
	}
	public void destroyGm(GameObject gm)
	{
		// Input stays blocked during the 0.5 second wait before destruction; dojhDestroy then
		// unloads unused assets and forces a collection before unblocking.
		this.pingBi.SetActive(true);
		AppGlobal.UM.closeGmScritp.closeGM(gm);
		base.StartCoroutine(this.dojhDestroy(gm));
	}
	private IEnumerator dojhDestroy(GameObject gm)
	{
		yield return new WaitForSeconds(0.5f);
		UnityEngine.Object.Destroy(gm);
		Resources.UnloadUnusedAssets();
		GC.Collect();
		this.pingBi.SetActive(false);
	}
	/// <summary>
	/// Waits t seconds and then invokes evt.
	/// </summary>
	private IEnumerator waitDo(UnityAction evt, float t)
	{
		yield return new WaitForSeconds(t);
		evt.Invoke();
	}
	public void ShowTipsHas(Transform parent, Vector3 pac, Vector3 scale)
	{
		// Unity names instantiated copies with the "(Clone)" suffix, so this lookup stops a second
		// badge appearing under the same parent.
		if (parent.Find("tipsHas(Clone)") == null)
		{
			Transform transform = UnityEngine.Object.Instantiate<Transform>(this.tipsHas);
			transform.SetParent(parent, false);
			transform.localPosition = pac;
			transform.localScale = scale;
		}
	}
	public void DestoryTipsHas(Transform parent)
	{
		if (parent.Find("tipsHas(Clone)") != null)
		{
			UnityEngine.Object.Destroy(parent.Find("tipsHas(Clone)").gameObject);
		}
	}
}
