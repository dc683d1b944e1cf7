/*
 * Holds two Text references and closes by handing its own GameObject to AppGlobal.UM.destroyGm.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class HongBaoJh:MonoBehaviour{
   public Text textHb;
   public Text zuanShiTxt;
   public void closeHb()
	{
		AppGlobal.UM.destroyGm(gameObject);
	}
}
