/*
 * Letterboxes the main camera to a fixed 1366×768 design aspect and fills the unused screen strips
 * with two sprite images. At Start, initScreen compares the screen aspect with the design aspect
 * and picks an axis. It then shrinks Camera.main.rect to the centred design area. Finally it adds
 * two mirrored Image objects under adaptParent, one on each side of that area. When the trimmed
 * share is small, it destroys its own GameObject and changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;


public class AdaptScript : MonoBehaviour
{
    /// <summary>
    /// Parent for the generated bars; their sizes and positions are in the 1366×768 reference units
    /// computed below, measured from this transform's origin.
    /// </summary>
    public RectTransform adaptParent;
    public Sprite adaptUISprite;
    /// <summary>
    /// 初始化主摄像机尺寸、边框
    /// </summary>
    void initScreen()
    {
        float w = 1366;
        float h = 768;
        // Taller than 1366:768, so keep the width and stretch the reference height. Example
        // 1024×768: 0.75 < 1, so h = 1366·768/1024 ≈ 1024.5, v ≈ 0.75, eachv ≈ 0.125, and the
        // camera rect is (0, 0.125, 1, 0.75).
        if (Screen.width / w < Screen.height / h)//宽比高窄，纵屏，
        {
            h = w * Screen.height / Screen.width;
            float v = 768.0f / h;   //得到游戏界面比例,这个比例就是从原有高度被截取的比例。
            // The game already fills 90% or more of the height, so bars are not worth drawing; the
            // camera keeps its full rect.
            if (v >= 0.9)
            {
                Destroy(gameObject);
                return;
            }
            float eachv = (1.0f - v) / 2.0f;
            Camera.main.rect = new Rect(0, eachv, 1, v);


            GameObject gm = new GameObject("BottomIcon1");
            gm.transform.SetParent(adaptParent, false);
            Image im = gm.AddComponent<Image>();
            im.overrideSprite = adaptUISprite;
            im.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            im.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h * eachv);
            // The offset is half a bar plus half the game area (h·v is always 768). In the
            // 1024×768 example the bars are about 128 tall and centred at ±448.
            im.GetComponent<RectTransform>().localPosition = new Vector2(0, (h * eachv + h * v) * 0.5f);
            im.transform.eulerAngles = new Vector3(0, 0, -180);

            gm = new GameObject("BottomIcon2");
            gm.transform.SetParent(adaptParent, false);
            im = gm.AddComponent<Image>();
            im.overrideSprite = adaptUISprite;
            im.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            im.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h * eachv);
            im.GetComponent<RectTransform>().localPosition = new Vector2(0, -(h * eachv + h * v) * 0.5f);

        }
        else //横屏
        {
            // Wider than the design, so keep the height and stretch the width. Example 2340×1080:
            // w = 768·2340/1080 = 1664, v ≈ 0.821, eachv ≈ 0.09, and the camera rect is (0.09, 0,
            // 0.821, 1).
            w = h * Screen.width / Screen.height;
            float v = 1366.0f / w;
            if (v >= 0.99)
            {
                Destroy(gameObject);
                return;
            }
            float eachv = (1.0f - v) / 2.0f;
            Camera.main.rect = new Rect(eachv, 0, v, 1);

            GameObject gm = new GameObject("BottomIcon1");
            gm.transform.SetParent(adaptParent, false);
            Image im = gm.AddComponent<Image>();
            im.overrideSprite = adaptUISprite;
            im.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            // The size is given as (height, bar width) and the ±90° rotation below turns each
            // image into a vertical strip. In the 2340×1080 example each strip is about 149 wide,
            // centred at x ≈ ±757.
            im.GetComponent<RectTransform>().sizeDelta = new Vector2(h, w * eachv);
            im.GetComponent<RectTransform>().localPosition = new Vector2(-(w * eachv + w * v) * 0.5f, 0);

            im.transform.eulerAngles = new Vector3(0, 0, -90);

            gm = new GameObject("BottomIcon2");
            gm.transform.SetParent(adaptParent, false);
            im = gm.AddComponent<Image>();
            im.overrideSprite = adaptUISprite;
            im.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            im.GetComponent<RectTransform>().sizeDelta = new Vector2(h, w * eachv);
            im.GetComponent<RectTransform>().localPosition = new Vector2((w * eachv + w * v) * 0.5f, 0);
            im.transform.eulerAngles = new Vector3(0, 0, 90);
        }
    }
    void Start()
    {
        initScreen();
    }
    public void show()
    {
        // Diagnostic dump, logged as errors. It needs a scene object named "Window" with a
        // RectTransform, otherwise the second line throws.
        Debug.LogError("cameraName=" + Camera.main.name);
        Debug.LogError("窗口大小=" + GameObject.Find("Window").GetComponent<RectTransform>().sizeDelta);
        Debug.LogError("屏幕畫布大小=" + adaptParent.sizeDelta );
        Debug.LogError("screenW=" + Screen.width + "screenH=" + Screen.height);
    }
}
