/*
 * Fills a monster detail panel from a JSON record: stats become labeled text, the model and
 * zhongzu sprites are loaded, and up to ten skill slots get icons and ids. setData relies on Awake
 * having cached each slot's components from the first ten children of sksParent.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;


public class PKMonsterDescript : MonoBehaviour {


    public Image model;
    public Image zhongzu;

    public Text xixue;
    public Text lingqi;
    public Text tegong;

    public Text nameTxt;

    public Text lv;
    public Text liliang;
    public Text moli;
    public Text minjie;
    public Text attack;
    public Text hp;
    public Text mp;
    public Text hujia;
    public Text fakang;
    public Text speed;
    public Text baoji;
    public Text jh;
    public Text baoshang;

    public Transform sksParent;
    public Sprite defaultSkIcon;

    PKCanMoInfoDown[] pkDwons = new PKCanMoInfoDown[10];
    Image[] skViews = new Image[10];

    // 初始化技能位置
    void Awake(){
        for (int i = 0; i < 10; i++)
        {
            // The icon is the first child of each slot. sksParent needs at least ten children, or
            // GetChild throws.
            skViews[i] = sksParent.GetChild(i).GetChild(0).GetComponent<Image>();
            pkDwons[i] = sksParent.GetChild(i).GetComponent<PKCanMoInfoDown>();
        }
    }



    public void setData(JsonData jd) {
        if (jd["isBY"].ToString() == "1")
        {
            lv.transform.GetChild(0).gameObject.SetActive(true);
            JhDataInfo.setByColor(jd["byColor"].ToString(), model);
        }
        else
        {
            // The marker is hidden and the material cleared, so coloring from a previously shown
            // record does not carry over.
            lv.transform.GetChild(0).gameObject.SetActive(false);
            model.material = null;
        }

        lv.text = "Lv "+jd["level"].ToString();
        liliang.text = "力量:" + jd["liliang"].ToString();
        moli.text = "魔力:" + jd["moli"].ToString();
        minjie.text = "敏捷:" + jd["minjie"].ToString();
        attack.text = "攻擊:" + jd["sAttack"].ToString();
        hp.text = "生命:" + jd["shengming"].ToString();
        mp.text = "魔法:" + jd["mofa"].ToString();
        hujia.text = "護甲:" + jd["sHujia"].ToString();
        fakang.text = "法抗:" + jd["sFakang"].ToString();
        speed.text = "速度:" + jd["speed"].ToString();
        baoji.text = "暴擊:" + jd["baoji"].ToString()+"%";
        jh.text = "悟性:" + jd["akJhValue"].ToString();
        lingqi.text = "靈氣:" + jd["lingQi"].ToString();
        tegong.text = "特攻:" + jd["teGong"].ToString();
        baoshang.text = "暴傷:" + jd["baojish"].ToString();
        // Parsed with the invariant culture so the decimal point is read the same in every locale;
        // for example, "0.5" shows as "50%".
        xixue.text = "吸血:" + (float.Parse(jd["xixue"].ToString(), System.Globalization.CultureInfo.InvariantCulture)*100)+"%";

        model.overrideSprite = JhUtils.getMonseterModel(jd["mid"].ToString());
        model.SetNativeSize();
        // Scales the native size to 80%, so a 200x100 sprite becomes 160x80.
        model.rectTransform.sizeDelta = model.rectTransform.sizeDelta * 0.8f;
        zhongzu.overrideSprite = Resources.Load<Sprite>("zhongzu/"+JhDataInfo.getZhongzu(jd["zhongzu"].ToString()));
        // Splits on '|', and element 0 is skipped below. For example, "x|12|-7" puts skills 12 and
        // 7 in slots 0 and 1.
        string[] skillsVacation = jd["Skills"].ToString().Split('|');

        nameTxt.text = jd["name"]+"  <color=red>"+JhDataInfo.getPingJia(float.Parse(jd["pingJia"].ToString(), System.Globalization.CultureInfo.InvariantCulture))+"</color>";

        // Resets every slot first, so slots past the new skill count don't keep a previous
        // record's icons.
        for (int i = 0; i < 10; i++)
        {
            skViews[i].overrideSprite = defaultSkIcon;
            pkDwons[i].skid = null;
        }
    
        if(skillsVacation.Length>1){
           
            for (int i = 1; i < skillsVacation.Length; i++)
            {
                // Only ten slots exist, so later entries are ignored.
                if (i <= 10)
                {
                    int skid = int.Parse(skillsVacation[i]);
                    if (skid < 0)
                    {
                        // Negative ids are shown by their absolute value.
                        skid *= -1;
                    }
                    skViews[i-1].overrideSprite = JhUtils.getSkillIcon(skid.ToString());
                    pkDwons[i - 1].skid = skid+"";
                }
            }
        }
    }

}
