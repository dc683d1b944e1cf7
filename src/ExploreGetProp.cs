/*
 * Shows a newly acquired prop sprite as a UI popup with a particle burst, then tells the explore
 * map to run its prop effect. Each public method starts a coroutine that resets `propImage` to
 * invisible, swaps its sprite and tweens it in and out. `GetProp` lets the popup drift upward in
 * place. `GetPorpToPosition` reparents the image, flies it to a target and destroys it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class ExploreGetProp : MonoBehaviour {
	public Image propImage;
	public ParticleSystem effect;

	public void GetProp(Sprite sp)
	{
		StartCoroutine(showPorp(sp));
	}

	IEnumerator showPorp(Sprite sp)
	{
		propImage.color = new Color(1f,1f,1f,0);
		propImage.overrideSprite = sp;
		propImage.SetNativeSize();
		// Scales the native sprite size to 70%, e.g. a 100x80 sprite becomes 70x56.
		propImage.rectTransform.sizeDelta = propImage.rectTransform.sizeDelta * 0.7f;
		Image frame = propImage.transform.GetChild(0).GetComponent<Image>();
		frame.gameObject.SetActive(true);
		propImage.rectTransform.DOScale(1.5f, 0.4f).SetEase(Ease.Flash);
		propImage.rectTransform.DOLocalMoveY(200, 1.5f).SetEase(Ease.Flash);
		propImage.DOFade(1, 0.4f);
		// The fade-in (0.4 s) and the fade-out starting at 0.5 s run together, so the image is
		// fully opaque for only about 0.1 s.
		propImage.DOFade(0,0.5f).SetDelay(0.5f);

		frame.DOFade(1,0.4f);
		frame.DOFade(0, 0.5f).SetDelay(0.5f);

		effect.Play();

		// Waits 0.6 s after the burst, and skips the map effect if `mapInfo` is unset.
		yield return new WaitForSeconds(0.6f);
		if (Explore.Instance.mapInfo != null)
		{
			Explore.Instance.mapInfo.PropEffect(true);
		}
	}

	public void GetPorpToPosition(Sprite sp,Vector3 des)
	{
		StartCoroutine(showPorpToPosition(sp, des));
	}

	IEnumerator showPorpToPosition(Sprite sp, Vector3 des)
	{
		propImage.transform.SetParent(Explore.Instance.PropCtrl.transform);
		// Converts the position from the map camera's screen space into the main camera's world
		// space, so the image keeps its on-screen spot after reparenting.
		Vector3 screenProp = Explore.Instance.mapInfo.mapsCamera.WorldToScreenPoint(propImage.transform.position);
		Vector3 propUIPos = Camera.main.ScreenToWorldPoint(screenProp);
		propImage.transform.position = propUIPos;

		propImage.color = new Color(1f, 1f, 1f, 0);
		propImage.overrideSprite = sp;
		propImage.SetNativeSize();
		propImage.rectTransform.sizeDelta = propImage.rectTransform.sizeDelta * 0.4f;
		
		propImage.rectTransform.DOScale(3, 1f).SetEase(Ease.Flash);
		propImage.rectTransform.DOMove(des, 1.5f).SetEase(Ease.Flash);
		propImage.DOFade(1, 0.3f);
		// The fade-out ends at 1.5 s, together with the move, and then destroys the image's
		// GameObject.
		propImage.DOFade(0, 0.2f).SetDelay(1.3f).OnComplete(()=>{
			Destroy(propImage.gameObject);
		});
		effect.Play();
		yield return new WaitForSeconds(0.6f);
		if (Explore.Instance.mapInfo != null)
		{
			Explore.Instance.mapInfo.PropEffect(true);
		}
	}
}
