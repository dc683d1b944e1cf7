/*
 * Shows a skill's name and icon, fades them in over 0.3 s, moves the object up 1.5 units starting
 * at 0.6 s, fades everything out from 0.8 s, then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SKillName : MonoBehaviour {

    public Text skName;
    Image img;
    public Image skIcon;

    public delegate void overHandler();

    public void showSkNmae(string name,string skId) {
        skName.text = name;
        skIcon.overrideSprite= JhUtils.getSkillIcon(skId);
        img = GetComponent<Image>();
        img.DOColor(new Color(1, 1, 1, 1), 0.3f);
        skName.DOColor(new Color(1, 0.9f, 0, 1), 0.3f);
        skIcon.DOColor(new Color(1,1,1, 1), 0.3f);
        transform.DOMove(new Vector3(transform.position.x, transform.position.y+1.5f, transform.position.z), 1f).SetDelay(0.6f);
        img.DOColor(new Color(1, 1, 1, 0), 0.4f).SetDelay(0.8f);
        skIcon.DOColor(new Color(1,1,1, 0), 0.4f).SetDelay(0.8f);
        // Only the name-text fade triggers Destroy; it ends at 0.8 + 0.4 = 1.2 s, before the move
        // that ends at 0.6 + 1 = 1.6 s has finished, so the move stops partway.
        skName.DOColor(new Color(1, 0.9f, 0,0), 0.4f).SetDelay(0.8f).OnComplete(() => {
            Destroy(gameObject);
        });
    }
}
