/*
 * Enemy that homes straight in on the player every frame once its spawn wait ends; it dies to one
 * hit and is worth 100 points.
 */
using UnityEngine;

public class MFollowEnemy : MEnemyCtrl {
    Transform player;
    private void Awake() {
        base.Awake();
    }
    private void Start() {
        setId(7);
        Hp = 1 + "|";
        speed = 4.8f;
        player = MPlayerAtk.instance.transform;
        score = "100|";
    }

    private void Update() {
        if (this.m_state == MMoveState.Walk) {
            if (MPlayerAtk.instance.GetComponent<MonPlayerMove>().m_state != MMoveState.Dead) //除去战士死后还运动的问题
            {
                Vector3 dir = player.localPosition - transform.localPosition;
                dir.Normalize();
                // Faces right when the player is level with it or to its right.
                if (dir.x >= 0) {
                    img.transform.eulerAngles = new Vector3(0, 0, 0);
                } else {
                    img.transform.eulerAngles = new Vector3(0, 180, 0);
                }

                // At speed 4.8 it covers 288 units per second, and MoveTowards never overshoots
                // the player.
                transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, this.player.localPosition, speed * 60 * Time.deltaTime);
            }
        }
    }
}
