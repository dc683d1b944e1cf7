/*
 * Converts server JSON records into the monster, item, skill and xingGe tables held in static
 * UserInfoJH collections, and queries or formats those tables. getMonster does most of the work:
 * it reads raw fields, derives combat stats from level and primary stats, applies race and xingGe
 * modifiers, and then scores the result with getPkValue. The init*, add* and update* methods put
 * its output, or item objects, into UserInfoJH. initXingGe must run before any monster is built,
 * and initSkills must run before item skill text is formatted, because both tables are read by id
 * and throw on a missing key. Item stacks are keyed by their per-user id, while lookups by item
 * type scan every stack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using LitJson;
using System.Globalization;

public class JHDataTools
{


 
	    static Dictionary<string, int> scre;

	    /// <summary>
	    /// Adds one monster built by getMonster under its userMoId; Dictionary.Add throws
	    /// ArgumentException if that id is already present, whereas updateMonExp replaces.
	    /// </summary>
	    public static void addUsMonster (JsonData jd)
	    {
	        Monsters m = getMonster (jd);
	        UserInfoJH.userMonsters.Add (m.userMoId, m);
	    }

	    /// <summary>
	    /// Every key read directly must be present and parse, or the method throws; only canJPCount
	    /// and canJY tolerate a missing key, through optionInt. The steps run in dependency order:
	    /// primary stats are levelled first, derived stats read those levelled values, the race
	    /// bonus and xingGe modifiers then adjust the totals, and pkValue is computed last.
	    /// </summary>
	    public static Monsters getMonster (JsonData jd)
	    {
		        Monsters m = new Monsters ();
		        m.userMoId = jd ["id"].ToString ();

		        m.mid = jd ["mid"].ToString ();
		        m.name = jd ["name"].ToString ();
		        m.liliang = int.Parse (jd ["liliang"].ToString ());
		        m.minjie = int.Parse (jd ["minjie"].ToString ());

		        m.sAttack = int.Parse (jd ["sAttack"].ToString ());
		        m.sHujia = int.Parse (jd ["sHujia"].ToString ());
		        m.sFakang = int.Parse (jd ["sFakang"].ToString ());
		        m.Skills = jd ["Skills"].ToString ();

		        // Growth rates parse with the invariant culture, so "0.5" reads the same on
		        // devices whose locale uses a comma decimal separator.
		        m.liliangAdd = float.Parse (jd ["liliangAdd"].ToString (), CultureInfo.InvariantCulture);
		        m.minjieAdd = float.Parse (jd ["minjieAdd"].ToString (), CultureInfo.InvariantCulture);
                 
		        m.moli = int.Parse (jd ["moli"].ToString ());
		        m.moliAdd = float.Parse (jd ["moliAdd"].ToString (), CultureInfo.InvariantCulture);

		        m.speed = int.Parse (jd ["speed"].ToString ());
		        m.zhongzu = JhDataInfo.getZhongzu (jd ["zhongzu"].ToString ());
		        m.level = int.Parse (jd ["level"].ToString ());
		        m.byColor = jd ["byColor"].ToString ();
		        m.shengming = int.Parse (jd ["shengming"].ToString ());
		        m.exp = int.Parse (jd ["exp"].ToString ());
		        m.needExp = int.Parse (jd ["needExp"].ToString ());
		        m.mofa = int.Parse (jd ["mofa"].ToString ());
		        m.isBY = jd ["isBY"].ToString ();
		        m.baoji = int.Parse (jd ["baoji"].ToString ());
		        m.pkPostion = int.Parse (jd ["pkPostion"].ToString ());
		        m.lingQi = int.Parse (jd ["lingQi"].ToString ());
		        m.teGong = int.Parse (jd ["teGong"].ToString ());
		        m.huiGen = int.Parse (jd ["huiGen"].ToString ());
		        m.akJhValue = int.Parse (jd ["akJhValue"].ToString ());
		        m.xingGeId = jd ["xingGeId"].ToString ();
		        m.pingJia = float.Parse (jd ["pingJia"].ToString (), CultureInfo.InvariantCulture);
		        m.czLv = float.Parse (jd ["czLv"].ToString (), CultureInfo.InvariantCulture);
		        m.baojish = float.Parse (jd ["baojish"].ToString (), CultureInfo.InvariantCulture);
		        // A missing or null canJPCount gives 0 from optionInt, so the stored value is 3; a
		        // server value of 1 gives 2.
		        m.canJPCount = 3 - JHJsonUtils.optionInt (jd, "canJPCount");
		        m.canJY = JHJsonUtils.optionInt (jd, "canJY");
		        m.canRest = jd ["canRest"].ToString ();
		        m.jinJie = jd ["jinJie"].ToString ();

		        // Level growth is base + level + level × rate, truncated. For example, liliang 20
		        // at level 10 with liliangAdd 0.5 gives 20 + 10 + 5 = 35, which the shengming step
		        // below turns into +175.
		        m.liliang = (int)(m.liliang + m.level + (m.level * m.liliangAdd));
		        m.moli = (int)(m.moli + m.level + (m.level * m.moliAdd));
		        m.minjie = (int)(m.minjie + m.level + (m.level * m.minjieAdd));
		        // Derived stats read the levelled primaries, and each product is truncated on its
		        // own; for example, minjie 35 adds (int)7.0 = 7 speed and (int)28.0 = 28 sHujia.
		        m.shengming = m.shengming + m.liliang * 5;
		        m.mofa = m.mofa + (int)(m.moli * 0.05f);
		        m.sFakang = m.sFakang + (int)(m.moli * 1.1f);
		        m.teGong = m.teGong + (int)(m.moli * 1.3f);
		        m.speed = m.speed + (int)(m.minjie * 0.2f);
		        m.sHujia = m.sHujia + (int)(m.minjie * 0.8f);
		        m.sAttack = m.sAttack + (int)(m.minjie * 0.3f);
		        m.lingQi = m.lingQi + (int)((m.minjie + m.liliang + m.moli) * 0.1f);

		        // The largest levelled primary stat drives an extra attack and shengming bonus.
		        // With liliang 35, minjie 28 and moli 30, maxV is 35, giving +42 sAttack and +14
		        // shengming.
		        int maxV = m.liliang;
		        if (m.minjie > maxV) {
			            maxV = m.minjie;
			        }

		        if (m.moli > maxV) {
			            maxV = m.moli;
			        }
		        m.sAttack = m.sAttack + (int)(maxV * 1.2f);
		        m.shengming = m.shengming + (int)(maxV * 0.4f);


		        // The race bonus switches on the raw zhongzu string, not on the converted
		        // m.zhongzu; jingling and unlisted values change nothing. Multipliers act on
		        // totals that already include the derived bonuses, so juyan with shengming 300
		        // becomes 330.
		        switch (jd ["zhongzu"].ToString ()) {
		        case "wangling":
			            m.mofa = m.mofa + 15;
			            break;
		        case "shouzu":
			            m.baoji = m.baoji + 5;
			            break;
		        case "najia":
			            m.teGong = (int)(m.teGong * 1.05);
			            break;
		        case "juyan":
			            m.shengming = (int)(m.shengming * 1.1);
			            break;
		        case "putong":
			            m.sAttack = (int)(m.sAttack * 1.05);
			            break;
		        case "jingling":
			            break;
		        case "longzu":
			            m.lingQi = (int)(m.lingQi * 1.08);
			            break;
		        }

		        // Throws KeyNotFoundException unless initXingGe has loaded this xingGeId.
		        Dictionary<string, string> xingGeJo = UserInfoJH.XingGes [m.xingGeId];
        
		        // Runs for i = 1 and 2, pairing ziduan1 with val1 and then ziduan2 with val2. Each
		        // ziduan names a public instance property of Monsters; a name that matches no
		        // property is skipped.
		        for (int i = 1; i < 3; i ++) {
			            string xpr = xingGeJo ["ziduan" + i];
			            System.Reflection.PropertyInfo property = m.GetType ().GetProperty (xpr, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

			            if (property == null) {
				                continue;
				            }
			
			
			            float sVale = float.Parse (property.GetValue (m, null).ToString ());
			            float valAdd = float.Parse (xingGeJo ["val" + i], CultureInfo.InvariantCulture);

			            // A val below 1 is a fractional increase and one at or above 1 is a flat
			            // increase: sAttack 100 becomes 110 with val 0.1 and 105 with val 5. The
			            // result is truncated and written back as a boxed int, so SetValue only
			            // succeeds when the named property is int-typed.
			            if (valAdd < 1) {
				                sVale = sVale + sVale * valAdd;
				            } else {

				    sVale = sVale + valAdd;
				}
			            property.SetValue (m, (int)sVale, null);
			        }

		        // Scored after the modifiers so they count toward the score.
		        m.pkValue = getPkValue (m);
		        return m;
		    }

		    /// <summary>
		    /// Weighted sum of the final stats, used as one strength score. Speed counts three
		    /// times in total (×2, then once more at the end). Attack adds whichever is larger,
		    /// sAttack or 0.91 × teGong; with teGong 200 and sAttack 150 it adds 182. Each
		    /// '|'-separated Skills segment adds 150, and an empty Skills string still splits into
		    /// one segment.
		    /// </summary>
		    public static int getPkValue (Monsters m)
		    {
		        int sum = 0;
		        sum = m.speed * 2;
		        sum += m.shengming / 10;
		        sum += m.mofa * 5;
		        sum += m.baoji * 40;

		        if (m.sAttack > m.teGong * 0.91f) {
			            sum += m.sAttack;
			        } else {
			            sum += (int)(m.teGong * 0.91f);
			        }
		        sum += m.lingQi * 2;
		        sum += m.akJhValue * 30;
		        sum += (int)(m.baojish * 120);
		        sum += m.Skills.Split ('|').Length * 150;
		        sum += m.speed;
		        sum += m.sHujia;
		        sum += m.sFakang;
		        return sum;
		    }

		    /// <summary>
		    /// Replaces the whole monster table with the array in jd. A duplicate id in the array
		    /// makes Add throw partway, leaving the table partly filled.
		    /// </summary>
		    public static void initAllMonsters (JsonData jd)
		    {
			        UserInfoJH.userMonsters.Clear ();


			        for (int i = 0; i < jd.Count; i ++) {
			            Monsters m = getMonster (jd [i]);
			            UserInfoJH.userMonsters.Add (m.userMoId, m);
			        }
		        
		    }

		    /// <summary>
		    /// Clears the item table before rebuilding, so every record takes the new-stack path of
		    /// addUserWuPin.
		    /// </summary>
		    public static void initUserWuPins (JsonData jd)
		    {
				        UserInfoJH.userWupinList.Clear ();
				
				
				        for (int i = 0; i < jd.Count; i ++) {
					           addUserWuPin (jd [i]);
					        }
		        
		    }



		    /// <summary>
		    /// Merges records into the current table without clearing it, so stacks already held
		    /// get their count overwritten.
		    /// </summary>
		    public static void addUserWuPins (JsonData jd)
		    {
		        for (int i = 0; i < jd.Count; i ++) {
		            addUserWuPin (jd [i]);
		        }
		    }

		    /// <summary>
		    /// Returns how many units this record adds compared with what was held. For a known
		    /// stack only count and gouMaiGod change, and count becomes the server's absolute
		    /// value: holding 3 and receiving count 5 returns 2, while receiving 1 returns -2. A
		    /// new stack is fully built and returns its whole count.
		    /// </summary>
		    public static int addUserWuPin (JsonData jd)
		    {
			        int addNum = 0;
			        string userWpId = jd ["id"].ToString ();
			        int wpCount = int.Parse (jd ["count"].ToString ());
			        if (UserInfoJH.userWupinList.ContainsKey (userWpId)) {
				
				            addNum = wpCount - UserInfoJH.userWupinList [userWpId].count;
				            UserInfoJH.userWupinList [userWpId].count = wpCount;
				            UserInfoJH.userWupinList [userWpId].gouMaiGod = int.Parse (jd ["gouMaiGod"].ToString ());


				        } else {
				
				            WupinData wd = getWuPinObj (jd);
				            wd.uWpId = userWpId;
				            wd.guaiWuId = jd ["guaiWuId"].ToString ();
				            wd.gouMaiGod = int.Parse (jd ["gouMaiGod"].ToString ());
				            wd.count = wpCount;
				            addNum = wpCount;
				
				            UserInfoJH.userWupinList.Add (wd.uWpId, wd);
				        }

		        return addNum;
		    }

		    /// <summary>
		    /// Builds the item's static description only; the per-user fields (uWpId, guaiWuId,
		    /// gouMaiGod, count) are filled in by addUserWuPin. The type field comes from the zname
		    /// key.
		    /// </summary>
		    public static WupinData getWuPinObj (JsonData jd)
		    {

		        return new WupinData () {
			            wpId = jd ["wupinId"].ToString (),
			            iconId = jd ["iconId"].ToString (),
			            attack = int.Parse (jd ["sAttack"].ToString ()),
			            description = jd ["description"].ToString (),
			            fakang = int.Parse (jd ["sFakang"].ToString ()),
			            hujia = int.Parse (jd ["sHujia"].ToString ()),
			            liliang = int.Parse (jd ["liliang"].ToString ()),
			            minjie = int.Parse (jd ["minjie"].ToString ()),
			            moli = int.Parse (jd ["moli"].ToString ()),
			            name = jd ["name"].ToString (),
			            skils = jd ["skils"].ToString (),
			            speed = int.Parse (jd ["speed"].ToString ()),
			            shengming = int.Parse (jd ["shengming"].ToString ()),
			            mofa = int.Parse (jd ["mofa"].ToString ()),
			            baoji = int.Parse (jd ["baoji"].ToString ()),
			            type = jd ["zname"].ToString (),
			            akJhValue = int.Parse (jd ["akJhValue"].ToString ()),
			            teGong = int.Parse (jd ["teGong"].ToString ()),
			            xixue = float.Parse (jd ["xixue"].ToString (), CultureInfo.InvariantCulture),
			            wpLevel = int.Parse (jd ["wpLevel"].ToString ()),
			            lingQi = int.Parse (jd ["lingQi"].ToString ()),
			            baojish = float.Parse (jd ["baojish"].ToString (), CultureInfo.InvariantCulture)
			        };
		    }

		    /// <summary>
		    /// Takes count units from the stack with this per-user id, and ignores an unknown id.
		    /// If the stack holds count or fewer units it is removed entirely: with 3 held,
		    /// removing 3 or 5 deletes it, while removing 2 leaves 1.
		    /// </summary>
		    public static void removeUserWuPin (string wuId, int count = 1)
		    {
		        if (!UserInfoJH.userWupinList.ContainsKey (wuId)) {
			            return;
			        }

		        if (UserInfoJH.userWupinList [wuId].count > count) {
			            UserInfoJH.userWupinList [wuId].count -= count;
			        } else {
			            UserInfoJH.userWupinList.Remove (wuId);

			        }
		    }

		    /// <summary>
		    /// Builds a rich-text list of an item's non-zero bonuses, one line per stat. Positive
		    /// values get a "+" prefix, and negative values are wrapped in a red color tag and show
		    /// their own minus sign. cvstr and endStr are reset in every block, so a red tag never
		    /// carries over to the next stat.
		    /// </summary>
		    public static string getZhuangBeiShuXing (WupinData wdd)
		    {
		        string str = string.Empty;
		        string cvstr = string.Empty;
		        string endStr = string.Empty;


		        if (wdd.attack != 0) {
			            cvstr = "+";
			            endStr = string.Empty;

			            if (wdd.attack < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            str = str + "攻擊力" + cvstr + wdd.attack + endStr + "\n";
			        }


		        if (wdd.fakang != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.fakang < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            str = str + "法抗" + cvstr + wdd.fakang + endStr + "\n";
			        }


		        if (wdd.hujia != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.hujia < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            str = str + "護甲" + cvstr + wdd.hujia + endStr + "\n";
			        }



		        if (wdd.liliang != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.liliang < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            str = str + "力量" + cvstr + wdd.liliang + endStr + "\n";
			        }


		        if (wdd.minjie != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.minjie < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            str = str + "敏捷" + cvstr + wdd.minjie + endStr + "\n";
			        }


		        if (wdd.moli != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.moli < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            str = str + "魔力" + cvstr + wdd.moli + endStr + "\n";
			        }


		        if (wdd.speed != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.speed < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            str = str + "速度" + cvstr + wdd.speed + endStr + "\n";
			        }


		        if (wdd.baoji != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.baoji < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            // baoji is stored as a whole percentage and only gets a "%" appended, so 5
			            // shows as "+5%".
			            str = str + "暴擊" + cvstr + wdd.baoji + endStr + "%\n";
			        }


		        if (wdd.mofa != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.mofa < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            str = str + "魔法" + cvstr + wdd.mofa + endStr + "\n";
			        }



		        if (wdd.shengming != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.shengming < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            str = str + "生命" + cvstr + wdd.shengming + endStr + "\n";
			        }


		        if (wdd.akJhValue != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.akJhValue < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            str = str + "悟性" + cvstr + wdd.akJhValue + endStr + "\n";
			        }


		        if (wdd.xixue != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.xixue < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            // xixue is a fraction shown as a percentage, so 0.25 shows as "+25%".
			            str = str + "吸血" + cvstr + wdd.xixue * 100 + endStr + "%\n";
			        }


		        if (wdd.teGong != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.teGong < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            str = str + "特攻" + cvstr + wdd.teGong + endStr + "\n";
			        }


		        if (wdd.lingQi != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.lingQi < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            str = str + "靈氣:" + cvstr + wdd.lingQi + endStr + "\n";
			        }


		        if (wdd.baojish != 0) {
			            endStr = string.Empty;
			            cvstr = "+";
			
			            if (wdd.baojish < 0) {
				                cvstr = "<color=red>";
				                endStr = "</color>";
				            }
			            str = str + "暴擊傷害:" + cvstr + wdd.baojish + endStr + "\n";
			        }
		        // skils is '|'-separated: the first segment is skipped and the rest are skill ids
		        // looked up in UserInfoJH.Skills, which initSkills must have filled. When the
		        // second segment is "-1", the skill line is left out.
		        if (wdd.skils != string.Empty) {
			            Debug.Log (wdd.skils);
			
			            string[] str_array = wdd.skils.Split ('|');
			            if (str_array [1] != "-1") {
				                str = str + "<color=#CCF6FFFF>附帶技能:</color><color=#00AAFFFF>";

				                for (int i = 1; i < str_array.Length; i ++) {
					                    str = str + "【" + UserInfoJH.Skills [str_array [i]].name + "】";
					                }
				                str = str + "</color>";
				            }
			        }


		        return str;
		    }

		    /// <summary>
		    /// Rebuilds the skill table keyed by id. isZhuDong is stored as a display label: "1"
		    /// becomes 主動 and any other value becomes 被動. Both race and zhongzu come from the race
		    /// key.
		    /// </summary>
		    public static void initSkills (JsonData jd)
		    {
		        UserInfoJH.Skills.Clear ();
		        for (int i = 0; i < jd.Count; i ++) {
		            string str_zdd = "主動";
		            if (jd [i] ["isZhuDong"].ToString () != "1") {
			                str_zdd = "被動";
			            }
            
		            SkilsData sd = new SkilsData () {
			                id = jd [i] ["id"].ToString (),
			                name = jd [i] ["name"].ToString (),
			                description = jd [i] ["description"].ToString (),
			                mp = jd [i] ["mp"].ToString (),
			                race = jd [i] ["race"].ToString (),
			                jiLv = jd [i] ["jilv"].ToString (),
			                shiji = jd [i] ["shiji"].ToString (),
			                zhongzu = jd [i] ["race"].ToString (),
			                isZhuDong = str_zdd
			            };
            
            
		            // Concatenating with string.Empty turns the JsonData id into its string form,
		            // the same form the lookups use.
		            UserInfoJH.Skills.Add (jd [i] ["id"] + string.Empty, sd);
		        }

		    }


		    /// <summary>
		    /// Rebuilds the xingGe table that getMonster reads. Each entry is a string map with
		    /// fixed keys, and ziduan1/val1 and ziduan2/val2 are the pairs getMonster applies. A
		    /// duplicate id throws on Add.
		    /// </summary>
		    public static void initXingGe (JsonData jd)
		    {
		        UserInfoJH.XingGes.Clear ();
		        for (int i = 0; i < jd.Count; i ++) {
				            Dictionary<string, string> xgs = new Dictionary<string, string> ();
				            xgs.Add ("id", jd [i] ["id"].ToString ());
				            xgs.Add ("xname", jd [i] ["xname"].ToString ());
				            xgs.Add ("des", jd [i] ["des"].ToString ());
				            xgs.Add ("val1", jd [i] ["val1"].ToString ());
				            xgs.Add ("val2", jd [i] ["val2"].ToString ());
				            xgs.Add ("ziduan2", jd [i] ["ziduan2"].ToString ());
				            xgs.Add ("ziduan1", jd [i] ["ziduan1"].ToString ());
				            UserInfoJH.XingGes.Add (jd [i] ["id"].ToString (), xgs);
				        }
		    }

		    /// <summary>
		    /// Rebuilds each listed monster through getMonster and stores it with the indexer,
		    /// which replaces an existing entry or inserts a new one without throwing.
		    /// </summary>
		    public static void updateMonExp (JsonData jd)
		    {
				for (int i = 0; i < jd.Count; i ++) {
				            UserInfoJH.userMonsters [jd [i] ["id"].ToString ()] = getMonster (jd [i]);
				        }
		    }

		    /// <summary>
		    /// Scans all stacks for one whose item type wpId matches and that holds at least needCt
		    /// units. Counts are not summed across stacks, so two stacks of 2 fail a need of 3.
		    /// </summary>
		    public static bool checkWuPin (string wpId, int needCt = 1)
		    {
		        bool flag = false;
		        Debug.Log (needCt.ToString ());
		        foreach (WupinData wpd in UserInfoJH.userWupinList.Values) {
			            if (wpd.wpId == wpId && wpd.count >= needCt) {
				                flag = true;
				                break;
				            }
			        }
		        return flag;
		    }

		    /// <summary>
		    /// Uses the same match as checkWuPin but returns the first qualifying stack, or null
		    /// when no single stack holds enough.
		    /// </summary>
		    public static WupinData getWuPinData (string wpId, int needCt = 1)
		    {
		        foreach (WupinData wpd in UserInfoJH.userWupinList.Values) {
			            if (wpd.wpId == wpId && wpd.count >= needCt) {
				                return wpd;
				            }
			        }
		        return null;
		    }


}
