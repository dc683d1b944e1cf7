/*
 * Shows queued achievement popups one at a time. `addChengJiuDg` appends each entry's name, value
 * and description to `lis`, and `goCj` pops them in order, showing each for two seconds with a
 * half-second gap. The `isGo` flag keeps at most one display chain running.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


	public class ChengJiuDg : MonoBehaviour {
	    bool isGo=false;
	    public Text cjValueTxt;
	    public Text nameTxt;
	    public Text desTxt;
		List<string[]> lis=new List<string[]>();
	    /// <summary>
	    /// Each array element needs "name", "addCj" and "des" keys. The coroutine is hosted on
	    /// `AppGlobal.UM`, so it does not depend on this object staying active.
	    /// </summary>
	    public void addChengJiuDg(JsonData chengJiuJh) {
	        for (int i = 0; i < chengJiuJh.Count; i++) {
	            print(chengJiuJh[i]["name"].ToString());
	            lis.Add(new string[] { chengJiuJh[i]["name"].ToString(), chengJiuJh[i]["addCj"].ToString(), chengJiuJh[i]["des"].ToString() });
	        }
	        gameObject.SetActive(true);
	        AppGlobal.UM.StartCoroutine(goCj());
	    }
	    IEnumerator goCj() {
	        // A call made while a chain is running does nothing, but its entries are already
	        // queued and the running chain will reach them.
	        if (isGo == false) {
	            isGo = true;
	            if (lis.Count > 0) {
	               AppGlobal.UM.setActiveForAnim(gameObject, true, 0f, false, true);
	                this.nameTxt.text = lis[0][0];
	                this.cjValueTxt.text = lis[0][1];
	                this.desTxt.text = lis[0][2];
	                lis.RemoveAt(0);
	                Debug.Log(lis.Count);
	                yield return new WaitForSeconds(2);
	                AppGlobal.UM.setActiveForAnim(gameObject, false, 0f, false, true);
	                yield return new WaitForSeconds(0.5f);
	                isGo = false;
	                // The flag is cleared before the restart so the recursive call passes the
	                // guard. This repeats until `lis` is empty.
	                AppGlobal.UM.StartCoroutine(goCj());
	            } else {
	                isGo = false;
	            }


	        }
	    }
}
