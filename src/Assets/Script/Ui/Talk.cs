/*
 * Plays a dialogue sequence. startTk stores a list of lines and shows the first one. Each later
 * nextTk call shows the next line on the left or right panel, plays its voice and advances the
 * index. After the last line, the object hides itself, pauses both scale tweens and calls the
 * stored callback. Calls that come within 0.2 seconds of the previous one are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class Talk : MonoBehaviour {
    public delegate void mHandle();

    public event mHandle tkOver ;

    private List<TalkContentModel> talks;

    private int tkIndex;

    public TalkModel leftModel;
    public TalkModel rightModel;

    //UIUtil
    public UIUtilManager UM;

    private Tween leftTween;
    private Tween rightTween;

    private void Awake()
    {
        // This is an endless yoyo scale on Y up to 1.02, giving a slow pulse. Each tween is built
        // once and kept paused until its side shows a line, and the two sides use slightly
        // different periods.
        leftTween = leftModel.imgModel.transform.DOScaleY(1.02f, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        leftTween.Pause();
        rightTween = rightModel.imgModel.transform.DOScaleY(1.02f, 0.9f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        rightTween.Pause();

    }

    /// <summary>
    /// nextTk clears this, and setNextTrue sets it back 0.2 seconds later, so repeated clicks
    /// inside that window do nothing.
    /// </summary>
    bool canNext = true;
    public void startTk(List<TalkContentModel> tk,mHandle tag = null)
    {
        canNext = true;
        // A null list skips the dialogue but still runs the callback, so the caller's flow
        // continues.
        if (null == tk)
        {
            if (null != tag)
            {
                tag();
            }
            return;
        }

        gameObject.SetActive(true);
        leftModel.gameObject.SetActive(false);
        rightModel.gameObject.SetActive(false);
        // Any earlier subscribers are dropped, so only the given callback fires at the end.
        tkOver = null;
        tkOver = tag;
        tkIndex = 0;
        talks = tk;
        nextTk();
    }

    //Talk 点击角色下一句
    public void nextTk()
    {
        if (!canNext)
        {
            return;
        }
        VoiceManager.Instance.StopVoice();
        canNext = false;
        float time = 0.2f;
        Invoke("setNextTrue", time);

        // With three lines, the fourth call reaches this point and ends the talk.
        if (tkIndex >= talks.Count)
        {
            gameObject.SetActive(false);
            if (null != tkOver)
            {
                tkOver();
            }
            leftTween.Pause();
            rightTween.Pause();
            return;
        }

        TalkContentModel t = talks[tkIndex];

        if (t.isLeft)
        {
            leftModel.gameObject.SetActive(true);
            rightModel.gameObject.SetActive(false);
            // A left-side line with no headId falls back to UM.HeadId and stores it in the line
            // model.
            if (null == t.headId)
            {
                t.headId = UM.HeadId;
            }

            leftModel.imgModel.overrideSprite = JhUtils.getMonseterModel(t.headId);
            leftModel.imgModel.SetNativeSize();
            leftTween.Play();
            leftModel.content.text = t.content;
            leftModel.nickName.text = t.nickName;
        }
        else
        {
            leftModel.gameObject.SetActive(false);
            rightModel.gameObject.SetActive(true);

            rightModel.imgModel.overrideSprite = JhUtils.getMonseterModel(t.headId);
            rightModel.imgModel.SetNativeSize();
            rightTween.Play();

            rightModel.content.text = t.content;
            rightModel.nickName.text = t.nickName;
        }
        VoiceManager.Instance.ShowVoice(t.Dubbing);
        tkIndex++;
    }


    private void setNextTrue()
    {
        canNext = true;
    }

}
