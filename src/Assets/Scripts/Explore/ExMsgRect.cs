using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class ExMsgRect : MonoBehaviour
{
    public Text txt;
    private Action acttion = null;

    public Image img;

    public Text plotText;
    public Image plotBg;
    public Mask plotMask;


    private bool isCloseTouch;

    private int textLength;
    public void showMessage(string msg,Action act = null){
        this.txt.gameObject.SetActive(true);
        this.img.gameObject.SetActive(true);
        this.txt.text = msg;
        this.acttion = null;
        this.acttion = act;
        Debug.Log(msg);
        this.OpenMessageAnim();

        // This is set after the fade-in starts, but it is only read when the fade-in ends 0.3 s
        // later.
        this.textLength = msg.Length;
    }

    private void OpenMessageAnim()
    {
        this.gameObject.SetActive(true);
        // Killing running tweens lets a new message restart the animation cleanly.
        this.img.DOKill();
        this.txt.DOKill();
        this.img.DOFade(1, 0.3f).OnComplete(() =>
        {
            this.CloseMessage();
        });
        this.txt.DOFade(1, 0.3f);
    }

    private void CloseMessage()
    {
        // The hold time grows in steps of 0.5 s per 28 characters, using integer division. For
        // example, 60 characters give 60/28 = 2 steps, so 2.5 s, while fewer than 28 characters
        // give 1.5 s.
        this.txt.DOFade(0, 0.3f).SetDelay(1.5f + 0.5f*(textLength / 28)).OnComplete(() =>
         {
             this.gameObject.SetActive(false);
             this.ToDo();
         });
        this.img.DOFade(0, 0.3f).SetDelay(1.5f + 0.5f*(textLength / 28));
    }

    private void ToDo() {

        if (this.isCloseTouch )
        {
            Explore.Instance.mapInfo.getExtouchLayer.openTouch();
            this.isCloseTouch = false;
        }

        if (this.acttion != null)
        {
            this.acttion();
            this.acttion = null;
        }
    }

    public void ShowPlot(string msg, Action act = null) {

        if (!this.isCloseTouch)
        {
            Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
            this.isCloseTouch = true;
        }

        this.plotBg.gameObject.SetActive(true);
        this.img.gameObject.SetActive(false);
        this.txt.gameObject.SetActive(false);
        this.acttion = null;
        this.acttion = act;
        Debug.Log("劇情"+ msg);
        this.plotBg.color = new Color(0, 0, 0, 0);
        this.plotBg.DOFade(1, 0.3f);
        this.plotText.text = msg;
        // The text starts 10 units below the mask's top and scrolls up from there.
        this.plotText.rectTransform.anchoredPosition = new Vector3(0, -10, 0);
        this.PlotAnim();
    }

    public void PlotAnim()
    {
        this.gameObject.SetActive(true);
        this.plotText.rectTransform.DOKill();
        // The target is the text height plus the mask height, and the duration is 0.015 s per unit
        // still to travel. Example: text 400 and mask 200, starting at -10, gives a distance of
        // 610, so the scroll takes 9.15 s.
        float disTanceAll = this.plotText.preferredHeight + this.plotMask.rectTransform.sizeDelta.y;
        float disTance = this.plotText.preferredHeight+this.plotMask.rectTransform.sizeDelta.y - this.plotText.rectTransform.anchoredPosition.y;
        this.plotText.rectTransform.DOAnchorPosY(disTanceAll, disTance * 0.015f).SetEase(Ease.Linear).OnComplete(() =>
        {
            this.FinishPlot();
        });
    }

    /// <summary>
    /// Restarts from the current position at 0.007 s per unit, which is about 2.1 times faster than
    /// PlotAnim.
    /// </summary>
    public void Speed3X() {
        this.plotText.rectTransform.DOKill();
        float disTanceAll = this.plotText.preferredHeight + this.plotMask.rectTransform.sizeDelta.y;
        float disTance = this.plotText.preferredHeight + this.plotMask.rectTransform.sizeDelta.y - this.plotText.rectTransform.anchoredPosition.y;
        this.plotText.rectTransform.DOAnchorPosY(disTanceAll, disTance * 0.007f).SetEase(Ease.Linear).OnComplete(() =>
        {
            this.FinishPlot();
        });
    }

    /// <summary>
    /// The background fades out first; only then is the panel deactivated and the callback run.
    /// </summary>
    private void FinishPlot() {
        this.plotBg.DOFade(0, 0.3f).OnComplete(() =>
        {
            this.plotBg.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
            this.ToDo();
        });
    }

}
