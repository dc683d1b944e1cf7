/*
 * Moves the player sprite each frame in one of four directions while its state is Walk, and wraps
 * it to the opposite side when it leaves the play area. On each move it also places the attached
 * MPlayerAtk's shoot point on the facing side and mirrors the model for left and right. Direction
 * and state are written from outside through SetDir and m_state, so the player stays still until
 * something sets m_state to Walk. Awake caches the child "MplayerModel" RectTransform and Image
 * and the sibling MPlayerAtk, which Update needs on every walking frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MonPlayerMove : MonoBehaviour
{
    private RectTransform rectTrs;
    private Image img;
    private MPlayerAtk playerAtk;
    public Slider hpSlider;
    public MonDir m_dir = MonDir.Right;
    public float speed = 8;
    public MMoveState m_state = MMoveState.Idle;

    private void Awake()
    {
        rectTrs = transform.Find("MplayerModel").GetComponent<RectTransform>();
        img = transform.Find("MplayerModel").GetComponent<Image>();
        playerAtk = GetComponent<MPlayerAtk>();
    }
    // Use this for initialization
    void Start()
    {
        // Scales the inspector speed once, so the default 8 becomes 4.8.
        speed = speed * 0.6f;
    }
    public void SetDir(MonDir d)
    {
        m_dir = d;
    }

    private void Update()
    {
        if (m_state == MMoveState.Walk)
        {
            // Each step is speed * 60 * deltaTime, so speed is units per 1/60 s; at 4.8 that is
            // 288 units per second whatever the frame rate.
            switch (m_dir)
            {
                case MonDir.Up://up
                    Vector3 tmpUp = transform.localPosition + new Vector3(0, 1, 0) * speed * 60 * Time.deltaTime;
                    playerAtk.shootPos.localPosition = new Vector3(0, 30, 0);

                    // Past the top edge plus half the model height, the player reappears with its
                    // centre half a height above zero, at the bottom.
                    if (tmpUp.y >= MonsterGameCtrl.instance.ScreenInfo.y + rectTrs.sizeDelta.y/2)
                    {
                        tmpUp.y = rectTrs.sizeDelta.y/2;
                    }
                    transform.localPosition = tmpUp;
                    break;
                case MonDir.Down:

                    Vector3 tmpDown = transform.localPosition + new Vector3(0, -1, 0) * speed * 60 * Time.deltaTime;
                    playerAtk.shootPos.localPosition = new Vector3(0, -30, 0);

                     // Below the bottom by half a height, the player wraps to a fixed y of 750
                     // minus half its height, not to ScreenInfo.y.
                     if (tmpDown.y <= -rectTrs.sizeDelta.y / 2)
                     {
                        tmpDown.y = 750 - rectTrs.sizeDelta.y/2;
                    }
                    transform.localPosition = tmpDown;

                    break;
                case MonDir.Left:
                    Vector3 tmpLeft = transform.localPosition + new Vector3(-1, 0, 0) * speed * 60 * Time.deltaTime;
                    playerAtk.shootPos.localPosition = new Vector3(30, 0, 0);

                    // The horizontal wrap uses a fixed 50-unit margin instead of the model width:
                    // past x = -50 the player jumps to ScreenInfo.x + 50.
                    if (tmpLeft.x < -50)
                    {
                        tmpLeft.x = MonsterGameCtrl.instance.ScreenInfo.x + 50;
                    }
                    transform.localPosition = tmpLeft;
                    // A 180° turn about Y mirrors the sprite to face left; the HP slider's world
                    // rotation is reset so the bar is not mirrored with it.
                    img.transform.eulerAngles = new Vector3(0, 180, 0);
                    hpSlider.transform.eulerAngles = new Vector3(0, 0, 0);
                    break;
                case MonDir.Right:

                    Vector3 tmpRight = transform.localPosition + new Vector3(1, 0, 0) * speed * 60 * Time.deltaTime;
                    playerAtk.shootPos.localPosition = new Vector3(30, 0, 0);

                    if (tmpRight.x > MonsterGameCtrl.instance.ScreenInfo.x + 50)
                    {
                        tmpRight.x = -50;
                    }
                    transform.localPosition = tmpRight;
                    img.transform.eulerAngles = new Vector3(0, 0, 0);
                    hpSlider.transform.eulerAngles = new Vector3(0, 0, 0);
                    break;
            }
        }
    }
}
