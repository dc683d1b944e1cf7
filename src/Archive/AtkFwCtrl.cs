/*
 * Shows a four-button direction picker at the player's position for a prop that needs a direction.
 * show stores the callback, loads the prop's sprite and maps the up, right, down and left buttons
 * to 0 to 3. Start switches map touch off, and choosing a direction or pressing close switches it
 * back on and destroys the picker.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 道具方向选择(单向轮刀/变向罗盘/毁石锤)
/// 在角色周围显示上右下左四个按钮，点选后把方向交给道具使用
/// 方向: 0上 1右 2下 3左 (同 PropItem.UsePropDir)
/// </summary>
public class AtkFwCtrl : MonoBehaviour {
    public Button upBt;
    public Button rightBt;
    public Button downBt;
    public Button leftBt;
    //取消
    public Button closeBt;
    //使用的道具图片
    public Image propImage;

    private Action<int> callBack;

    /// <summary>
    /// 显示方向选择
    /// </summary>
    /// <param name="a">选中方向后的回调</param>
    /// <param name="state">使用的道具id</param>
    public void show(Action<int> a, string state) {
        callBack = a;
        transform.position = playerMzgMove.instance.transform.position;
        propImage.overrideSprite = Resources.Load<Sprite>("propImage/" + state);
        propImage.SetNativeSize();
        upBt.onClick.AddListener(delegate () { choose(0); });
        rightBt.onClick.AddListener(delegate () { choose(1); });
        downBt.onClick.AddListener(delegate () { choose(2); });
        leftBt.onClick.AddListener(delegate () { choose(3); });
        closeBt.onClick.AddListener(close);
    }

    //对话框关闭时会打开点击，这里在下一帧再关掉，选完方向前角色不能走动
    void Start() {
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
    }

    private void choose(int dir) {
        AppGlobal.UM.playAudio(Explore.Instance.clickAudio, false);
        // The callback is copied before close clears the field, so it can still run after the
        // picker is gone and map touch is restored.
        Action<int> act = callBack;
        close();
        if (act != null) {
            act(dir);
        }
    }

    private void close() {
        callBack = null;
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
        Destroy(gameObject);
    }
}
