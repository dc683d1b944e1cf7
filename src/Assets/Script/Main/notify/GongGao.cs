/*
 * Shows the login notice board. initNotice replaces the list with one button per notice and shows
 * a notice's content on click. close hides the board and hands control back to the LoginInit
 * passed in, so initNotice must run first.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class GongGao : MonoBehaviour
{
    public Button gonggaoItem;
    public Transform temParent;
    public Text gonggaoTxt;

    LoginInit Li;

    public void close()
    {
         Li.playLodingAudio(true);
        AppGlobal.UM.setActiveForAnim(gameObject,false,0); 
        Li.InitServerRect();
    }
    public void initNotice(JsonData jd,LoginInit li)
    {
        Li = li;
        for (int i = 0; i < temParent.childCount; i++)
        {
            GameObject.Destroy(temParent.GetChild(i).gameObject);
        }
        AppGlobal.UM.setActiveForAnim(gameObject,true,0.1f); 
        for (int i = 0; i < jd.Count; i++)
        {
            Button gm = Instantiate(gonggaoItem);
            gm.transform.SetParent(temParent,false);

            // Each new button moves to the top, which reverses the JSON order, so the last notice
            // heads the list and is also the one shown first below.
            gm.transform.SetAsFirstSibling();
            Text txt = gm.transform.Find("Text").GetComponent<Text>();
            txt.text = jd[i]["title"].ToString();
            string content =jd[i]["content"].ToString();
            // Turns literal backslash-n sequences from the data into real line breaks.
            content =  content.Replace("\\n", "\n");  
            if(i==jd.Count-1)
            {
                gonggaoTxt.text = content;
                ChangeTip(gm.transform);
            }
            gm.onClick.AddListener(() =>
            {
                gonggaoTxt.text = content;
                ChangeTip(gm.transform);
            });
        }
    }



    void ChangeTip(Transform gm)
    {
        for (int i = 0; i < temParent.childCount; i++)
        {        
           temParent.GetChild(i).Find("Tip").gameObject.SetActive(false);
        }
        gm.Find("Tip").gameObject.SetActive(true);
    }
}
