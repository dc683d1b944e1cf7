/*
 * A power-up pick-up that sits in one grid cell. initProp picks the sprite and label from the prop
 * type and fits the image inside the cell. It then places the prop with its base on the cell's
 * bottom edge. getCollisionRect builds its hit box from that same base point and the fitted size.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 	M1 + 炸弹爆炸范围+1
/// 	M2 + 可以同时放更多的炸弹
/// 	M4 + 移动速度增加10秒
/// </summary>
public class BombProp : MonoBehaviour
{
    /// <summary>
    /// 道具类型
    /// </summary>
    public BombPropType _type;

    /// <summary>
    /// 道具图片
    /// </summary>
    public Image showImg;

    private float _girdWidth;
    private float _girdHeight;
    private float _mapHeight;

    private float _width;
    private float _height;

    public int row;
    public int col;


    public void initProp(BombPropType type, int r, int c, float w, float h, float mapHeight)
    {
        if (_type != type)
            _type = type;

        int t = (int)type;
        // propSp is indexed by type value minus 2, so types 2, 3 and 4 use entries 0, 1 and 2.
        showImg.overrideSprite = BombGameCtrl.instance.propSp[t - 2];

        _girdWidth = w;
        _girdHeight = h;
        _mapHeight = mapHeight;
        // With no sprite there is no native size to fit, so fixed fractions of the cell are used.
        if (showImg.overrideSprite == null)
        {
            _width = w * 0.7f;
            _height = h * 0.8f;
        }
        else
        {
            showImg.SetNativeSize();
            Vector2 size = showImg.GetComponent<RectTransform>().sizeDelta;
            // The longer side is scaled to fill the cell and the aspect ratio is kept, then both
            // sides shrink to 80%. For example, a native 50x100 image in a 40x40 cell gives z =
            // 0.4 and 20x40, which becomes 16x32.
            if (size.y >= size.x)
            {
                float z = _girdHeight / size.y;
                _height = _girdHeight;
                _width = size.x * z;
            }
            else
            {
                float z = _girdWidth / size.x;
                _width = _girdWidth;
                _height = size.y * z;
            }

            _width = _width * 0.8f;
            _height = _height * 0.8f;
        }

        switch (t)
        {
            case 2:
                transform.Find("EffectText").GetComponent<Text>().text = "數量+1";
                break;
            case 3:
                transform.Find("EffectText").GetComponent<Text>().text = "范圍+1";
                break;
            case 4:
                transform.Find("EffectText").GetComponent<Text>().text = "加速10秒";
                break;
            default:
                break;
        }

        row = r;
        col = c;
        showImg.GetComponent<RectTransform>().sizeDelta = new Vector2(_width, _height);
        float x = (col + 0.5f) * w;
        // Uses row + 1, so y lies on the cell's bottom edge rather than its centre as in BombGird.
        float y = mapHeight - (row + 1) * h;
        this.transform.localPosition = new Vector3(x, y, 0);
    }

    public Rect getCollisionRect()
    {
        float x = transform.localPosition.x - 0.5f * _width;
        // The rect's lower edge is the prop's y, so the hit box extends upward from the cell
        // bottom.
        float y = transform.localPosition.y;

        return new Rect(x, y, _width, _height);
    }

}
