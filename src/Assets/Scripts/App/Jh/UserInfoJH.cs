/*
 * Keeps per-session player data as static collections that any code can read or write without an
 * instance: monsters, skills, items, friends, VIP levels and similar lookups, plus a table of stat
 * labels. restart clears most of these collections between sessions, while addSkillCanShu fills
 * the label table once.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class UserInfoJH
{
    public static string userExploreMapInfo = "0";
    public static Dictionary<string, Monsters> userMonsters = new Dictionary<string, Monsters>();
    public static Dictionary<string, SkilsData> Skills = new Dictionary<string, SkilsData>();
    public static Dictionary<string, string> AllWuPinIconIds = new Dictionary<string, string>();
    public static Dictionary<string, Dictionary<string, string>> XingGes = new Dictionary<string, Dictionary<string, string>>();
    public static Dictionary<string, WupinData> userWupinList = new Dictionary<string, WupinData>();
    public static Dictionary<string, FriendInfo> friends = new Dictionary<string, FriendInfo>();
    public static Dictionary<int, VipLvInfo> vipLvInfos = new Dictionary<int, VipLvInfo>();
    public static Dictionary<string, int> userStarInfo = new Dictionary<string, int>();
    /// <summary>
    /// The default holds seven "0" values, each followed by a slash.
    /// </summary>
    public static string userLevelDiffculty = "0/0/0/0/0/0/0/";

    public static Dictionary<int, int> mingWangNeed = new Dictionary<int, int>();

    public static Dictionary<string, string> allSkillCanshu = new Dictionary<string, string>();

    public static bool canFirendPk = true;
    /// <summary>
    /// Filling only when the table is empty keeps repeated calls from hitting the exception
    /// Dictionary.Add throws on a duplicate key; the first call adds 26 entries and later calls do
    /// nothing.
    /// </summary>
    public static void addSkillCanShu()
    {
        if (allSkillCanshu.Count == 0)
        {
            allSkillCanshu.Add("akJhValue", "悟性");
            allSkillCanshu.Add("baoji", "暴擊");
            allSkillCanshu.Add("baojish", "暴擊傷害");
            allSkillCanshu.Add("CSAttact", "初始攻擊力");
            allSkillCanshu.Add("CSfakang", "初始法抗");
            allSkillCanshu.Add("CShuJia", "初始護甲");
            allSkillCanshu.Add("CSmofa", "初始魔法");
            allSkillCanshu.Add("CSshengming", "初始生命");
            allSkillCanshu.Add("CSteGong", "初始特攻");
            allSkillCanshu.Add("jh", "當前進化值");
            allSkillCanshu.Add("jilv", "額外技能觸發幾率");
            allSkillCanshu.Add("level", "等級");
            allSkillCanshu.Add("liliang", "力量");
            allSkillCanshu.Add("lingQi", "靈氣");
            allSkillCanshu.Add("minjie", "敏捷");
            allSkillCanshu.Add("mofa", "魔法");
            allSkillCanshu.Add("moli", "魔力");
            allSkillCanshu.Add("sAttack", "攻擊");
            allSkillCanshu.Add("sFakang", "法抗");
            allSkillCanshu.Add("shengming", "生命");
            allSkillCanshu.Add("sHujia", "護甲");
            allSkillCanshu.Add("speed", "速度");
            allSkillCanshu.Add("teGong", "特攻");
            allSkillCanshu.Add("xixue", "吸血");
            allSkillCanshu.Add("shJieGuo", "傷害結果");
            allSkillCanshu.Add("shJianMain", "傷害減免");
        }
    }
    public static JsonData ShuLianDus;
    //清空容器里面的数据
    public static void restart()
    {
        canFirendPk = true;
        vipLvInfos.Clear();
        XingGes.Clear();
        AllWuPinIconIds.Clear();
        friends.Clear();
        userMonsters.Clear();
        Skills.Clear();
        userWupinList.Clear();
    }
}
