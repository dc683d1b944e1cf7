/*
 * Makes an eye image blink by switching its colour between white and black in 0.2 s tweens, and
 * calls itself again through `Invoke` after a random 0.22–1.5 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapWallEyes : MonoBehaviour {
	private bool isOpen;
	public Image eyes;

	// Use this for initialization
	void Start () {
		eyesAnim();
	}

	void eyesAnim()
	{
		eyes.DOKill();
		if (isOpen)
		{
			eyes.DOColor(Color.black, 0.2f);
			isOpen = false;
		}
	
		else
		{
			eyes.DOColor(Color.white, 0.2f);
			isOpen = true;
		}
		float time = Random.Range(0.22f, 1.5f);
		Invoke("eyesAnim", time);
	}
}
