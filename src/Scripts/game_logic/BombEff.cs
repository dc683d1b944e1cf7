/*
 * Explosion tile that records its cell, its damage, its source and its attack level. Its collision
 * rect covers one cell centred on its local position; setRowAndCol sets only the data and does not
 * move the tile.
 */
using UnityEngine;

public class BombEff : MonoBehaviour {

    public int row;
    public int col;
    public float width { get; set; }

    public float height { get; set; }

    public int harm;
    public bool isFromPlayer ;
    public int attackLevel=1;

    public void setRowAndCol(int r, int c, float gird_width, float gird_height) {
        row = r;
        col = c;
        width = gird_width;
        height = gird_height;
    }

    public Rect getCollisionRect() {
        float x = transform.localPosition.x - 0.5f * width;
        float y = transform.localPosition.y - 0.5f * height;
        return new Rect (x, y, width, height);
    }
}
