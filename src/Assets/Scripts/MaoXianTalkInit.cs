/*
 * Holds fixed dialogue scripts keyed by level number. getTak and getOverTak each switch on the
 * level and build a new list of TalkContentModel lines, returning null for any level without a
 * script. The two methods cover different level sets: getTak covers 13 levels and getOverTak
 * covers 9. A level may have entries in both, one or neither. Lines with isLeft true carry only
 * content; the others set a nickName, a headId and usually a Dubbing key.
 */
using System.Collections.Generic;

/// <summary>
/// 關卡頭像配置
/// </summary>
public class MaoXianTalkInit {
    /// <summary>
    /// A new list is built on every call, so a caller may change the returned list without
    /// affecting later calls. Every list returned here has at least one entry.
    /// </summary>
    public static List<TalkContentModel> getTak(int level) {
        // The case labels are level numbers. Levels between them, such as 2, 3 or 6, fall to
        // default and get null.
        switch (level) {
            case 1:
                List<TalkContentModel> tcms0 = new List<TalkContentModel>();
                // An isLeft line sets only content. nickName, headId and Dubbing keep their
                // default values, so whatever reads these entries has to cope with them being
                // unset.
                tcms0.Add(new TalkContentModel { content = "！！！這里是？曾經在古老的魔獸歷史上見過這片大陸", isLeft = true });
                // Content can carry Unity rich-text color tags. The tags are part of the string
                // and render as colour only where rich text is enabled on the displaying text.
                tcms0.Add(new TalkContentModel { nickName = "洛怡", content = "沒錯！歡迎來到<color=red>諾森德</color>，這里是你踏入魔之谷的必經之路", headId = "141", isLeft = false, Dubbing = "vo_ly06" });
                tcms0.Add(new TalkContentModel { nickName = "洛怡", content = "我先來教你如何在戰斗中<color=yellow><進化></color>吧", headId = "141", isLeft = false, Dubbing = "vo_ly07" });
                return tcms0;
            case 4:
                List<TalkContentModel> tcms3 = new List<TalkContentModel>();
				tcms3.Add(new TalkContentModel { nickName = "洛怡", content = "在冒險的道路上，可能會獲得許多有趣的道具和裝備噢！", headId = "141", isLeft = false, Dubbing = "vo_ly26" });
                return tcms3;
            case 5:
                List<TalkContentModel> tcms4 = new List<TalkContentModel>();
				tcms4.Add(new TalkContentModel { nickName = "洛怡", content = "這個世界，非常自由，目前已經發現300多種不同的生物！500多個技能噢！", headId = "141", isLeft = false, Dubbing = "vo_ly27" });
				tcms4.Add(new TalkContentModel { nickName = "洛怡", content = "你可以用智慧在這里創造出無限的可能性！", headId = "141", isLeft = false, Dubbing = "vo_ly28" });
                return tcms4;
			case 7:
				List<TalkContentModel> tcms6 = new List<TalkContentModel>();
				tcms6.Add(new TalkContentModel { nickName = "洛怡", content = "如果戰斗失利，不妨去創造或者直接購買新生物。培養起來后，說不定就輕松過關了呢？", headId = "141", isLeft = false, Dubbing = "vo_ly32" });
				return tcms6;
			case 9:
				List<TalkContentModel> tcms8 = new List<TalkContentModel>();
				tcms8.Add(new TalkContentModel { nickName = "洛怡", content = "其實，智慧比蠻力更重要哦！", headId = "141", isLeft = false, Dubbing = "vo_ly41" });
				return tcms8;
			case 10:
				List<TalkContentModel> tcms9 = new List<TalkContentModel>();
				tcms9.Add(new TalkContentModel { nickName = "洛怡", content = "你給你的伙伴們穿上裝備了嗎？這里可是很危險的！", headId = "141", isLeft = false, Dubbing = "vo_ly43" });
				return tcms9;
			case 11:
				List<TalkContentModel> tcms10 = new List<TalkContentModel>();
				// Like level 14, this entry uses its own headId and sets no Dubbing, so Dubbing is
				// left unset here as well.
				tcms10.Add(new TalkContentModel { nickName = "野人頭領", content = "你看上去有些疲憊。一起上吧", headId = "4", isLeft = false });
				return tcms10;
			case 12:
				List<TalkContentModel> tcms11 = new List<TalkContentModel>();
				tcms11.Add(new TalkContentModel { nickName = "洛怡", content = "要記得給你的生物分配屬性點噢，不然戰斗力會差一大截的呢！", headId = "141", isLeft = false, Dubbing = "vo_ly51" });
				return tcms11;
			case 13:
				List<TalkContentModel> tcms12 = new List<TalkContentModel>();
				tcms12.Add(new TalkContentModel { nickName = "洛怡", content = "學習天賦點，也是一個提升的非常好的辦法！", headId = "141", isLeft = false, Dubbing = "vo_ly53" });
				return tcms12;
			case 14:
				List<TalkContentModel> tcms13 = new List<TalkContentModel>();
				tcms13.Add(new TalkContentModel { nickName = "掠奪者", content = "路過的朋友，現在開始我們做朋友吧。我給你友情，你給我金錢.", headId = "25", isLeft = false});
				return tcms13;
			case 17:
				List<TalkContentModel> tcms16 = new List<TalkContentModel>();
				tcms16.Add(new TalkContentModel { nickName = "洛怡", content = "商店可以買到各種神奇的細胞，也可以直接買到成品的生物噢", headId = "141", isLeft = false, Dubbing = "vo_ly66" });
				return tcms16;
			case 18:
				List<TalkContentModel> tcms17 = new List<TalkContentModel>();
				tcms17.Add(new TalkContentModel { nickName = "洛怡", content = "注意觀察戰斗，找出敵人弱點，選擇正確的陣型配置，比增強屬性更有用！", headId = "141", isLeft = false, Dubbing = "vo_ly68" });
				return tcms17;
			case 20:
				List<TalkContentModel> tcms19 = new List<TalkContentModel>();
				tcms19.Add(new TalkContentModel { nickName = "洛怡", content = "有沒有打開過排行榜，看看自己是否榜上有名呢？", headId = "141", isLeft = false, Dubbing = "vo_ly72" });
				return tcms19;
            // Returns null, not an empty list, so callers must check for null before iterating.
            default:
                return null;
        }
    }

