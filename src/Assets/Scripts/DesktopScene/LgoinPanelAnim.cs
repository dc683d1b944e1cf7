/*
 * Plays a looping intro on the login panel's title and side lights while the panel is enabled.
 * OnEnable starts it, and OnDisable kills the tweens and resets the title and lights, so each
 * activation replays from the same start.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LgoinPanelAnim : MonoBehaviour {

    private RectTransform titleImg;
    private Image leftLight;
    private Image rightLight;

	void Awake()
    {
        titleImg = transform.Find("TitleGroup/titleImg").GetComponent<RectTransform>();
        leftLight = transform.Find("TitleGroup/LeftLight").GetComponent<Image>();
        rightLight = transform.Find("TitleGroup/RightLight").GetComponent<Image>();
    }

	void OnEnable()
    {
        PlayAnim();
    }

    void OnDisable()
    {
        CleanAnim();
    }

    private void PlayAnim()
    {
        // The title is placed at y 168 and drops to -175 after a 0.2 s delay with an overshoot. It
        // then bobs between -175 and -190 every 1.2 s, forever.
        titleImg.anchoredPosition = new Vector3(-3, 168, 0);
        titleImg.DOAnchorPosY(-175, 0.4f).SetDelay(0.2f).SetEase(Ease.OutBack).OnComplete(delegate {
            titleImg.DOAnchorPosY(-190, 1.2f).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
        });

        // Each light fades in to full and then pulses between alpha 1 and 0.5.
        leftLight.DOFade(1, 1f).OnComplete(delegate {
            leftLight.DOFade(0.5f, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        });

        rightLight.DOFade(1, 1f).OnComplete(delegate {
            rightLight.DOFade(0.5f, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        });
    }

    private void CleanAnim()
    {
        // The tweens are killed first to stop the endless loops before the reset values are
        // applied.
        titleImg.DOKill();
        titleImg.anchoredPosition = new Vector3(-3, -205, 0);
        leftLight.DOKill();
        leftLight.DOFade(0, 0.01f);
        rightLight.DOKill();
        rightLight.DOFade(0, 0.01f);
    }
}
