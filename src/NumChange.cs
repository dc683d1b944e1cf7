/*
 * Floating popup text that reads the `Text` and `Outline` on its own GameObject in `Awake`. It
 * shows either an HP/MP percentage or any coloured string. The text scales up, rises, fades in and
 * out, and destroys its GameObject when the rise completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NumChange : MonoBehaviour
{
    Text inText;
    Outline outline;
    void Awake()
    {
        inText = GetComponent<Text>();
        outline = GetComponent<Outline>();
    }
    public void Init(bool isHp, string damage)
    {
        if (isHp)
        {
            // Alpha starts at 0 so that `DOFade` fades in from invisible. HP text is red and MP
            // text is pale blue.
            inText.color = new Color(1f, 0.23137255f, 0.23137255f, 0);
            inText.text = "Hp " + damage+"%";
        }
        else
        {
            inText.color = new Color(0.7647059f, 0.9529412f, 1f, 0);
            inText.text = "Mp "+ damage + "%";
        }

        transform.DOScale(2f, 0.4f).SetEase(Ease.Flash);

        transform.DOLocalMoveY(200, 1.5f).SetEase(Ease.Flash).OnComplete(()=>
        {
            Destroy(gameObject);
        });

        inText.DOFade(1, 0.4f);
        inText.DOFade(0, 0.5f).SetDelay(0.6f);

       
    }

    public void ShowString(string content,Color color)
    {
        // The caller's alpha is kept as given, so the fade to 1 starts from that alpha.
        inText.color = color;
        outline.effectColor = Color.black;
        inText.text = content;
        transform.DOScale(2f, 0.4f).SetEase(Ease.Flash);
        // Starts 40 units higher than the current position and rises to 250 instead of 200.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 40, transform.localPosition.z);

        transform.DOLocalMoveY(250, 1.5f).SetEase(Ease.Flash).OnComplete(() =>
        {
            Destroy(gameObject);
        });

        inText.DOFade(1, 0.4f);
        inText.DOFade(0, 0.5f).SetDelay(0.6f);


    }
}
