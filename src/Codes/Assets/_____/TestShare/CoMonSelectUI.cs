/*
 * Shows the player's monsters, optionally only those of one kind, lets the player pick one, and
 * hands the picked user-monster id to a callback. showComSelectUI clears the selection, stores
 * both callbacks and calls refreshUI, which rebuilds one list item per matching monster. Clicking
 * an item highlights it, records selectId and fills the skill slots through ShowMonSkill. okClick
 * reports selectId, which is "-1" if nothing was picked, and leaves the panel open. noClick runs
 * the cancel callback and then passes the object to AppGlobal.UM.destroyGm.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
/// <summary>
/// 生物选择界面
/// </summary>
public class CoMonSelectUI : MonoBehaviour {
    public delegate void coMonSelcttOk(string id);
    public event coMonSelcttOk clickOk;
    public event UnityAction clickNo;
    public Text titleText;
    public PaiWeiModel seleItem;
    public Transform seleParent;
    Image currentMon;
    public Image SkillDescription;//技能说明
    public Sprite defaultSkIcon;
    public Image zhongzuIconView;
    public Transform skillParent;

    /// <summary>
    /// "-1" means no monster is picked; it is reset on every show so a pick from an earlier use is
    /// not reported.
    /// </summary>
    string selectId = "-1";
    string[] skillIds = new string[11];

    /// <summary>
    /// 显示生物选择界面
    /// </summary>
    /// <param name="ok">确认时候回调</param>
    /// <param name="no">取消按钮回调()</param>
    /// <param name="title">显示标题</param>
    /// <param name="mid">种类id,可以根据此id来筛选生物</param>
    public void showComSelectUI(coMonSelcttOk ok = null, UnityAction no = null, string title = "選擇生物", string mid = "-1")
    {
        selectId = "-1";
        titleText.text = title;
        // Plain assignment replaces any earlier subscribers, so only the callbacks from the latest
        // call fire.
        clickOk = ok;
        clickNo = no;
        refreshUI(mid);
    }
    public void okClick()
    {
        if (clickOk != null)
            clickOk(selectId);
    }
    public void noClick()
    {
        if (clickNo != null)
            clickNo();
        close();
    }
    public void close()
    {
        AppGlobal.UM.destroyGm(this.gameObject);
    }

    public void refreshUI(string mid)
    {
        // Unity's Destroy takes effect at the end of the frame, so childCount does not shrink
        // inside this loop and every old item is visited.
        for (int i = 0; i < seleParent.childCount; i++)
        {
            Destroy(seleParent.GetChild(i).gameObject);
        }
        foreach (Monsters mo in UserInfoJH.userMonsters.Values)
        {
            // A mid of "-1" turns filtering off; otherwise only monsters whose mid equals the
            // argument get an item.
            if(mid!="-1"&&mo.mid!=mid)
              continue;
            PaiWeiModel pm = Instantiate(seleItem);
            pm.transform.SetParent(seleParent, false);
            pm.modelButtn.image.overrideSprite = JhUtils.getMonseterIcon(mo.mid);
            if (mo.isBY == "1")
            {
                JhDataInfo.setByColor(mo.byColor, pm.modelButtn.image);
            }
            pm.moName.text = mo.name + "\n(評分:" + mo.pingJia + ")";
            pm.lv.text = "等\n級\n" + mo.level;
            // The click handler below captures usmid, pm and mo, so each item reports and shows
            // its own monster.
            string usmid = mo.userMoId;
            pm.modelButtn.onClick.AddListener(() =>
            {
                // Only one highlight is visible at a time, so the previous item's shadow is hidden
                // first.
                if (currentMon!=null)
                {
                    currentMon.gameObject.SetActive(false);
                }
                currentMon = pm.shadow;
                pm.shadow.gameObject.SetActive(true);
                selectId = usmid;
                
                ShowMonSkill(mo.Skills);
            });
        }
    }
    /// <summary>
    /// 显示生物技能
    /// </summary>
    /// <param name="monSk"></param>
    void ShowMonSkill(string monSk)
    {
        // Element 0 of the split is skipped and elements 1 to 10 fill slots 0 to 9; for example
        // "x|a|b" puts a in slot 0 and b in slot 1.
        string[] sks = monSk.Split('|');

        // Every slot is reset first so that skills from the previously picked monster do not stay
        // visible.
        for (int s = 0; s < skillParent.childCount; s++)
        {
            skillParent.GetChild(s).Find("Image").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
            skillParent.GetChild(s).Find("Image").GetComponent<PKCanMoInfoDown>().skid = null;
            skillIds[s] = string.Empty;
        }
        if (sks.Length > 1)
        {
            for (int j = 1; j < sks.Length; j++)
            {
                // j < 11 caps the display at ten skills, and any further entries are ignored.
                if (j < 11)
                {
                    skillParent.GetChild(j - 1).Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(sks[j]);
                    skillParent.GetChild(j - 1).Find("Image").GetComponent<PKCanMoInfoDown>().skid = sks[j];
                    skillIds[j - 1] =sks[j];
                }
            }
        }
    }
}
