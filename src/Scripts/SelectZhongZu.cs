/*
 * Shows a title and keeps a callback set by openZhongZu; click passes the chosen index to that
 * callback if one is set, and close destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectZhongZu : MonoBehaviour {
    public delegate void ZzDelegate(int zz);
    private ZzDelegate bk;
    public Text titleTxt;
    public void openZhongZu(string title, ZzDelegate bk) {
        titleTxt.text = title;
        this.bk = bk;
}

    public void click(int zhongzu) {
        if (bk!=null)
        {
            bk(zhongzu);
        }
        
        
    }
    public void close() {
        Destroy(gameObject);
    }
}
