/*
 * Plays voice clips by name through the audio source of the new-player guide UI, with a lazily
 * created shared instance as the usual entry point.
 */
using UnityEngine;

public class VoiceManager
{
    static VoiceManager instance;
    public static VoiceManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new VoiceManager();
            }
            return instance;
        }
    }

    public VoiceManager()
    {
    }

    public void ShowVoice(string audioName)
    {
        Debug.Log("播放配音" + audioName);
        // The log line runs before this check, so empty names are still logged.
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }
        playAudio(JhUtils.GetVoice(audioName));
    }

    public void StopVoice()
    {
        AppGlobal.UM.newPlayerGuide.audioSource.clip = null;
        AppGlobal.UM.newPlayerGuide.audioSource.Stop();
    }

    /// <summary>
    /// Nothing plays while Voice_AUDIO_IS_OPEN is 0, and a null clip from JhUtils.GetVoice is
    /// skipped silently.
    /// </summary>
    void playAudio(AudioClip ap)
    {
        if (AppSetting.Voice_AUDIO_IS_OPEN == 0)
        {
            Debug.Log("配音不能播放");
            return;
        }
        if (ap != null)
        {
            Debug.Log("配音" + ap + " 播放成功");
            AppGlobal.UM.newPlayerGuide.audioSource.clip = ap;
            AppGlobal.UM.newPlayerGuide.audioSource.Play();
        }
    }
}
