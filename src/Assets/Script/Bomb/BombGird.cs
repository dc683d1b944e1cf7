/*
 * A grid cell on the bomb map. It stores its row, column and cell size, sizes its image, and
 * places itself in map-local space with row 0 at the top. It also gives a rectangle for collision
 * tests. Callers set it up through setWHRC or setWHRC2; both store the map height before updatePos
 * reads it. ShowProp removes the cell and sometimes drops a prop in its slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class BombGird : MonoBehaviour
{
    public Image showImg;

    protected float mapHeight;

    public int row;
    public int col;

    public float width { get; set; }
    public float height { get; set; }

    public BombGirdType gird_type { get; set; }


    private float _offsetY;

    #region set

    public void setSprite(Sprite sp)
    {
        showImg.overrideSprite = sp;
    }

    public void setWHRC(float w, float h, int r, int c, float map_h)
    {
        mapHeight = map_h;
        setWidthAndHeight(w, h);
        setRowAndCol(r, c);
        updatePos();
    }

    /// <summary>
    /// The image is drawn two cells tall, and the cell's centre is moved down by offsetY cell
    /// heights.
    /// </summary>
    public void setWHRC2(float w, float h, int r, int c, float map_h, float offsetY)
    {
        mapHeight = map_h;
        _offsetY = offsetY;
        setWidthAndHeight2(w, h);
        setRowAndCol(r, c);
        updatePos();
    }



    public virtual void setWidthAndHeight(float w, float h)
    {
        width = w;
        height = h;
        showImg.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
    }

    public virtual void setWidthAndHeight2(float w, float h)
    {
        width = w;
        height = h;
        showImg.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h * 2);
    }

    public void setRowAndCol(int r, int c)
    {
        row = r;
        col = c;
    }

    public virtual void updatePos()
    {
        // For example, col 2 with width 40 gives x = 100, and row 0 with height 40 and mapHeight
        // 400 gives y = 380.
        float x = (col + 0.5f) * width;
        float y = mapHeight - (row + 0.5f + _offsetY) * height;
        this.transform.localPosition = new Vector3(x, y, 0);
    }

    #endregion

    /// <summary>
    /// 碰撞
    /// </summary>
    public Rect getCollisionRect()
    {
        // localPosition is the cell centre, so the rect starts half a cell left and half a cell
        // below it.
        float x = transform.localPosition.x - 0.5f * width;
        float y = transform.localPosition.y - 0.5f * height;
        return new Rect(x, y, width, height);
    }

    public void ShowProp()
    {
        // The integer overload returns 0 to 5, so a prop appears one time in six.
        if (Random.Range(0, 6) == 0)
            BombGameCtrl.instance.addProp(row, col);
        Destroy(this.gameObject);
    }
}
