/*
 * Gates two panels behind AppGlobal.UM.maoxianLevel. Below a panel's threshold (15 or 22) it shows
 * a message and opens nothing; otherwise it activates the panel through UM.setActiveForAnim.
 */
using UnityEngine;

public class OpenTools : MonoBehaviour {
    public GameObject paihangGm;
    public GameObject zhuZhaoGm;
	
    public void openPaiHang () {
        if (AppGlobal.UM.maoxianLevel < 15) {
            AppGlobal.UM.messageRect.showMessage("冒險等級到15級，才可以查看排行數據");
            return;
        }
        AppGlobal.UM.setActiveForAnim(paihangGm, true, 0f, true, true);
    }
	
    public void openZhuZao () {
        if (AppGlobal.UM.maoxianLevel < 22) {
            AppGlobal.UM.messageRect.showMessage("食物鏈22,開啟鑄造功能");
            return;
        }
        AppGlobal.UM.setActiveForAnim(zhuZhaoGm, true, 0f, true, true);
    }
}
