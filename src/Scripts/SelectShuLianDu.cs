/*
 * Picks a race for an item use: openSelect sets the title by type and shows the panel, then click
 * shows loading and posts the encrypted item id and race, and Backpacks handles the reply.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectShuLianDu : MonoBehaviour {
    public Backpacks BK;
    public Text titleTxt;
    private string currentUsWpId;
    public UIUtilManager UM;
    //打开选择
    public void openSelect(string userWpId,int type=0)
    {

        if (type == 0)
        {
            titleTxt.text = "選擇你需要增加熟練度的種族";
        }
        else {
            titleTxt.text = "請選擇您部落的新的種族";
        }


       
        // click sends this id, so openSelect must run before any click.
        currentUsWpId = userWpId;
        UM.setActiveForAnim(gameObject, true, 0, true, true);

    }

    //点击种族
    public void click(int zhongzu)
    {
        UM.loding.showLoding();
        HttpUtil post = new HttpUtil();
        WWWForm pam = new WWWForm();
        pam.AddField("uwpId", JHCodeUtil.Encrypt( currentUsWpId,AppGlobal.MMKey));
        pam.AddField("pm1", zhongzu);
        post.resultHandler += BK.hu_resultHandler;
        post.post(AppGlobal.SERVER_IP + ServerAction.useWuPin, pam);


    }
}
