/*
 * Manages the grid of PropItem slots. It puts gained props into the slot that already holds that
 * id or else the first free one, forwards use requests by id, and saves and restores every slot as
 * a JSON array. Emptied slots are compacted toward the front, and the extra rows of five slots are
 * shown or hidden with the touch mask sized to match. The bar slides in and out with DOTween, and
 * isAnim blocks new taps until the current tween finishes.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;

public class UIMZGPropCtrl : MonoBehaviour
{
    public Transform propLine; //道具栏
    public Transform grid; //道具格子集合
    /// <summary>
    /// Filled in hierarchy order, including inactive slots; that order decides fill order, save
    /// order and row grouping.
    /// </summary>
    private PropItem[] propItems; //道具集
    public Transform btTip;

    public GameObject clickMask;
    public Transform beiBaoTf;
    public RectTransform touchMask;

    private bool isOpenPorp;
    private bool isAnim;
    public UnityAction afterOpen;
    
    private void Awake()
    {
        propItems = grid.GetComponentsInChildren<PropItem>(true);
        initUI();
    }

    /// <summary>
    ///     初始化UI
    /// </summary>
    private void initUI()
    {
        foreach (PropItem pI in propItems) pI.updateUI();
    }

    /// <summary>
    ///     获得道具
    /// </summary>
    /// <param name="wpid"></param>
    /// <param name="count"></param>
    public PropItem gainWp(string wpid, int count)
    {
        if (string.IsNullOrEmpty(wpid)) return null;

        // A slot already holding the id is tried first, and if it refuses, no other slot is tried.
        // Otherwise the first slot that accepts, which is a free one, takes the prop; null means
        // nothing was added.
        PropItem c = containWpid(wpid);
        if (c != null)
        {
            if (c.addWpid(wpid, count))
            {
                UpdateLength();
                return c;
            }
        }
        else
        {
            foreach (PropItem pI in propItems)
                if (pI.addWpid(wpid, count))
                {
                    UpdateLength();
                    return pI;
                }
        }
        return null;
    }

    /// <summary>
    ///     是否包含wpid
    /// </summary>
    /// <param name="wpid"></param>
    /// <returns></returns>
    public PropItem containWpid(string wpid)
    {
        if (string.IsNullOrEmpty(wpid)) return null;
        foreach (PropItem pI in propItems)
            if (pI.wpid == wpid)
                return pI;
        return null;
    }

    /// <summary>
    ///     使用道具
    /// </summary>
    /// <param name="wpid"></param>
    public void userWp(string wpid)
    {
        // Only the first slot with the id is used, and useWp(1) still goes through the confirm
        // dialog.
        if (string.IsNullOrEmpty(wpid)) return;
        foreach (PropItem pI in propItems)
            if (pI.wpid == wpid)
            {
                pI.useWp(1);
                return;
            }
    }

    /// <summary>
    ///     展开折叠道具栏
    /// </summary>
    public void SetPropLine()
    {
        // Closing slides to local x 1000 and leaves clickMask active. Opening slides to 150, then
        // runs afterOpen once, clears it and hides clickMask.
        if (isOpenPorp)
        {
            if (isAnim) return;
            isAnim = true;
            clickMask.SetActive(true);
            propLine.DOLocalMoveX(1000, 0.3f).SetEase(Ease.InSine).OnComplete(delegate
            {
                isOpenPorp = false;
                isAnim = false;
            });
            btTip.localEulerAngles = Vector3.zero;
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_CLOSE, false);
        }
        else
        {
            if (isAnim) return;
            isAnim = true;

            clickMask.SetActive(true);
            propLine.DOLocalMoveX(150, 0.3f).SetEase(Ease.OutBack).OnComplete(delegate
            {
                isAnim = false;

                isOpenPorp = true;
                if (afterOpen!=null)
                {
                    afterOpen();
                    afterOpen = null;
                }
                clickMask.SetActive(false);
            });
            btTip.localEulerAngles = new Vector3(0, 180, 0);
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_CLOSE, false);
        }
    }
    #region 存储
    /// <summary>
    ///     获得所有道具的路径写成json
    /// </summary>
    public string getWpInfo()
    {
        // Every slot is written, including empty ones, so an entry's array index is its slot
        // index, which loadJson depends on.
        JsonData rootJd = new JsonData();
        foreach (PropItem pI in propItems)
        {
            JsonData jd = new JsonData();
            jd["wpid"] = pI.wpid;
            jd["count"] = pI.count;
            rootJd.Add(jd);
        }
        return rootJd.ToJson();
    }

    /// <summary>
    ///     加载道具
    /// </summary>
    /// <param name="playerWps"></param>
    public void loadJson(string playerWps)
    {
        if (propItems == null) propItems = grid.GetComponentsInChildren<PropItem>(true);
        var jd = JHJsonUtils.getJson(playerWps);
        // Entry i is written into slot i, so the JSON must not hold more entries than there are
        // slots. Row visibility is not recalculated here.
        for (var i = 0; i < jd.Count; i++)
        {
            var jdi = jd[i];
            var item = propItems[i];
            item.wpid = JHJsonUtils.optionString(jdi, "wpid");
            item.count = JHJsonUtils.optionString(jdi, "count");
            item.updateUI();
        }
    }

    /// <summary>
    ///     整理道具
    /// </summary>
    public void updateOrder()
    {
        // Each empty slot i pulls in the first usable later slot, and the inner loop stops once i
        // is filled. Tracing [empty, A, empty, B] gives [A, B, empty, empty].
        for (var i = 0; i < propItems.Length - 1; i++)
        {
            for (var j = i + 1; j < propItems.Length; j++)
            {
                var iI = propItems[i];
                var jI = propItems[j];
                if (iI.canUse())
                    break;
                if (jI.canUse())
                {
                    iI.wpid = jI.wpid;
                    iI.count = jI.count;
                    jI.wpid = string.Empty;
                    jI.count = "0";
                    iI.updateUI();
                    jI.updateUI();
                }
            }
        }
        UpdateLength();
    }

    /// <summary>
    /// The first five slots are never toggled here. (usable−1)/5 gives the number of extra rows: 7
    /// usable gives 1, showing slots 5–9 with mask height 250. 12 gives 2, showing slots up to 14
    /// with height 375. 16–20 give 3, showing all slots with height 500. 0–5 usable hide every
    /// extra slot and keep the height at 125.
    /// </summary>
    private void UpdateLength()
    {
        if (count() == 0)
        {
            touchMask.sizeDelta = new Vector2(722, 125);
            for (int i = 5; i < propItems.Length; i++)
            {
                propItems[i].gameObject.SetActive(false);
            }
            return;
        }
        for (int i = 5; i < propItems.Length; i++)
        {
            if ((count() - 1) / 5 == 1)
            {
                if (i <= 9)
                {
                    propItems[i].gameObject.SetActive(true);
                }
                else
                {
                    propItems[i].gameObject.SetActive(false);
                }
            }
            else if ((count() - 1) / 5 == 2)
            {
                if (i <= 14)
                {
                    propItems[i].gameObject.SetActive(true);
                }
                else
                {
                    propItems[i].gameObject.SetActive(false);
                }
            }
            else if ((count() - 1) / 5 == 3)
            {
                propItems[i].gameObject.SetActive(true);
            }
            else
            {
                propItems[i].gameObject.SetActive(false);
            }
        }
        if ((count() - 1) / 5 == 1)
        {
            touchMask.sizeDelta = new Vector2(722, 250);
        }
        if ((count() - 1) / 5 == 2)
        {
            touchMask.sizeDelta = new Vector2(722, 375);
        }
        if ((count() - 1) / 5 == 3)
        {
            touchMask.sizeDelta = new Vector2(722, 500);
        }
        if ((count() - 1) / 5 == 0)
        {
            touchMask.sizeDelta = new Vector2(722, 125);
        }
    }

    /// <summary>
    /// Empties each slot through the encrypting setters and refreshes its icon and text; row
    /// visibility is left as it was.
    /// </summary>
    public void clearAllPropItems()
    {
        foreach (PropItem pI in propItems)
        {
            pI.wpid = string.Empty;
            pI.count = "0";
            pI.updateUI();
        }
    }
    #endregion

    #region 有用的道具的数量
    /// <summary>
    /// Counts the slots that pass canUse, and this value drives the row layout.
    /// </summary>
    private int count()
    {
        int j = 0;
        foreach (PropItem pI in propItems)
        {
            if (pI.canUse())
                j++;
        }
        return j;
    }
    #endregion
}
