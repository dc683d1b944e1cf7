/*
 * Projectile that setData places at the centre of a grid cell and that then moves straight in its
 * direction every frame. Its collision box is a fixed 50 by 50 square around its position.
 * BurstEffect spawns the burst effect, plays a sound only if the player is near, and destroys the
 * bullet.
 */
using UnityEngine;

public class BombBullet : MonoBehaviour {
    public float flySpeed { get; set; }

    public int row;
    public int col;

    public float width { get; set; }

    public float height { get; set; }

    private float mapHeight;

    public Bomb_Direction dir;
    public int attackLevel=1;

    void Update() {
        fly();
    }
    public void setData(Bomb_Direction d, float speed, float w, float h, int r, int c, float map_h) {
        if (dir != d) {
            dir = d;
        }
        flySpeed = speed;
        width = w;
        height = h;
        row = r;
        col = c;
        mapHeight = map_h;
        updatePos ();
    }
    void fly() {

        Vector2 dis = Vector2.zero;
        switch (dir) {
            case Bomb_Direction.UP:
                // flySpeed is in units per frame at 60 fps. Example: flySpeed 5 moves 300 units
                // per second at any frame rate.
                dis = new Vector2 (0, flySpeed * 60 * Time.deltaTime);
                    break;
            case Bomb_Direction.DOWN:
                dis = new Vector2 (0, -flySpeed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.LEFT:
                dis = new Vector2 (- flySpeed * 60 * Time.deltaTime, 0);
                break;
            case Bomb_Direction.RIGHT:
                dis = new Vector2 (flySpeed * 60 * Time.deltaTime, 0);
                break;
        }
        // Only the transform moves; row and col keep the values given to setData.
        transform.localPosition = new Vector3 (transform.localPosition.x + dis.x, transform.localPosition.y + dis.y, 0);

    }

    public void updatePos() {
        // Row 0 is at the top, so y counts down from mapHeight. Example: col 2 with width 100
        // gives x 250.
        float x = (col + 0.5f) * width;
        float y = mapHeight - (row + 0.5f) * height;
        transform.localPosition = new Vector3 (x, y, 0);
    }
    public Rect getCollisionRect() {
        // Unity's overloaded comparison makes a destroyed bullet test as null, so it gets an empty
        // rect.
        if (this != null) {
            float w = 50;
            float h = 50;
            float x = transform.localPosition.x - w * 0.5f;
            float y = transform.localPosition.y - h * 0.5f;
            return new Rect (x, y, w, h);
        }
        return new Rect (0, 0, 0, 0);
    }
    public void BurstEffect(){
        GameObject bomb = Instantiate (BombGameCtrl.instance.bulletBurstEffect);
        if (DistacneForPlayer()) {
            AppGlobal.UM.playAudio (BombGameCtrl.instance.audio_Bomb, false);
        }
        bomb.transform.SetParent (BombGameCtrl.instance.effLayer, false);
        bomb.transform.position = transform.position;

        Destroy(this.gameObject);
    }
    private bool DistacneForPlayer() {
        Vector3 playerPos = BombGameCtrl.instance.player.transform.localPosition;
        // Near means within 400 units horizontally and 200 units vertically of the player.
        if (transform.localPosition.x< playerPos.x-400 || transform.localPosition.x> playerPos.x + 400|| transform.localPosition.y< playerPos.y - 200 ||transform.localPosition.y> playerPos.y + 200) {
            return false;
        }
        return true;

    }
}
