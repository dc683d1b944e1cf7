/*
 * Shows a press-and-hold tooltip for a cell slot. A press starts a 0.6 second wait, and if that
 * same press is still held, the dialog appears above the matching source image in cm with its
 * sprite and the cell's name and description. Releasing hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
public class CreateItemDown : MonoBehaviour , IPointerDownHandler, IPointerUpHandler
{
    public Image dialog;
    public Image titleImg;
    public Text txt;
    public CreateMoester cm;
    public int index;

    /// <summary>
    /// Each press increments clickCount, and opend acts only when no newer press has arrived since
    /// it started.
    /// </summary>
    private int clickCount;
    private bool isOpen;
    private string[] infos = new string[8]; 

    string[] infosDes = new string[8];
    /// <summary>
    /// Entry 0 of both tables is unused; index + 1 selects entries 1 to 7, so index must be 0 to 6.
    /// </summary>
    public CreateItemDown()
    {
        infos[1] = "普通細胞";
        infos[2] = "獸族細胞";
        infos[3] = "亡靈細胞";
        infos[4] = "精靈細胞";
        infos[5] = "巨巖細胞";
        infos[6] = "娜加細胞";
        infos[7] = "龍族細胞";
        infosDes[1] = "普通的細胞";
        infosDes[2] = "獸族的細胞";
        infosDes[3] = "亡靈的細胞";
        infosDes[4] = "精靈的細胞";
        infosDes[5] = "巨巖的細胞";
        infosDes[6] = "娜加的細胞";
        infosDes[7] = "龍族的細胞";
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isOpen = false;
        
        dialog.gameObject.SetActive(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isOpen = true;
        clickCount++;

        StartCoroutine(opend(clickCount));
    }
    IEnumerator opend(int num)
    {
        yield return new WaitForSeconds(0.6f);
         
        if(clickCount==num&&isOpen)
        {
            // The dialog is placed 230 units above the source image of the same index.
            dialog.rectTransform.localPosition = new Vector2(cm.sourceImgs[index].rectTransform.localPosition.x, cm.sourceImgs[index].rectTransform.localPosition.y + 230);
            titleImg.sprite = cm.sourceImgs[index].overrideSprite;
            
            txt.text = infos[index+1] + "\n" + infosDes[index+1];
            dialog.gameObject.SetActive(true);
            // Resetting the counter means a later coroutine from an older press cannot match it.
            clickCount = 0;
        }
      
    }
}
