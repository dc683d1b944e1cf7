/*
 * Shows a text message as a popup that opens horizontally while fading in, holds for a time that
 * grows with message length, then shrinks, fades and deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class MessageRect : MonoBehaviour {
    Animator anim;
    public Text txt;
    RectTransform Rt;
    Image img;
    int textLength;

    void Awake() {
        Rt = GetComponent<RectTransform>();
        img = GetComponent<Image>();
    }
    // 显示Msg
    public void showMessage(string msg) {
        txt.text = msg;
        OpenMessageAnim();
        textLength = msg.Length;
    }

    void OpenMessageAnim() {
        this.gameObject.SetActive(true);
        // Killing the earlier tweens lets a new message restart the popup even while a previous
        // close is still pending.
        img.DOKill();
        Rt.DOKill();
        Rt.localScale = new Vector3(0.1f, 1, 1);
        img.DOFade(1, 0.15f);
        Rt.DOScale(new Vector3(1, 1, 1), 0.15f).OnComplete(()=> {
            CloseMessage();
        });

    }

    void CloseMessage() {

        // Integer division makes the hold grow in 0.5 s steps per full 28 characters: a
        // 60-character message gives 60/28 = 2, so the shrink waits 1 + 2*0.5 = 2 s.
        Rt.DOScale(new Vector3(0.1f, 1, 1), 0.25f).SetDelay(1 + (textLength / 28)*0.5f).OnComplete(()=> {
            this.gameObject.SetActive(false);
        });
        img.DOFade(0, 0.15f).SetDelay(1.1f + (textLength / 28) * 0.5f);
    }

}
