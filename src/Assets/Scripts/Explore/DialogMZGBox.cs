/*
 * Shows a list of talk lines one at a time in a speech bubble over the explore map, fading the
 * bubble out and back in between lines. startTk blocks map touches, resets the state and shows the
 * first line. Each later nextTk runs the goNext coroutine, which allows at most one advance per
 * 0.8 seconds. TalkConentChange picks the upper or lower bubble, mirrors it for right-side
 * speakers and places it next to the speaker or at the bottom of the window. After the last line
 * the bubble fades out, touches reopen, the object is deactivated and the completion callback
 * runs.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class DialogMZGBox : MonoBehaviour {
    /// <summary>
    /// 氣泡框的上下左右
    /// </summary>
    public Transform biankuan;
    /// <summary>
    /// 要使用的對話框
    /// </summary>
    public Image bgImgUP;
    /// <summary>
    /// 顯示的對話框的文字
    /// </summary>
    public Text showTextUP;
    /// <summary>
    /// 要使用的對話框
    /// </summary>
    public Image bgImgDown;
    /// <summary>
    /// 顯示的對話框的文字
    /// </summary>
    public Text showTextDown;
    /// <summary>
    /// tkIndex is the index of the next line to show; TalkConentChange increments it after showing
    /// a line.
    /// </summary>
    private List<TalkContentModel> talks;
    private int tkIndex;
    private System.Action mHandle;
    /// <summary>
    /// When true, right-side speakers use the upper bubble; startTk sets it false when the right
    /// transform is higher than the left one.
    /// </summary>
    private bool userUp = true;
    private Transform leftTrs;
    private Transform rightTrs;

    private Vector2 screenSize;
    private CanvasGroup canGrop;

    void Awake()
    {
        // Needs an object named "Window" in the scene; its size turns Config offsets into screen
        // pixels and places the bubble when it falls back to the bottom.
        this.screenSize = GameObject.Find("Window").GetComponent<RectTransform>().sizeDelta;
        this.canGrop = this.GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Set false on every advance and set back to true by setNextTrue, so extra taps inside the
    /// delay are ignored.
    /// </summary>
    private bool canNext = true;
    /// <summary>
    /// The first line only fades in, with no fade-out before it; this is set back to true when a
    /// conversation ends.
    /// </summary>
    private bool isFirstTalk = true;
    private float passOffTime = 0.15f;
    public void startTk(List<TalkContentModel> tk, System.Action tag, Transform trans1, Transform trans2 = null)
    {
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        // Drops a setNextTrue still pending from an earlier conversation; canNext is then forced
        // true so the first line is not swallowed.
        this.CancelInvoke("setNextTrue");
        this.canNext = true;
        // With no list, touches reopen and tag is called at once, without the null check used at
        // the end of a conversation.
        if (tk == null)
        {
            Explore.Instance.mapInfo.getExtouchLayer.openTouch();
            tag();
            return;
        }
        this.gameObject.SetActive(true);
        this.mHandle = null;
        this.mHandle = tag;
        this.leftTrs = null;
        this.leftTrs = trans1;
        this.rightTrs = null;
        this.rightTrs = trans2;
        this.tkIndex = 0;
        this.talks = tk;

        this.bgImgDown.gameObject.SetActive(false);
        this.bgImgUP.gameObject.SetActive(false);

        this.showTextUP.text = string.Empty;
        this.showTextDown.text = string.Empty;

        this.userUp = true;

        // For example, right at y=3 and left at y=1 gives userUp false, so right-side lines use
        // the lower bubble.
        if (this.leftTrs != null && this.rightTrs != null)
        {
            if (this.rightTrs.position.y > this.leftTrs.position.y)
            {
                this.userUp = false;
            }
        }
        this.nextTk();

    }

    public void nextTk()
    {
        this.StartCoroutine(this.goNext());
    }

    IEnumerator goNext()
    {
        if (!this.canNext)
        {
            yield break;
        }
        VoiceManager.Instance.StopVoice();
        this.canNext = false;
        float canNextTime = 0.8f;//不允許兩次說話時間間隔 < 0.8
        this.Invoke("setNextTrue", canNextTime);
        // An empty list reaches this branch on the first call, because 0 >= 0, and closes at once.
        if (this.tkIndex >= this.talks.Count)
        {
            //訪問完成
            this.canGrop.DOFade(0, this.passOffTime);
            // Waits out the fade before deactivating, because deactivating stops the fade partway.
            yield return new WaitForSeconds(this.passOffTime);
            Explore.Instance.mapInfo.getExtouchLayer.openTouch();
            this.gameObject.SetActive(false);
            if (this.mHandle != null)
            {
                this.mHandle();
            }
            this.isFirstTalk = true;
            UnityEngine.Debug.Log("結束說話");
            yield break;
        }
        UnityEngine.Debug.Log("談話一句");
        if (this.isFirstTalk)
        {
            this.TalkConentChange();
            this.canGrop.DOFade(1, this.passOffTime);
            this.isFirstTalk = false;
            yield break;
        }
        // Later lines fade out, swap their text while hidden, then fade back in.
        this.canGrop.DOFade(0, this.passOffTime);
        yield return new WaitForSeconds(this.passOffTime);
        this.TalkConentChange();
        this.canGrop.DOFade(1, this.passOffTime);
    }

    private void TalkConentChange()
    {
        TalkContentModel content = this.talks[this.tkIndex];
        UnityEngine.Debug.Log(content.content);
        this.showTextUP.text = content.content;
        this.showTextDown.text = content.content;
        VoiceManager.Instance.ShowVoice(content.Dubbing);
        if (content.isLeft)
        {//左邊的人物
            this.bgImgUP.gameObject.SetActive(true);
            this.bgImgDown.gameObject.SetActive(false);
            this.biankuan.localScale = new Vector3(1, 1, 1);
            this.showTextUP.transform.localScale = new Vector3(1, 1, 1);


            // Left speaker: the bubble goes up and to the left of the speaker's on-screen point.
            if (this.leftTrs != null) {

                Vector2 srceenPos = (Vector2)Explore.Instance.mapInfo.mapsCamera.WorldToScreenPoint(this.leftTrs.transform.position);
                // For example, Config.width 100, window width 1000 and Screen.width 2000 give
                // 100*-0.4/1000*2000 = -80 pixels.
                float posOffX = Config.width * -0.4f / this.screenSize.x * Screen.width;
                srceenPos.x += posOffX;
                float posOffY = Config.height * 0.4f / this.screenSize.y * Screen.height;
                srceenPos.y += posOffY;
                Vector3 vt = Camera.main.ScreenToWorldPoint(new Vector3(srceenPos.x, srceenPos.y, 0f));
                this.biankuan.position = vt;
            } else {
                RectTransform rect = (RectTransform)this.biankuan;
                // Bottom fallback: a 720-high window and a 200-high bubble give y = -360 + 120 =
                // -240.
                rect.anchoredPosition = new Vector2(0, -this.screenSize.y * 0.5f + rect.sizeDelta.y*0.6f);
            }
            
        }
        else if(content.headId != "-1")
        {//右邊的人物
            if (this.userUp)
            {
                this.bgImgUP.gameObject.SetActive(true);
                this.bgImgDown.gameObject.SetActive(false);
                // An x scale of -1 mirrors biankuan horizontally for right-side speakers;
                // showTextUP gets the same x scale.
                this.biankuan.localScale = new Vector3(-1, 1, 1);
                this.showTextUP.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                this.bgImgUP.gameObject.SetActive(false);
                this.bgImgDown.gameObject.SetActive(true);
                this.biankuan.localScale = new Vector3(1, 1, 1);
                this.showTextUP.transform.localScale = new Vector3(1, 1, 1);
            }


            if (this.rightTrs != null) {
            Vector2 srceenPos1 = (Vector2)Explore.Instance.mapInfo.mapsCamera.WorldToScreenPoint(this.rightTrs.transform.position);
            float posOffX1 = Config.width * 0.4f / this.screenSize.x * Screen.width;
            srceenPos1.x += posOffX1;
            float posOffY1 = Config.height * 0.4f / this.screenSize.y * Screen.height;
            srceenPos1.y += posOffY1;
            Vector3 vt1 = Camera.main.ScreenToWorldPoint(new Vector3(srceenPos1.x, srceenPos1.y, 0f));
            this.biankuan.position = vt1;
            } else {
                RectTransform rect = (RectTransform)this.biankuan;
                rect.anchoredPosition = new Vector2(0, -this.screenSize.y * 0.5f + rect.sizeDelta.y*0.6f);
            }
        }
        else
        {//系統對話 頭像為-1
            this.bgImgUP.gameObject.SetActive(true);
            this.bgImgDown.gameObject.SetActive(false);
            this.biankuan.localScale = new Vector3(-1, 1, 1);
            this.showTextUP.transform.localScale = new Vector3(-1, 1, 1);
            RectTransform rect = (RectTransform)this.biankuan;
            rect.anchoredPosition = new Vector2(0, -this.screenSize.y * 0.5f + rect.sizeDelta.y*0.6f);
        }
        Vector2 halt = this.bgImgUP.rectTransform.sizeDelta;
        Vector2 halt2 = this.showTextUP.rectTransform.sizeDelta;
        // Each bubble keeps its width and gets the text's preferred height plus 95. Both bubbles
        // are resized whichever one is shown.
        Vector2 value = new Vector2(halt.x, this.showTextUP.preferredHeight + 95f);
        this.bgImgUP.rectTransform.sizeDelta = value;
        halt = this.bgImgDown.rectTransform.sizeDelta;
        halt2 = this.showTextDown.rectTransform.sizeDelta;
        value = new Vector2(halt.x, this.showTextDown.preferredHeight + 95f);
        this.bgImgDown.rectTransform.sizeDelta = value;
        this.tkIndex++;
    }

    /// <summary>
    /// Called by name through Invoke and CancelInvoke, so renaming it also means changing those
    /// strings.
    /// </summary>
    private void setNextTrue()
    {
        this.canNext = true;
    }
}
