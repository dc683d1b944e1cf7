/*
 * Makes a dropped item disappear: 18 seconds after Start it blinks its Image alpha down and up,
 * then destroys the object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class MdesProp : MonoBehaviour
{
    void Start()
    {
        StartCoroutine("goAction");
    }

    IEnumerator goAction()
    {
        yield return new WaitForSeconds(18f);
        Sequence sq = DOTween.Sequence();
        Image image = GetComponent<Image>();
        Tweener tr = image.DOColor(new Color(image.color.r, image.color.g, image.color.b, 0f), 0.25f);
        sq.Append(tr);
        tr = image.DOColor(new Color(image.color.r, image.color.g, image.color.b, 1f), 0.25f);
        sq.Append(tr);
        // Four loops of a 0.5 second fade-out and fade-in last 2 seconds, matching the wait before
        // Destroy.
        sq.SetLoops(4);
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }
}
