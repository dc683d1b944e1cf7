/*
 * Shows a number as a row of digit images that fade in one after another, rise, settle and fade
 * out. setText clamps the value and, for a crit, spawns a crit prefab beside the number. It then
 * builds one transparent child image per decimal digit and starts a WaitAndPrint coroutine for
 * each digit. The coroutines are staggered by 0.08 s per digit. The first coroutine to finish
 * destroys the whole number object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Shanghai : MonoBehaviour {
    public Sprite[] numbers;
    public Sprite[] bjNumbers;
    public Sprite[] shNumbers;
    public GameObject baojiGm;
    public GameObject baojiGmJiaXue;
    public GameObject mfBaoJiGm;
    public Image numImg;
    private List<Image> numImages;
    
    IEnumerator WaitAndPrint(Image im,float waitTime, bool isbaoji, bool isShanghai)
    {
        yield return new WaitForSeconds(waitTime);
        im.DOColor(new Color(1f, 1f, 1f, 1f), 0.3f);
        if (isbaoji)
        {
            im.rectTransform.localScale = new Vector3(1.3f, 1.3f, 0);
            // From() plays the scale from 2 down to the 1.3 just set, so a crit digit shrinks into
            // place once the fade-in ends.
            im.rectTransform.DOScale(new Vector3(2, 2, 0), 0.3f).From().SetDelay(0.3f);
        }
        // Each target y is read when its tween is created, so both tweens use the starting y. The
        // digit rises 1.8 units in 0.2 s, then settles back to 0.4 above its start.
        im.rectTransform.DOMoveY(im.rectTransform.position.y + 1.8f, 0.2f);

        im.rectTransform.DOMoveY(im.rectTransform.position.y + 0.4f, 0.2f).SetDelay(0.2f).OnComplete(() => {
            im.DOColor(new Color(1f, 1f, 1f, 0), 0.5f).SetDelay(0.5f).OnComplete(() =>
            {
                if (gameObject)
                {
                    Destroy(gameObject);
                }
            });
        });
    }
    
    public void setText(int value, bool isbaoji, bool isShanghai) {
      
        // Clamping keeps the string free of a minus sign, so every character parsed below is a
        // digit from 0 to 9 and indexes the ten-sprite arrays.
        if (value < 0) {
            value = 0;
        }
        if (isbaoji)
        {
            GameObject gm;
            if (isShanghai)
            {
                 gm = GameObject.Instantiate(baojiGm);
            }
            else {
                 gm = GameObject.Instantiate(baojiGmJiaXue);
            }
            gm.transform.SetParent(transform.parent,false);
            gm.transform.position = transform.position;
        }
        
        numImages = new List<Image>();
      
        // For example, 305 becomes "305", which gives three images showing 3, 0 and 5, faded in
        // after 0, 0.08 and 0.16 s.
        string shangStr = value.ToString();
        for (int i = 0; i < shangStr.Length; i++) {
            int vv = int.Parse(shangStr[i] + "");
            Image im1 = Instantiate(numImg);
            im1.transform.SetParent(transform,false);
            // A non-damage number uses numbers, a crit hit uses bjNumbers, and a normal hit uses
            // shNumbers.
            if (!isShanghai)
            {
                im1.sprite = numbers[vv];
            }
            else {
                if (isbaoji) {
                    im1.sprite = bjNumbers[vv];
                }
                else {
                    im1.sprite = shNumbers[vv];
                }
            }
            im1.color = new Color(1, 1, 1, 0);
            numImages.Add(im1);
         }

         for (int i = 0; i < numImages.Count; i++) {
             StartCoroutine(WaitAndPrint(numImages[i],0.08f * i, isbaoji, isShanghai));
         }
    }

}
