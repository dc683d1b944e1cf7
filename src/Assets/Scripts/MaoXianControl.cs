/*
 * Wires up the adventure level buttons and paints their progress once, in Awake. Buttons are found
 * under each chapter transform in lv by the child names "1" to "10", and each gets a global level
 * number. Clicking a button starts that level through the sibling LevelControl, sometimes after a
 * confirm dialog. Unlocked buttons and earned stars are then brightened from
 * AppGlobal.UM.maoxianLevel and UserInfoJH.userStarInfo. The selection marker moves to the current
 * level's button, and updateMinGame shows chapter extras once progress is far enough.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MaoXianControl : MonoBehaviour {
    public Transform[] lv;

    [HideInInspector]
    public List<Button> maoxians = new List<Button>();


    /// <summary>
    /// Resolved in Awake from the same GameObject; goLevel and selectEffGm both come from it.
    /// </summary>
    private LevelControl LC;
    private void Awake() {
        LC = GetComponent<LevelControl>();
        for (int i = 0; i < lv.Length; i++) {
            for (int j = 0; j < 10; j++) {
                // Global level number: chapter i, button j. For example, i=1 and j=2 give 13. It
                // is declared per iteration, so each listener keeps its own value.
                int ii = i * 10 + j + 1;
                Button bt = lv[i].Find((j + 1).ToString()).GetComponent<Button>();
                bt.onClick.AddListener(() => {
                    // The warning appears only for the current frontier level above 14, when the
                    // parsed level text is below ii/2. For example, with ii=20 and a level of 8
                    // (below 10), the dialog suggests (int)(20*0.6+1)=13.
                    if (AppGlobal.UM.maoxianLevel == ii && int.Parse(AppGlobal.UM.level.text) < ii / 2 && ii > 14) {
                        AppGlobal.UM.dialogisOK.openDialog("當前關卡為:" + ii + "  建議你的<color=yellow>食物鏈</color>達到【" + (int)((ii * 0.6f) + 1) + "】段再挑戰，確定繼續挑戰嗎？", "繼續挑戰", "提升食物鏈", () => {
                            LC.goLevel(ii);
                        }, goShiWuLian);
                    } else {

                        LC.goLevel(ii);
                    }


                });
                maoxians.Add(bt);
            }
        }

        for (int i = 0; i < maoxians.Count; i++) {
            // Buttons below maoxianLevel are treated as reached and turned white. Then the first N
            // Grade images are lit, where N is that level's star count.
            if (AppGlobal.UM.maoxianLevel > i) {
                maoxians[i].image.color = new Color(1f, 1f, 1f, 1f);
                if (UserInfoJH.userStarInfo.ContainsKey((i + 1).ToString())) {
                    Image[] maoXianImgs = maoxians[i].transform.Find("Grade").GetComponentsInChildren<Image>();

                    int k = 0;
                    while (k < UserInfoJH.userStarInfo[(i + 1).ToString()]) {
                        maoXianImgs[k].color = new Color(1f, 1f, 1f, 1f);
                        k++;
                    }
                }
            }
            // This runs once per button, but it only switches objects on, so repeated calls give
            // the same result.
            updateMinGame();
        }
        // The marker goes onto button index maoxianLevel-1; for example, 5 puts it on level 5.
        // Past the last button it is hidden instead.
        if ((AppGlobal.UM.maoxianLevel - 1) < maoxians.Count) {
            LC.selectEffGm.SetParent(maoxians[AppGlobal.UM.maoxianLevel - 1].transform, false);
            LC.selectEffGm.anchoredPosition = new Vector2(0f, 0f);
        } else {
            LC.selectEffGm.gameObject.SetActive(false);
        }
    }




    /// <summary>
    /// 前往食物链
    /// </summary>
    private void goShiWuLian() {
        AppGlobal.UM.newPlayerGuide.shiWuLianGo.SetActive(true);

    }




    /// <summary>
    /// 開啟小游戲
    /// </summary>

    public void updateMinGame() {
        // Shows each of the first three chapters' "gm" object once maoxianLevel passes 10, 20 or
        // 30. Nothing here hides them again.
        if (AppGlobal.UM.maoxianLevel > 10) {
            lv[0].Find("gm").gameObject.SetActive(true);
        }
        if (AppGlobal.UM.maoxianLevel > 20) {
            lv[1].Find("gm").gameObject.SetActive(true);
        }
        if (AppGlobal.UM.maoxianLevel > 30) {
            lv[2].Find("gm").gameObject.SetActive(true);
        }
    }

}
