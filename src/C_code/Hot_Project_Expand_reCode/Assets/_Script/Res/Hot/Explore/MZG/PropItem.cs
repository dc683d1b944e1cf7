/*
 * Keeps one inventory slot, holding a prop id and a quantity that exist in its fields only in
 * encrypted form and are decrypted on every read. A click runs itemClick, which refuses during a
 * special animation or a battle and then calls useWp. useWp checks the slot, looks up the prop's
 * PropInfo and opens a dialog through PropUseOrNot. That dialog either runs an immediate action or
 * hands a direction to one of the directional callbacks (knife, compass, hammer). Use, discard and
 * ExternalUse all change the quantity through addCount, which refreshes the slot and, when the
 * count reaches zero, asks the prop controller to compact the slots.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PropItem : MonoBehaviour
{
    public Image wpImg;
    public Text num_text;

    /// <summary>
    /// Encrypted text of the quantity; read and write it through count so that it is encrypted and
    /// decrypted consistently.
    /// </summary>
    public string _count;//道具数量
    public string _wpid;//道具id

    private static System.Collections.Generic.Dictionary<string, int> MoveProgressDic;//道具id,进度限制
    /// <summary>
    /// An empty backing field reads as "0" and a null assignment is ignored, so callers never get a
    /// null quantity back.
    /// </summary>
    public string count//道具数量
    {
        get
        {
            if (string.IsNullOrEmpty(_count)) return "0";
            return JHCodeUtil.Decrypt(_count, "YOUR_ENCRYPTION_KEY");
        }
        set
        {
            if (value == null) return;
            _count = JHCodeUtil.Encrypt(value, "YOUR_ENCRYPTION_KEY");
        }
    }

    /// <summary>
    /// Uses the parent's sibling position, so the slot's order in the grid comes from its
    /// container, not from this object.
    /// </summary>
    public int index
    {
        get { return transform.parent.GetSiblingIndex(); }
    }
    /// <summary>
    /// An empty backing field reads as string.Empty, which canUse and addWpid treat as a free slot;
    /// null assignments are ignored.
    /// </summary>
    public string wpid//道具id
    {
        get
        {
            if (string.IsNullOrEmpty(_wpid)) return string.Empty;
            return JHCodeUtil.Decrypt(_wpid, "YOUR_ENCRYPTION_KEY");
        }

        set
        {
            if (value == null) return;
            _wpid = JHCodeUtil.Encrypt(value, "YOUR_ENCRYPTION_KEY");
        }
    }

    /// <summary>
    ///     道具点击事件
    /// </summary>
    public void itemClick()
    {
        //点击音效
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_OPEN);
        // The animation check runs before the battle check, so only one message appears, and in
        // either case the prop is not used.
        if (playerMzgMove.instance.isAni)
        {
            Explore.Instance.EMR.showMessage("特殊運動中無法使用道具");
            return;
        }
        if (playerMzgMove.instance.isPking)
        {
            Explore.Instance.EMR.showMessage("戰斗中無法使用道具");
            return;
        }

        Debug.Log("使用道具" + wpid);

        useWp();
    }

    /// <summary>
    ///     是否能使用
    /// </summary>
    /// <returns></returns>
    public bool canUse()
    {
        // A slot is usable only when both the id and the count parse as positive integers, e.g. id
        // "3" with count "0" is false. A non-numeric value makes int.Parse throw, which is caught
        // and also yields false.
        if (string.IsNullOrEmpty(wpid)||string.IsNullOrEmpty(count)) return false;
        try
        {
            int pId = int.Parse(wpid);
            int pCount = int.Parse(count);
            if (pId <= 0 || pCount <= 0)
            {
                Debug.Log("道具id" + pId + "  道具數量" + pCount);
                return false;
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }

        return true;
    }

    /// <summary>
    ///     使用道具
    /// </summary>
    /// <param name="user_count"></param>
    public void useWp(int user_count = 1)
    {
        // Every use starts with canUse and the PropInfo lookup, so an empty slot or an unknown id
        // never reaches the switch.
        if (!canUse())
        {
             AppGlobal.UM.messageRect.showMessage("沒有物品可以使用");
            return;
        }
        var pb = Explore.Instance.getPropInfo(wpid);
        if (pb == null)
        {
            Explore.Instance.EMR.showMessage("一個不存在的ID" + wpid);
            return;
        }

        // The switch compares the decrypted id string, and any id without a case does nothing.
        switch (wpid)
        {
            
            case "1"://生命药水，只能在使用时使用，且瞬发的道具
            case "2"://魔法药水。只能在使用时使用，且瞬发的道具。
                // A potion is refused when the current value is 99 or more; getValueByStr turns an
                // unparsable value into 0, so a bad value never blocks the potion.
                if (wpid == "1")
                {
                    if (playerMzgInfo.getValueByStr(Explore.Instance.playerInfo.Hp) >= 99)
                    {
                        Explore.Instance.EMR.showMessage("你現在生命足夠，不需要使用紅藥水");
                        return;
                    }
                }
                else
                {
                    if (playerMzgInfo.getValueByStr(Explore.Instance.playerInfo.Mp) >= 99)
                    {
                        Explore.Instance.EMR.showMessage("你現在魔法足夠，不需要使用藍藥水");
                        return;
                    }
                }
                // Runs only when the dialog confirms. The count is deducted first and the effect
                // is applied only if addCount accepts it, e.g. count 1 with user_count 1 drops to
                // 0 and still heals.
                Action fun1 = delegate ()
                {
                    if (addCount(user_count * (-1))) 
                    {
                        Explore.Instance.mapInfo.ShowEffect(pb.eff, playerMzgMove.instance.transform);
                        // int.Parse throws if the prop's hp or mp value is not numeric, and that
                        // happens after the count was already deducted.
                        int hpSum = int.Parse(pb.getHp()),
                            ltSum = int.Parse(pb.getMp());
                        Debug.Log("加血"+ hpSum+"加藍"+ ltSum);
                        if (hpSum > 0)  AppGlobal.UM.playAudio(Explore.Instance.hpAudio);
                        if (ltSum > 0) AppGlobal.UM.playAudio(Explore.Instance.mpAudio);
                        Explore.Instance.addHp(hpSum);//加血
                        Explore.Instance.addMp(ltSum);//加蓝
                        AppGlobal.UM.playAudio(Explore.Instance.hpAudio);
                    }
                };
                PropUseOrNot(pb, null, fun1);
                break;
            case "3"://单向轮刀
                {
                    // lastIndex == -1 is the condition for "not walking"; otherwise the knife is
                    // refused. The dialog later supplies the direction to getKinfeCall.
                    if (playerMzgMove.instance.lastIndex == -1)
                    {
                        PropUseOrNot(pb, getKinfeCall, null);
                    }
                    else
                    {
                        AppGlobal.UM.messageRect.showMessage("行走中無法使用該道具!");
                    }
                }
                break;
            case "4": //变向罗盘
                {
                    if (playerMzgMove.instance.lastIndex == -1)
                    {
                        PropUseOrNot(pb, getChangeTileCall, null);
                    }
                    else
                    {
                        AppGlobal.UM.messageRect.showMessage("行走中無法使用該道具!");
                    }
                }
                break;
            case "5"://钥匙
            case "6"://石板
            case "8"://向导
                {
                    // For keys, slabs and guides the confirm action only shows a message, so the
                    // dialog is useful only for discarding, and PropUseOrNot still refuses to
                    // discard the key.
                    Action fun5 = delegate ()
                    {
                        Explore.Instance.EMR.showMessage("該物品無法主動使用");
                    };
                    PropUseOrNot(pb, null,fun5);
                }
                break;
            case "7"://毁石锤
                {
                    if (playerMzgMove.instance.lastIndex == -1)
                    {
                        PropUseOrNot(pb, getDesStoneCall, null);
                    }
                    else
                    {
                        AppGlobal.UM.messageRect.showMessage("行走中無法使用該道具!");
                    }
                }
                break;
                default:
                break;
        }
    }

    /// <summary>
    /// 轮刀
    /// </summary>
    /// <param name="dir"></param>
    private void getKinfeCall(int dir)
    {
        // Targets the adjacent cell in the chosen direction. The monster is killed and one knife
        // is consumed only if a MonEvent sits there and no battle is running; otherwise the prop's
        // exception text is shown and the count is kept.
        int index = UsePropDir(dir);
        MonEvent monEvent = Explore.Instance.mapInfo.getCanKillMons(index) as MonEvent;
        PropInfo p = Explore.Instance.getPropInfo(wpid);
        if (monEvent != null && !playerMzgMove.instance.isPking)
        {
            monEvent.KillMon(0.4f);
            Explore.Instance.mapInfo.ShowEffect(p.eff, monEvent.transform);
            Explore.Instance.mapInfo.RockObject(monEvent.transform);
            AppGlobal.UM.playAudio(Explore.Instance.attackAudio);
            addCount(-1);
        }
        else
        {
            Explore.Instance.EMR.showMessage(p.exception);
        }
    }
    /// <summary>
    /// 变向罗盘
    /// </summary>
    /// <param name="dir"></param>
    public void getChangeTileCall(int dir)
    {
        int index = UsePropDir(dir);
        PropInfo p = Explore.Instance.getPropInfo(wpid);
        // The count is deducted before the tile is turned, and only when isCanChange accepts the
        // target index.
        if (Explore.Instance.mapInfo.isCanChange(index))
        {
            addCount(-1);
            Explore.Instance.mapInfo.changeIndex(index);
        }
        else
        {
            Explore.Instance.EMR.showMessage(p.exception);
        }
    }

    /// <summary>
    /// 毁石锤才做
    /// </summary>
    /// <param name="dir"></param>
    public void getDesStoneCall(int dir)
    {
        int index = UsePropDir(dir);
        PropInfo p = Explore.Instance.getPropInfo(wpid);
        // haveDesStone yields the stone's image on the target cell. Destroying that image removes
        // the stone, and one hammer is consumed only in that case.
        UiImageCrl img = Explore.Instance.mapInfo.haveDesStone(index);
        if (img != null)
        {
            Explore.Instance.mapInfo.ShowEffect("digging", img.transform.parent);
            GameObject.Destroy(img.gameObject);
            addCount(-1);
            AppGlobal.UM.playAudio(Explore.Instance.stoneBroken);
        }
        else
        {
            Explore.Instance.EMR.showMessage(p.exception);
        }
    }
    /// <summary>
    /// 外部强制使用道具
    /// </summary>
    /// <param name="num"></param>
    public void ExternalUse(int num)
    {
        // Consumes without any dialog. If num exceeds the count, addCount leaves it unchanged, and
        // its false result is ignored here.
        addCount(-num);
    }
    #region 私有方法
    /// <summary>
    /// 获取需要使用的索引
    /// </summary>
    /// <returns></returns>
    private int UsePropDir(int dir)
    {
        // Maps 0 up, 1 right, 2 down, 3 left onto a row-major cell index. With the player at 12
        // and map_Col 5, up is 7, right 13, down 17 and left 11; any other dir returns -1.
        int index = -1;
        switch (dir)
        {
            case 0:
                Debug.Log("SHANG!");
                index = playerMzgMove.instance.getIndex() - Explore.Instance.mapInfo.map_Col;
                break;
            case 1:
                Debug.Log("YOU!");
                index = playerMzgMove.instance.getIndex() + 1;
                break;
            case 2:
                Debug.Log("XIA!");
                index = playerMzgMove.instance.getIndex() + Explore.Instance.mapInfo.map_Col;
                break;
            case 3:
                Debug.Log("ZUO!");
                index = playerMzgMove.instance.getIndex() - 1;
                break;
        }
        return index;

    }

    /// <summary>
    /// 是否要使用道具
    /// </summary>
    /// <param name="pb"></param>
    private void PropUseOrNot(PropInfo pb, Action<int> act,Action sure2)
    {
        // The discard handler refuses for id "5" and otherwise asks for confirmation before
        // removing exactly one item.
        Action fun2 = delegate() {
            if (wpid == "5")
            {
                Explore.Instance.EMR.showMessage("鑰匙是重要道具不能丟棄");
                return;
            }
            Explore.getExdialogLayer(Explore.Instance.getUILayer()).showDialogYesOrNo("確定丟棄此道具？",delegate() {
                addCount(-1);
            },null,"丟棄","取消",wpid);
         };
         // Each caller passes either a direction action or a confirm action and leaves the other
         // null; the dialog also receives the discard handler and the id.
         Explore.getExdialogLayer(Explore.Instance.getUILayer()).showDialog(pb.des,act,sure2, fun2, wpid);
    }
    /// <summary>
    /// 更新UI
    /// </summary>
    public void updateUI()
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a late
        // refresh on a destroyed slot does nothing.
        if (this == null) return;
        if (canUse())//有就显示
        {
            // The icon is loaded from Resources under propImage using the id as the file name.
            wpImg.overrideSprite = Resources.Load<Sprite>("propImage/" + wpid);
            wpImg.SetNativeSize();
            num_text.text = count;
            if (!wpImg.gameObject.activeSelf) wpImg.gameObject.SetActive(true);
            if (!num_text.gameObject.activeSelf) num_text.gameObject.SetActive(true);
        }
        else//没有就隐藏
        {
            if (wpImg.gameObject.activeSelf) wpImg.gameObject.SetActive(false);
            if (num_text.gameObject.activeSelf) num_text.gameObject.SetActive(false);
            //数据回归初始化
            count = "0";
            wpid = string.Empty;
        }
    }
    /// <summary>
    /// 添加道具 如果不存在就添加 存在相同id就增加
    /// </summary>
    /// <param name="wpid"></param>
    /// <param name="c"></param>
    /// <returns></returns>
    public bool addWpid(string wpid, int c)
    {
        // Rejects an empty id or a non-positive amount. The slot accepts only when it is free or
        // already holds the same id: with "1"×2, addWpid("1",3) gives 5, while addWpid("2",1)
        // returns false.
        if (string.IsNullOrEmpty(wpid) || c <= 0)
        {
            return false;
        }
        if (string.IsNullOrEmpty(this.wpid) || this.wpid == wpid)
        {
            this.wpid = wpid;
            addCount(c);
            return true;
        }
        return false;
    }
    #endregion


    #region 数量增减
    /// <summary>
    /// A result below zero is rejected and the count is left unchanged. At exactly zero, updateUI
    /// clears the slot and updateOrder then pulls later props forward. int.Parse throws if the
    /// decrypted count is not numeric.
    /// </summary>
    private bool addCount(int num)
    {
        int old = int.Parse(count);
        old += num;
        if (old < 0) return false;
        count = old.ToString();
        updateUI();
        if (old == 0)
        {
            Explore.Instance.PropCtrl.updateOrder();
        }
        return true;
    }
    #endregion
}
