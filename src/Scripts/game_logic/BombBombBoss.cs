/*
 * Boss that walks and drops a bomb on its own cell every 3 to 5 seconds, skipping a drop if a bomb
 * already sits there. The counter starts equal to the interval, so the first drop happens on the
 * first frame.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using DG.Tweening;

public class BombBombBoss : BombEnemyBase {
    public Bomb bombPrefab;
    private int lv=1;

    private float dropBombInterval = 2;
    private float dropBombCounter = 2;

    void Update() {
        updateMove();
        addBomb();
    }

    void addBomb() {
        dropBombCounter += Time.deltaTime;
        if (dropBombCounter >= dropBombInterval) {
            dropBombCounter = 0;
            dropBombInterval = Random.Range (3f, 5f);
            Vector2 rc = getRowAndCol ();
            if (!BombGameCtrl.instance.isHaveBombInPos (rc)) {
                int r = (int)rc.x;
                int c = (int)rc.y;
                dropBomb (r, c);
            }
        }
    }
    void dropBomb(int r, int c) {
        Bomb bomb = Instantiate (bombPrefab);
        bomb.transform.SetParent (BombGameCtrl.instance.gameLayer, false);
        // Puts the bomb first among its siblings, so it is drawn behind the other objects in
        // gameLayer.
        bomb.transform.SetAsFirstSibling ();
        bomb.setWHRC (_girdWidth, _girdHeight, r, c, _mapHeight);
        bomb.setSprite (BombGameCtrl.instance.bombSp [1]);
        // Example: lv 1 at stageLv 3 gives a blast level of 3.
        bomb.fwLevel = lv + (stageLv-1);
        bomb.harm = 1;
        bomb.readyBomb (false);
        BombGameCtrl.instance._bombs.Add (bomb);
        bomb.normalTween.Play ();
    }
}
