/*
 * Handles drops on formation positions. The target's GameObject name is parsed as the position
 * number and sent to the server with the dragged monster's userMid. The response's monster list
 * replaces UserInfoJH.userMonsters, and then the select list and the formation view are rebuilt.
 */
using UnityEngine;  
using UnityEngine.EventSystems;  
using UnityEngine.UI;  
using LitJson;
public class BuZhenDropMe : MonoBehaviour  
	, IDropHandler  
	, IPointerEnterHandler  
	, IPointerExitHandler  
{  
	
	public Image containerImage;  
	public Image receivingImage;  
	
	
	Color normalColor;  
	public UIUtilManager UM;
	public BuZhenSelectMonster buZhenSelectMonster;
	public PkPostion pkPostion;
	public void OnEnable()
	{
	}
	
	
	
	public void OnDrop(PointerEventData data)
	{
		if (receivingImage == null)  
			return;  
		
		// Drop targets must be named with an integer, or this parse throws.
		int postion = int.Parse(transform.gameObject.name);
		BuZhenDragMe bd = data.pointerDrag.GetComponent<BuZhenDragMe>();
		string userMid = bd.userMid;
		// A drag from an empty slot carries no userMid, so nothing is sent.
		if (userMid == null || userMid == string.Empty) {
			Debug.Log("沒有");
			return;
		}
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("usGuaiWuId", JHCodeUtil.Encrypt(userMid,AppGlobal.MMKey));
		wf.AddField ("postion", JHCodeUtil.Encrypt(postion.ToString(),AppGlobal.MMKey));
		hu.resultHandler += new HttpUtil.ResultEvent (pkDwon_resultHandler);
		hu.post (AppGlobal.SERVER_IP + ServerAction.addPkPostion, wf);
		
	}
	private void pkDwon_resultHandler(WWW www,JsonData jd)
	{
		UM.loding.closeLoding();
		
		if(www.error!=null)
		{
			UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		
		if(jd==null)
		{
			Debug.Log("json空的");
			return;
		}
		// The local monster table is cleared and refilled from mos, so the server's list fully
		// replaces it.
		UserInfoJH.userMonsters.Clear();
		for(int i=0;i<jd["mos"].Count;i++){
			Monsters m = JHDataTools.getMonster(jd["mos"][i]);
			UserInfoJH.userMonsters.Add(m.userMoId,m);
		}
		buZhenSelectMonster.initSelectMos ();
		pkPostion.init ();
		// The server message is shown after the refresh, whatever the state is.
		UM.messageRect.showMessage(jd["msg"].ToString());
	}
	
	public void OnPointerEnter(PointerEventData data)  
	{  
		if (containerImage == null)  
			return;  
		
	}  
	
	
	public void OnPointerExit(PointerEventData data)  
	{  
		if (containerImage == null)  
			return;  
	}  
	
	Sprite GetDropSprite(PointerEventData data)  
	{  
		var originalObj = data.pointerDrag;  
		if (originalObj == null)  
			return null;  
		
		var dragMe = originalObj.GetComponent<BuZhenDragMe>();  
		
		var srcImage = dragMe.currentSprite;
		if (srcImage == null)  
			return null;  
		
		return srcImage;  
	}  
}  
