/*
 * Runs a settings panel: it slides in and out, offers screen mode and resolution choices that only
 * work in the Windows player, toggles three audio channels, redeems gift codes over HTTP, and
 * confirms logout. Choices are stored in PlayerPrefs and in static AppSetting flags, and init
 * reads them back to restore the labels. toggleIsFull and setPx update isFull and
 * currentSceenIndex, then call setPxOfFull to apply the resolution. exchangeCdKey checks the code,
 * shows a loading overlay and posts it, and exchangeCdKey_resultHandler closes the overlay and
 * shows the items or the server's message.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class JhSetting : MonoBehaviour
{
    public UIUtilManager UM;

    public Text audioText;
    public Text isFullTxt;

    public Text effectAudioText;
	public Text voiceAudioText;
	public int isFull;

    public int currentSceenIndex;
    public GameObject setScreenGm;

    public RectTransform panelIn;
    public Button bgClose;
	public GameObject AudioSettingPanel;

	public InputField cdInputTxt;
	/// <summary>
	/// On Windows it loads the screen index (default 1) and the full-screen flag (default 0) and
	/// applies them at once. Each audio label then follows its AppSetting flag, where 0 means off.
	/// </summary>
	public void init()
    {
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			currentSceenIndex = PlayerPrefs.GetInt("screenIndex", 1);
			isFull = PlayerPrefs.GetInt("isFull", 0);
			setPxOfFull();

			isFull = PlayerPrefs.GetInt("isFull");
			if (isFull == 0)
			{
				isFullTxt.text = " 是否全屏:╳";
			}
			else
			{
				isFullTxt.text = "是否全屏:√";
			}
		}

        if (AppSetting.AUDIO_IS_OPEN == 0)
        {
            audioText.text = "背景音效：關";
        }
        else
        {
            audioText.text = "背景音效：開";
        }

		if (AppSetting.Effect_AUDIO_IS_OPEN == 0)
		{
			effectAudioText.text = "效果音效：關";
		}
		else
		{
			effectAudioText.text = "效果音效：開";
		}

		if (AppSetting.Voice_AUDIO_IS_OPEN==0) {
			voiceAudioText.text = "配音音效：關";
		} else {
			voiceAudioText.text = "配音音效：開";
		}
    }

    void OnEnable()
    {
        // The about and Recommend children are shown only when showAcCode is 1, and both paths
        // must exist under this object.
        if (AppGlobal.showAcCode == 1)
        {
            gameObject.transform.Find("window/about").gameObject.SetActive(true);
            gameObject.transform.Find("window/Recommend").gameObject.SetActive(true);
        }
        else
        {
            gameObject.transform.Find("window/about").gameObject.SetActive(false);
            gameObject.transform.Find("window/Recommend").gameObject.SetActive(false);
        }
        ShowAnim();
    }

    /// <summary>
    /// The panel starts 800 units up and slides to y 0 in 0.3 s, while the background fades to
    /// alpha 120/255, about 0.47. CloseSetting removes the listener added here, so each opening
    /// leaves exactly one close listener.
    /// </summary>
    void ShowAnim()
    {
        panelIn.localPosition = new Vector3(panelIn.localPosition.x, 800, 0);
        panelIn.DOLocalMoveY(0, 0.3f);

        bgClose.onClick.AddListener(CloseSetting);
        bgClose.image.DOFade(120.0f / 255.0f, 0.2f);
    }

    public void CloseSetting() {
        // DOKill stops an unfinished slide-in so it does not fight the slide-out. The object is
        // deactivated only when the 0.2 s move completes, and the next OnEnable replays the
        // entrance.
        panelIn.DOKill();
        bgClose.onClick.RemoveAllListeners();
        bgClose.image.DOFade(0, 0.2f);
        panelIn.DOLocalMoveY(800, 0.2f).OnComplete(() =>
        {
            this.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Turning full screen on also stores screenIndex 0, so the saved index becomes 0, the 1366x768
    /// windowed size. Turning it off keeps the stored index.
    /// </summary>
    public void toggleIsFull()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (isFull == 0)
            {
                isFullTxt.text = "是否全屏:√";
                isFull = 1;
                PlayerPrefs.SetInt("isFull", 1);
                PlayerPrefs.SetInt("screenIndex", 0);
            }
            else {
                isFullTxt.text = " 是否全屏:╳";
                isFull = 0;
                PlayerPrefs.SetInt("isFull", 0);
            }
            setPxOfFull();
        }
        else {
            setScreenGm.SetActive(false);
            Debug.Log(RuntimePlatform.WindowsPlayer);
            UM.messageRect.showMessage("該設置只有在Windows上有效果");
        }

    }

    public void setPx(int index)
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            PlayerPrefs.SetInt("screenIndex", index);
            currentSceenIndex = index;
            // Any index above 0 clears full screen. Index 0 leaves isFull as it is, so with isFull
            // at 1 it still gives full-screen 1366x768.
            if (currentSceenIndex > 0)
            {
                isFull = 0;
                PlayerPrefs.SetInt("isFull", 0);
            }
            setPxOfFull();
        }
        else {
            setScreenGm.SetActive(false);
            UM.messageRect.showMessage("該設置只有在Windows上有效果");
        }
        
    }

    public void setPxOfFull()
    {
        // The size list is hidden first on every platform.
        setScreenGm.SetActive(false);

        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Full screen overrides the index. For example, isFull 0 with index 2 gives 820x461
            // windowed, and indexes outside 0–3 change nothing.
            if (isFull == 1)
            {
                Screen.SetResolution(1366, 768, true);
            }
            else {
                switch (currentSceenIndex)
                {
                    case 0:Screen.SetResolution(1366, 768, false);break;
                    case 1: Screen.SetResolution(1024, 576, false); break;
                    case 2: Screen.SetResolution(820, 461, false); break;
                    case 3: Screen.SetResolution(640, 360, false); break;
                }
            }
        }
        else
        {
            UM.messageRect.showMessage("該設置只有在Windows上有效果");
        }
    }

    public void toggleAudio() {
		AudioSettingPanel.SetActive (true);
    }

	/// <summary>
	/// Each audio toggle flips four things together: the AppSetting flag, the label, the
	/// PlayerPrefs key and the enabled state of the matching AudioSource. Keep these in step.
	/// </summary>
	public void BGMSetting(){
		if (AppSetting.AUDIO_IS_OPEN == 0)
		{
			audioText.text = "背景音效：開";
			AppSetting.AUDIO_IS_OPEN = 1;
			PlayerPrefs.SetInt("canAudio", 1);
			UM.bgAudioSource.enabled = true;
		}
		else
		{
			audioText.text = "背景音效：關";
			AppSetting.AUDIO_IS_OPEN = 0;
			PlayerPrefs.SetInt("canAudio", 0);
			UM.bgAudioSource.enabled = false;
		}
	}

	public void EffectSoundSetting(){
		if (AppSetting.Effect_AUDIO_IS_OPEN == 0)
		{
			effectAudioText.text = "效果音效：開";
			AppSetting.Effect_AUDIO_IS_OPEN = 1;
			PlayerPrefs.SetInt("canEffectAudio", 1);
			UM.audioSource.enabled = true;
		}
		else
		{
			effectAudioText.text = "效果音效：關";
			AppSetting.Effect_AUDIO_IS_OPEN = 0;
			PlayerPrefs.SetInt("canEffectAudio", 0);
			UM.audioSource.enabled = false;
		}
	}

	/// <summary>
	/// Voice uses the new-player guide's AudioSource, not UM's own sources.
	/// </summary>
	public void VoiceSetting(){
		if (AppSetting.Voice_AUDIO_IS_OPEN == 0)
		{
			voiceAudioText.text = "配音音效：開";
			AppSetting.Voice_AUDIO_IS_OPEN = 1;
			PlayerPrefs.SetInt("canVoiceAudio", 1);
			UM.newPlayerGuide.audioSource.enabled = true;
		}
		else
		{
			voiceAudioText.text = "配音音效：關";
			AppSetting.Voice_AUDIO_IS_OPEN = 0;
			PlayerPrefs.SetInt("canVoiceAudio", 0);
			UM.newPlayerGuide.audioSource.enabled = false;
		}
	}

	public void exchangeCdKey(){
		// The trimmed code must be 2 to 49 characters long. A 50-character code is rejected before
		// any request is sent.
		if (cdInputTxt.text.Trim().Length<2||cdInputTxt.text.Trim().Length>=50) {
			UM.messageRect.showMessage ("請輸入正確的禮包碼");
			return;
		}

		AppGlobal.UM.loding.showLoding();
		HttpUtil http = new HttpUtil ();
		WWWForm form = new WWWForm ();

		// Both the code and the main server IP are encrypted with AppGlobal.MMKey before posting.
		form.AddField ("cdKey" ,JHCodeUtil.Encrypt(cdInputTxt.text.Trim(),AppGlobal.MMKey));
		form.AddField ("mainIp" ,JHCodeUtil.Encrypt(AppGlobal.MAIN_SERVER_IP,AppGlobal.MMKey));
		http.resultHandler += exchangeCdKey_resultHandler;
		http.post(AppGlobal.SERVER_IP+ServerAction.exchangeCdKey, form);
	}

	private void exchangeCdKey_resultHandler(WWW www,JsonData jd){
		// The loading overlay is closed first, so it never stays up whatever the outcome.
		UM.loding.closeLoding ();
		if (www.error != null)
		{
			UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
		}
		else
		{
			if (jd == null)
			{
				// A null result is only logged, and the user sees no message.
				UnityEngine.Debug.Log("json空的");
			}
			else
			{
				
				// A state of "1" means success: the items in "wps" are shown and the input is
				// cleared. Any other state shows the server's "msg".
				if (jd["state"].ToString() == "1")
				{
					AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
					cdInputTxt.text = string.Empty;
				}else{
					UM.messageRect.showMessage(jd["msg"].ToString ());
				}
			}
		}
	}

	public void loginOut(){
		// loginOutOk runs on confirm, and passing null means cancelling does nothing.
		AppGlobal.UM.dialogisOK.openDialog ("確定注銷賬/切換號?","確定","放棄", loginOutOk,null);
	}


	private void loginOutOk(){
		JhSDKUtils.loginOut ();
	}
}
