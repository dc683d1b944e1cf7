/*
 * Opens and closes the item info panel through the shared UI manager. show sets the icon from the
 * item id and fills in the prepared description, name, rank, type and price texts.
 */
using UnityEngine;
using UnityEngine.UI;
public class BlwpInfo : MonoBehaviour {
	public Image icon;//圖標
	public Text des;//描述
	public Text _name;//名稱
	public Text pinZhi;//資質
	public Text type;//類型
	public Text gouJia;//購買價格
	public void show(string wpid,string desc,string nam,string pinzhi,string typ,string gold){
		AppGlobal.UM.showGmScritp.showGM(this.gameObject);
		icon.overrideSprite=JhUtils.getWuPiIcon(wpid);
		des.text=desc;
		_name.text=nam;
		pinZhi.text=pinzhi;
		type.text=typ;
		gouJia.text=gold;
	}
	public void close(){
		AppGlobal.UM.closeGmScritp.closeGM(this.gameObject);
	}
}
