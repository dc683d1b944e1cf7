/*
 * Shows a dialog for either an item or a monster, fills the matching panel from the arguments, and
 * sends the two button presses to callbacks supplied by the caller. openDialog has to run first.
 * It activates the object, picks the panel from the type string, resets the quantity box to "1"
 * and stores both callbacks. okClick passes the quantity text to the first callback and noClick
 * calls the second. Both then hide the dialog through AppGlobal.UM.setActiveForAnim.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class StoreDialog : MonoBehaviour
{
    public Image wpimg;
    public Text wpname;
    public Text wpdes;
    public Text wpgrade;
    public InputField inputNum;
    public Text wpType;
    public Text wpGold;


    public Text bt1Txt;
    public Text bt2Txt;



    public GameObject wpbg;
    public GameObject swbg;

    public Text liliangText;
    public Text moliText;
    public Text minjieText;

    public Text liaddText;
    public Text moaddText;
    public Text minaddText;

    public Image yixingImg;
    public Image modelImg;
    public Image zhongzuImg;
    public Image swshadow;
    public Text swname;
    public Text grade;
    public Text swlv;

    /// <summary>
    /// Skill icon slots on the monster panel, filled in order from the monster's skill list by
    /// openDialog.
    /// </summary>
    public List<PKCanMoInfoDown> skillDesDowns = new List<PKCanMoInfoDown>();

    /// <summary>
    /// Receives the raw text of the quantity box, without parsing it.
    /// </summary>
    public delegate void storeDialogDelegate(string count);
    public event storeDialogDelegate digClick;
    public event UnityAction cenClick;

    /// <summary>
    /// 打开对话框
    /// </summary>
    /// <param name="imgid">怪物或装备icon</param>
    /// <param name="name">怪物或装备名称</param>
    /// <param name="des">装备描述</param>
    /// <param name="grade">怪物等级 或 装备等级</param>
    /// <param name="wpType">装备类型</param>
    /// <param name="gold">钻金需要的价格</param>
    /// <param name="bt1name">第一个按钮名字</param>
    /// <param name="bt2name">第二个按钮名字</param>
    /// <param name="show">是否显示数量输入框</param>
    /// <param name="type">装备或怪物</param>
    /// <param name="m">怪物信息</param>
    /// <param name="result">第一个按钮回调</param>
    /// <param name="cancel">第二个按钮按钮回调</param>
    public void openDialog(string imgid, string name, string des, string grade, string wpType, string gold, string bt1name, string bt2name, bool show, string type,Monsters m, storeDialogDelegate result, UnityAction cancel = null)
    {
        gameObject.SetActive(true);
        if (show)
        {
            inputNum.gameObject.SetActive(true);
        }
        else
        {
            inputNum.gameObject.SetActive(false);
        }
        // A type other than "wupin" or "monster" leaves both panels as the previous call left
        // them, and only the button texts, quantity and callbacks change.
        if (type == "wupin")
        {
            wpbg.SetActive(true);
            swbg.SetActive(false);
            wpimg.overrideSprite = JhUtils.getWuPiIcon(imgid, false);
            wpname.text = name;
            wpdes.text = des;
            wpgrade.text = grade;
            this.wpType.text = wpType;
            wpGold.text = gold;
        }
        else if (type == "monster")
        {
            wpbg.SetActive(false);
            swbg.SetActive(true);
            modelImg.overrideSprite = JhUtils.getMonseterModel(imgid);
            modelImg.SetNativeSize();
            // The shadow reuses the model sprite, so it must be set after modelImg and resized
            // separately.
            swshadow.overrideSprite = modelImg.overrideSprite;
            swshadow.SetNativeSize();
            swname.text = name;
            this.grade.text = JhDataInfo.getPingJia(m.pingJia);
            swlv.text = "Lv " + m.level;
            zhongzuImg.overrideSprite = Resources.Load<Sprite>("zhongzu/" + m.zhongzu);
            // Any isBY value other than "0" applies the byColor tint and shows yixingImg.
            // Otherwise the material is cleared so a tint from an earlier monster does not remain.
            if (m.isBY != "0")
            {
                JhDataInfo.setByColor(m.byColor, modelImg);
                if (!yixingImg.gameObject.activeSelf)
                {
                    yixingImg.gameObject.SetActive(true);
                }
            }

            else
            {
                modelImg.material = null;
                if (yixingImg.gameObject.activeSelf)
                {
                    yixingImg.gameObject.SetActive(false);
                }
            }

            liliangText.text = "力量:" + m.liliang;
            moliText.text = "魔力:" + m.moli;
            minjieText.text = "敏捷:" + m.minjie;

            liaddText.text = "力量成長:" + m.liliangAdd;
            moaddText.text = "魔力成長:" + m.moliAdd;
            minaddText.text = "敏捷成長:" + m.minjieAdd;
            // Resets every slot first, so icons from an earlier monster with more skills do not
            // stay visible.
            for (int i = 0; i < skillDesDowns.Count; i++)
            {
                skillDesDowns[i].skid = null;
                skillDesDowns[i].transform.Find("Image").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
               
            }
            // The first '|' segment is skipped, and segments from index 1 fill slots from 0. For
            // example, "x|a|b" fills slots 0 and 1 with the skills keyed "a" and "b".
            string[] sks = m.Skills.Split('|');
            if (sks.Length > 1)
            {
                for (int i = 1; i < sks.Length; i++)
                {
                    // At most ten skills are shown, so skillDesDowns needs up to ten entries for
                    // long skill lists.
                    if (i > 10)
                        break;
                    skillDesDowns[i - 1].skid = UserInfoJH.Skills[sks[i]].id;
                    skillDesDowns[i - 1].transform.Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[sks[i]].id);
                }
            }
        }
        bt1Txt.text = bt1name;
        bt2Txt.text = bt2name;
        // The quantity is set back to 1 on every open, even when the box is hidden.
        inputNum.text = "1";
        // Plain assignment replaces any earlier handlers, so only the callbacks from the latest
        // open fire. cancel may be null.
        digClick = result;
        this.cenClick = cancel;

    }

    public void okClick()
    {
        if (digClick != null)
        {
            digClick(inputNum.text);
        }
        // The dialog hides whether or not a callback was set.
        AppGlobal.UM.setActiveForAnim(gameObject, false, 0, true, true);
    }
    public void noClick()
    {
        if (cenClick != null)
        {
            cenClick();
        }
        AppGlobal.UM.setActiveForAnim(gameObject, false, 0, true, true);
    }
}
