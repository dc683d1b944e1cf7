/*
 * Static lookup helpers for game display data. They cover race names, VIP progress, quality
 * colours, a proficiency tier capped by the player level shown in the UI, rating and equipment
 * grade labels, a hue-shifted material for images, and removal of a transform's children. The race
 * and rating dictionaries start empty and must be filled elsewhere before their getters are used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JhDataInfo
{
    public static Dictionary<string,string> zhongzuDic = new Dictionary<string,string> (); 
    
    public JhDataInfo ()
    {
    }

    public static string getZhongzu (string key)
    {
        // A missing key throws KeyNotFoundException rather than returning null.
        return zhongzuDic [key];
    }
    
    public static int getNextVipNum (int vipLv, int rmb)
    {
        // Returns 0 when vipLv is the last level in vipLvInfos or beyond it. Otherwise the result
        // is the next level's needRmb minus rmb. For example, if the next level needs 500 and rmb
        // is 320, the result is 180. The result goes negative if rmb already exceeds needRmb.
        if (vipLv >= UserInfoJH.vipLvInfos.Count - 1) {
            return 0;
        }
        
        VipLvInfo vli = UserInfoJH.vipLvInfos [vipLv + 1];
        
        return vli.needRmb - rmb;
    }
    
    private static readonly string[] PinZhiColors = new string[] {
        "FFFFFFFF",		//白色
        "00FF41FF",		//绿色
        "4593FFFF",		//兰色
        "FFED00FF", 	// 黄色
        "DE5AECFF", 	//紫色
        "FF6060FF"  	//红色
    };

    public static string getMonsterAttColor (float pinzhi)
    {
        // Thresholds sit halfway between whole quality values, so 2.0 gives index 1 and 3.7 gives
        // index 3. Any value of 6 or more gives the last colour.
        if (pinzhi < 1.5f) {
            return PinZhiColors [0];
        } else if (pinzhi < 2.5f) {
            return PinZhiColors [1];
        } else if (pinzhi < 3.5) {
            return PinZhiColors [2];
        } else if (pinzhi < 4.5) {
            return PinZhiColors [3];
        } else if (pinzhi < 6f) {
            return PinZhiColors [4];
        } else {
            return PinZhiColors [5];
        }
    
    }

    public static int[] shulianLevels = new int[] {
	    60,188,488,1500,3000,5000,8000,12000,18000,25000,32000,40000,50000,60000, //1-14
	    70000,80000,90000,100000,110000,120000,130000,140000,155000,170000,190000,210000,230000,255000,280000,310000,350000//15-31
	};

    public static int getShuLianLevel (int num)
    {
        int result = 0;
        for (int i = 0; i < shulianLevels.Length; i ++) {
            result = i;
            // The cap is the player level parsed from UI text, divided by 2 with integer division,
            // plus 1. With level "10" the cap is 6. A num of 200 passes 60 and 188 and stops at
            // index 2, which is below the cap.
            if (result >= int.Parse (AppGlobal.UM.level.text) / 2 + 1) {
                UnityEngine.Debug.LogError ("食物鏈上限");
                return result;
            }
            if (num < shulianLevels [i]) {
                return result;
            }
        }
         
        return result;
    }

    public static void setByColor (string color16, Image model)
    {

        Material m = Resources.Load<Material> ("jhShader/yixing");
        model.material = new Material (m);
        // color16 is parsed as a decimal integer and becomes the shader's _Hue value. Each call
        // creates a new material copy.
        model.material.SetInt ("_Hue", int.Parse (color16));
    }

    public static Dictionary<int,string> PingJia = new Dictionary<int, string> ();

    public static string getPingJia (float pj)
    {
        // Returns the value of the first key, in dictionary enumeration order, that is greater
        // than pj. If no key is greater, it returns "SSS".
        foreach (int sAdd in PingJia.Keys) {
            if (pj < sAdd) {
                return PingJia [sAdd];
            }

        }
        return "SSS";
    }

    static string[] zhuangBeiPinJis = new string[]{ "C", "B", "A", "S", "SS", "SSS", "傳說" };

    public static string getZhuangBeiPinJi (int lv)
    {
        if (lv > 50) {
            return "神秘";
        }      

        if (lv > 30) {
            return "傳說";
        }


        if (lv > 20) {
            return "史詩";
        }

        if (lv > 6) {
            return "稀有";
        }
        // Only levels 1 to 6 reach this array lookup, mapping to indexes 0 to 5. A level of 0 or
        // below throws.
        return zhuangBeiPinJis [lv - 1];
    }

    public static void clearAllGm (UnityEngine.Transform needClearParent)
    {
        for (int i = 0; i < needClearParent.childCount; i ++) {
            // Object.Destroy takes effect at the end of the frame, so childCount and child indexes
            // stay stable while this loop runs.
            UnityEngine.Object.Destroy (needClearParent.GetChild (i).gameObject);
        }
    }
}
