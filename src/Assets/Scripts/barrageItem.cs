/*
 * Moves one comment line leftward. It frees its row after crossing local x 0 and returns itself to
 * MonBarrage's pool once its anchored x reaches minus one canvas width.
 */
using UnityEngine;
using UnityEngine.UI;

public class barrageItem : MonoBehaviour {
    private bool isBornning;        //彈幕行是否產生中
    private bool move;        //彈幕是否移動中
    public Text content;    //彈幕內容
    private MonBarrage mb;
    private float wid;
    public void Init(string content, MonBarrage monBarrage, float posY) {
        mb = monBarrage;
        this.content.text = content;
        this.isBornning = true;
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(1000, posY, 0);
        // wid is the reference width of the CanvasScaler on the object named Window; Update
        // recycles at -wid, e.g. -1280 for a 1280-wide reference.
        Vector3 sp = GameObject.Find("Window").GetComponent<CanvasScaler>().referenceResolution;
        wid = sp.x;
        gameObject.SetActive(true);
        // GetMove runs after a delay of one frame's duration. It sets the start x to the item's
        // width plus 10 and only then enables movement.
        Invoke("GetMove",Time.deltaTime);
    }

    private void GetMove() {
         transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(GetComponent<RectTransform>().sizeDelta.x + 10, transform.GetComponent<RectTransform>().anchoredPosition.y, 0);
        Debug.Log("產生位置 "+ GetComponent<RectTransform>().sizeDelta.x+ " 是否顯示"+ gameObject.activeSelf);
        move = true;
    }
    /// <summary>
    /// 彈幕行是否產生中
    /// </summary>
    public bool GetBornType() {
        return isBornning;
    }

    /// <summary>
    /// 位移彈幕
    /// </summary>
    void Update() {
        if (!move)
        {
            return;
        }
        // Translate moves the item 2 units per second along its local left axis. The row stays
        // blocked until the item reaches local x 0.
        transform.Translate(Vector3.left * Time.deltaTime * 2); //移動彈幕
        if (isBornning) {
            if (transform.localPosition.x <= 0) {
                isBornning = false;     //彈幕行被設為可發射
            }
        }

        //回收判斷
        if (transform.GetComponent<RectTransform>().anchoredPosition.x <= -wid) {
            mb.RecyclingGo(gameObject);
            move = false;
        }
    }
}