    /// <summary>
    /// Has the same shape as getTak but is a separate table, and a level's entry here does not
    /// depend on its getTak entry. For example, level 1 appears in both, level 4 only in getTak,
    /// and level 6 only here.
    /// </summary>
    public static List<TalkContentModel> getOverTak(int level) {
        switch (level) {
            case 1:
                List<TalkContentModel> tcms0 = new List<TalkContentModel>();

				// Cases with several lines keep them in the order they are added.
				tcms0.Add(new TalkContentModel { nickName = "洛怡", content = "哇噢！你獲得了3個細胞，現在就可以去組合<color=yellow>創造</color>出一只神奇的生物了", headId = "141", isLeft = false, Dubbing = "vo_ly08" });
				tcms0.Add(new TalkContentModel { nickName = "洛怡", content = "如果細胞搭配得當，還可能創造出萬中無一的<color=yellow>【異形生物】</color>噢！（成長上限增加15%，額外獲得一個隨機技能）", headId = "141", isLeft = false, Dubbing = "vo_ly09" });
				return tcms0;
            case 5:
                List<TalkContentModel> tcms4 = new List<TalkContentModel>();
				tcms4.Add(new TalkContentModel { nickName = "洛怡", content = "這里有7大種族，分別為【普通】，【娜迦】，【巨巖】，【亡靈】，【獸族】，【精靈】和高貴的【龍族】", headId = "141", isLeft = false, Dubbing = "vo_ly29" });
				tcms4.Add(new TalkContentModel { nickName = "洛怡", content = "想知道詳細種族信息，可以點擊<color=yellow>【圖鑒】</color>進行查看。圖鑒通過獻祭對應生物解鎖，收集越多的生物圖鑒，是支配者越強大的證明噢！", headId = "141", isLeft = false, Dubbing = "vo_ly30" });
                return tcms4;
			case 6:
				List<TalkContentModel> tcms5 = new List<TalkContentModel>();
				tcms5.Add(new TalkContentModel { nickName = "洛怡", content = "覺得戰斗比較吃力了么？生物的等級上限是你食物鏈等級2倍，要及時提升食物鏈等級噢！", headId = "141", isLeft = false, Dubbing = "vo_ly31" });
				return tcms5;
			case 11:
				List<TalkContentModel> tcms10 = new List<TalkContentModel>();
				tcms10.Add(new TalkContentModel { nickName = "洛怡", content = "魔之谷每個<color=yellow>【整點】</color>都會在隨機的冒險關卡中刷新<color=yellow>【異域使者】</color>", headId = "141", isLeft = false, Dubbing = "vo_ly47" });
				tcms10.Add(new TalkContentModel { nickName = "洛怡", content = "挑戰成功將獲得非常豐厚的獎勵噢！", headId = "141", isLeft = false, Dubbing = "vo_ly48" });
				return tcms10;
			case 15:
				List<TalkContentModel> tcms16 = new List<TalkContentModel>();
				tcms16.Add(new TalkContentModel { nickName = "洛怡", content = "這個世界沒有最強的生物，只有最適合的。這是一個力量與智慧并重的世界。只有聰明的人才能通過！在你之前已經有985367人死在了這里", headId = "141", isLeft = false, Dubbing = "vo_ly59" });
				return tcms16;
			case 16:
				List<TalkContentModel> tcms17 = new List<TalkContentModel>();
				tcms17.Add(new TalkContentModel { nickName = "洛怡", content = "哇！恭喜你掉落了一個【盤古石】呢", headId = "141", isLeft = false, Dubbing = "vo_ly60" });
				// This list switches sides: the second entry is an isLeft line placed between
				// right-side lines, so the insertion order decides where it falls in the sequence.
				tcms17.Add(new TalkContentModel { content = "盤古石有什么作用呢？", isLeft = true});
				tcms17.Add(new TalkContentModel { nickName = "洛怡", content = "在這個世界里面，要生存下去就得學會<color=yellow>技能的配合</color>，不同技能可以相互克制", headId = "141", isLeft = false, Dubbing = "vo_ly61" });
				tcms17.Add(new TalkContentModel { nickName = "洛怡", content = "使用盤古石可以讓你的生物學習到<color=yellow>新的技能</color>", headId = "141", isLeft = false, Dubbing = "vo_ly62" });
				return tcms17;
			case 17:
				List<TalkContentModel> tcms20 = new List<TalkContentModel>();
				tcms20.Add(new TalkContentModel { nickName = "洛怡", content = "如果刷圖太吃力了，不妨去提升食物鏈等級，參加各種活動，可以獲得大量金幣，裝備，尋找失落的傳說碎片", headId = "141", isLeft = false, Dubbing = "vo_ly67" });
				return tcms20;
			case 19:
				List<TalkContentModel> tcms18 = new List<TalkContentModel>();
				tcms18.Add(new TalkContentModel { nickName = "洛怡", content = "生物里面龍族為貴族象征，在生物之上還有【異形】的存在，異形三圍成長上限會額外多15%，并且額外攜帶一個隨機技能。可惜【異形】是可遇不可求啊！", headId = "141", isLeft = false, Dubbing = "vo_ly70" });
				return tcms18;
			case 20:
				List<TalkContentModel> tcms21 = new List<TalkContentModel>();
				tcms21.Add(new TalkContentModel { nickName = "洛怡", content = "這世界上你可以隨意進化為328種生物，但是你必須得先獲得他們的基因。商店里面只有最基礎的基因而已", headId = "141", isLeft = false, Dubbing = "vo_ly73" });
				return tcms21;

			// As in getTak, levels without a script return null rather than an empty list.
			default:
                return null;
        }
    }
}
