/*
 * Holds the relative request paths for the game server as one static class of string fields. Each
 * path has the form "index.php/<segment>/<action>", with no host and no leading slash, so a caller
 * has to join it to a base address before sending. The class has no methods and no state beyond
 * these values, and they never change after the type is initialized. Fields are grouped loosely by
 * their middle segment, and several feature areas have parallel sets of actions under different
 * segments.
 */
using UnityEngine;

/// <summary>
/// Fields are static readonly rather than const, so their values are read at run time through the
/// field and cannot serve as switch case labels or attribute arguments; a changed path takes effect
/// in every caller without recompiling them.
/// </summary>
public class ServerAction
{
    /// <summary>
    /// Every path here uses the same three-part layout: the middle segment groups related actions
    /// (here MainServer) and the last segment names the action.
    /// </summary>
    public static readonly string submitAdvice = "index.php/MainServer/submitAdvice";
    public static readonly string sellOutAllForC = "index.php/UserInfo/sellOutAllForC";   //出售一键换绑装备
    /// <summary>
    /// getInviteInfo and lqInvitePrize share the InviteFriends segment with writeCode; these three
    /// are every InviteFriends path in the class.
    /// </summary>
    public static readonly string getInviteInfo = "index.php/InviteFriends/getInviteInfo";
    public static readonly string lqInvitePrize = "index.php/InviteFriends/lqInvitePrize";
    public static readonly string writeCode = "index.php/InviteFriends/writeCode";   //填写邀请码
    /// <summary>
    /// XunLian actions run from here to getBackSW, and several field names differ from their action
    /// segment in case or spelling (QQJp → QQJP, sureJP → SureJp, cancleJP → CancelJP, lQSW →
    /// lingQuSW), so search by the string value, not the field name, when tracing a request.
    /// </summary>
    public static readonly string selectJiaoPeiInfo = "index.php/XunLian/selectJiaoPeiInfo"; //选择教陪训练名单
    public static readonly string hangUpJPCW = "index.php/XunLian/hangUpJPCW";  //挂机教陪
    public static readonly string QQJp = "index.php/XunLian/QQJP";  //青睐精灵
    public static readonly string sureJP = "index.php/XunLian/SureJp"; //确认教陪成功
    public static readonly string cancleJP = "index.php/XunLian/CancelJP"; //领取失望教陪
    public static readonly string lQSW = "index.php/XunLian/lingQuSW";
    public static readonly string getBackSW = "index.php/XunLian/getBackSW"; //持久化指教成功
    /// <summary>
    /// getShopMonsterInfo and getShopMonsterInfo2 carry the same comment but reach two separate
    /// actions, so one cannot stand in for the other.
    /// </summary>
    public static readonly string getShopMonsterInfo = "index.php/Shop/getShopMonsterInfo"; //购买纵享精灵商店
    public static readonly string getShopMonsterInfo2 = "index.php/Shop/getShopMonsterInfo2"; //购买纵享精灵商店
    public static readonly string lingQuPaiMaiMonsters = "index.php/Shop/lingQuPaiMaiMonsters"; //竞价精灵 领取物品
    /// <summary>
    /// The OtherGames segment here and the XiaoYouXi segment further down are separate path groups;
    /// scores sent through updateLoadScore and postYXScore go to different actions.
    /// </summary>
    public static readonly string doGame = "index.php/OtherGames/doGame"; //小游戏获取数据
    public static readonly string updateLoadScore = "index.php/OtherGames/updateLoadScore"; //小游戏发送分数
    /// <summary>
    /// Several FuLi reads have a matching action with an Lq suffix further down
    /// (getDailyCZ/getDailyCZLq, getHdXhzs/getHdXhzsLq, getSWL/getSWLLq, getMx/getMxLq); keep each
    /// pair in view when changing either path.
    /// </summary>
    public static readonly string getHongBao = "index.php/FuLi/getHongBao"; //获取福利
    public static readonly string fuHuaAgg = "index.php/FuLi/fuHuaAgg"; //福利转钻
    public static readonly string getNotice = "index.php/Option/getNotice";   //获取公告
    /// <summary>
    /// The field name tjBlNotice and its action segment tjNotice differ, so a search for one will
    /// not find the other.
    /// </summary>
    public static readonly string tjBlNotice = "index.php/Option/tjNotice";
    public static readonly string lingQuChengJiu = "index.php/UserInfo/lingQuChengJiu";  //领取(成就|称号|天赋)
    public static readonly string jiaoHuanZhongZu = "index.php/UserInfo/jiaoHuanZhongZu";
    public static readonly string getYueKaInfo = "index.php/FuLi/getYueKaInfo";
    public static readonly string lingQuYueKa = "index.php/FuLi/lingQuYueKa";
    public static readonly string getDailyCZ = "index.php/FuLi/getDailyCZ";
    public static readonly string getHdXhzs = "index.php/FuLi/getHdXhzs";
    public static readonly string getSWL = "index.php/FuLi/getSWL";
    public static readonly string getXSBZ = "index.php/FuLi/getXSBZ";
    public static readonly string getMx = "index.php/FuLi/getMx";
    /// <summary>
    /// getQianDaoList and getQianDaoJiangLi form a list-and-claim pair, parallel to the
    /// getKaiFuQianDaoList and getKaiFuQianDaoJiangLi pair in the FuLi block further down.
    /// </summary>
    public static readonly string getQianDaoJiangLi = "index.php/FuLi/getQianDaoJiangLi";
    public static readonly string getQianDaoList = "index.php/FuLi/getQianDaoList";
    public static readonly string lqblgz = "index.php/Option/lqblgz";   //获取部落工资
    public static readonly string clearAllSq = "index.php/Option/clearAllSq";
    public static readonly string upTianFu = "index.php/UserInfo/upTianFu";  //升级天赋
    public static readonly string getChengJiuInfo = "index.php/UserInfo/getChengJiuInfo";
    public static readonly string getTianFuInfo = "index.php/UserInfo/getTianFuInfo";

    /// <summary>
    /// From here the Option2 segment is used by many unrelated features. Option2 and Option are
    /// different segments, and only the string decides which one a field calls, not the block it
    /// sits in.
    /// </summary>
    public static readonly string upGongLv = "index.php/Option2/upGongLv";

    public static readonly string doGood = "index.php/Option2/doGood";   //点赞打赏

    public static readonly string getMaoXianGlvInfo = "index.php/Option2/getMaoXianGlvInfo";//奇遇宝箱信息
    public static readonly string getMaoXianGlv = "index.php/Option2/getMaoXianGlv";  //领取奇遇宝箱

    public static readonly string chouQuJiYin = "index.php/Option2/chouQuJiYin";
    public static readonly string getChouQuInfo = "index.php/Option2/getChouQuInfo";

    public static readonly string exchangeCdKey = "index.php/Option2/exchangeCdKey"; //兑换礼包码

    public static readonly string getMonsterTuJian = "index.php/Option2/getMonsterTuJian"; //获取精灵图鉴
    public static readonly string getMonsterInfo = "index.php/Option2/getMonsterInfo"; //获取单个精灵信息
    public static readonly string getMainTaskList = "index.php/Option2/getMainTaskList";
    public static readonly string unlockMonsterTuJian = "index.php/Option2/unlockMonsterTuJian";
    public static readonly string drawLiBao = "index.php/Option2/drawLiBao";

    public static readonly string getHuoYueList = "index.php/Option2/getHuoYueList"; //活跃任务列表
    public static readonly string getHuoYueBaoXiang = "index.php/Option2/getHuoYueBaoXiang";
    public static readonly string lqHuoYueSinger = "index.php/Option2/lqHuoYueSinger";
    public static readonly string lqMainTaskJl = "index.php/Option2/lqMainTaskJl";

    /// <summary>
    /// destroyCkwp sits among Option2 fields but targets the WpAndMonStore segment, the same one
    /// the storage paths further down use.
    /// </summary>
    public static readonly string destroyCkwp = "index.php/WpAndMonStore/destroyCkwp";

    public static readonly string rongLian = "index.php/Option2/rongLian";   //融炼

    /// <summary>
    /// jhPlayResult and createOrder are the only two paths using the AlipayJh segment.
    /// </summary>
    public static readonly string jhPlayResult = "index.php/AlipayJh/jhPlayResult";

    /// <summary>
    /// The TongLing room actions (create, select, enter, exit, ready, battle, reload, TRRoom, tlPk)
    /// have near-parallel sets under FactionFight and JunTuan further down; the three sets differ
    /// in prefixes and in the casing of action names, so each path must be edited on its own.
    /// </summary>
    public static readonly string createTLRoom = "index.php/TongLing/createTLRoom";   //统领地图创建
    public static readonly string tlPk = "index.php/TongLing/tlPk";        //统领统治
    public static readonly string openBaoXiang = "index.php/TongLing/openBaoXiang";  //统领打开宝箱
    public static readonly string openZhongJiBaoXiang = "index.php/TongLing/openZhongJiBaoXiang";  //统领打开中级宝箱

    public static readonly string tlReady = "index.php/TongLing/tlReady";
    /// <summary>
    /// tlTRRoom, blTRRoom and jtTRRoom all end in the same action name TRRoom; only the middle
    /// segment tells them apart.
    /// </summary>
    public static readonly string tlTRRoom = "index.php/TongLing/TRRoom"; //统领转让统治
    /// <summary>
    /// Monster paths appear in several separate runs in this class, so the lines next to this one
    /// are not the whole Monster group.
    /// </summary>
    public static readonly string getMonBaoZi = "index.php/Monster/getMonBaoZi";
    public static readonly string addBaoZi = "index.php/Monster/addBaoZi";
    public static readonly string reloadAttToOk = "index.php/Monster/reloadAttToOk";
    public static readonly string selectYuanFenInfo = "index.php/Monster/selectYuanFenInfo";
    public static readonly string reloadYuanFen = "index.php/Monster/reloadYuanFen";
    public static readonly string checkMonSkilIsBd = "index.php/Monster/checkMonSkilIsBd";

    public static readonly string upBaoZi = "index.php/Monster/upBaoZi";
    public static readonly string reloadAtt = "index.php/Monster/reloadAtt";
    public static readonly string bianSe = "index.php/Monster/bianSe";
    public static readonly string deleteBaoZi = "index.php/Monster/deleteBaoZi";  //删除包子

    /// <summary>
    /// Second run of TongLing actions, separated from createTLRoom by the Monster fields above.
    /// </summary>
    public static readonly string exitTLRoom = "index.php/TongLing/exitTLRoom";
    public static readonly string selectTLRoom = "index.php/TongLing/selectTLRoom";
    public static readonly string inTLRoom = "index.php/TongLing/inTLRoom";
    public static readonly string tlBattle = "index.php/TongLing/tlBattle";
    public static readonly string tlReLoad = "index.php/TongLing/tlReLoad";
    /// <summary>
    /// xingLogin and xingLogin2 are distinct Command actions, alongside login, getServers and
    /// xingRegister; the comments mark the second as a separate variant of the first.
    /// </summary>
    public static readonly string xingLogin = "index.php/Command/xingLogin";  //星联登录
    public static readonly string xingLogin2 = "index.php/Command/xingLogin2";  //星联登录VIP
    public static readonly string login = "index.php/Command/login";
    public static readonly string getServers = "index.php/Command/getServers";
    public static readonly string xingRegister = "index.php/Command/xingRegister";  //星联注册

    /// <summary>
    /// The field name zhuangbei is all lower case while its action segment is zhuangBei.
    /// </summary>
    public static readonly string zhuangbei = "index.php/Monster/zhuangBei";
    public static readonly string zhuangBeiUp = "index.php/Monster/zhuangBeiUp";
    /// <summary>
    /// setNickName here and updateNickName further down both use the UserInfo segment but call
    /// different actions.
    /// </summary>
    public static readonly string setNickName = "index.php/UserInfo/setNickName";
    public static readonly string createMonster = "index.php/Monster/createMonster";
  
    public static readonly string useWuPin = "index.php/Shop/useWuPin";
    public static readonly string xiLian = "index.php/UserInfo/xiLian";
    /// <summary>
    /// getZhuangBeiInfo and getRealZhuangBeiInfo are separate actions; their comments mark the
    /// second as a different variant.
    /// </summary>
    public static readonly string getZhuangBeiInfo = "index.php/Shop/getZhuangBeiInfo";   //获取装备属性
    public static readonly string getRealZhuangBeiInfo = "index.php/Shop/getRealZhuangBeiInfo";   //真实获取装备属性

    /// <summary>
    /// PkInfo paths are spread over several runs in this class: here, from getJinJiChangInfo
    /// onward, around defendBattle, getYiYuInfo and the Zf fields.
    /// </summary>
    public static readonly string shiwulianStudy = "index.php/PkInfo/shiwulianStudy";
    public static readonly string addPkPostion = "index.php/PkInfo/addPkPostion";
    public static readonly string removePkPostion = "index.php/PkInfo/removePkPostion";

    public static readonly string maoxian = "index.php/PkInfo/maoxian";
  
    /// <summary>
    /// Shop purchases come in two actions, gouMaiForZuanShi and gouMaiForJinBi, next to the sale
    /// action chuShou.
    /// </summary>
    public static readonly string getShopList = "index.php/Shop/getShopList";
    public static readonly string gouMaiForZuanShi = "index.php/Shop/gouMaiForZuanShi";
    public static readonly string chuShou = "index.php/Shop/chuShou";
    public static readonly string gouMaiForJinBi = "index.php/Shop/gouMaiForJinBi";
    
    /// <summary>
    /// Chat paths also appear further down, from sendFirendMsg to canUsInfo and again at
    /// getRedPointMsg.
    /// </summary>
    public static readonly string getMessage = "index.php/Chat/getMessage"; //获取聊天信息
    public static readonly string sendMessage = "index.php/Chat/sendMessage"; //发送聊天内容
    public static readonly string getNotFityMessage = "index.php/Chat/getNotFityMessage";  //获取私密消息

    /// <summary>
    /// DaoMuing starts with an upper-case letter in both the field name and the action segment.
    /// </summary>
    public static readonly string getDaoMuData = "index.php/Option/getDaoMuData";   //获取倒木
    public static readonly string DaoMuing = "index.php/Option/DaoMuing"; //进行中
    public static readonly string reloadDaoMu = "index.php/Option/reloadDaoMu";  //刷新倒木任务

    public static readonly string studySk = "index.php/Monster/studySk";  //学习技能

    public static readonly string getSingerMonsterInfo = "index.php/Monster/getSingerMonsterInfo";

    /// <summary>
    /// The letters "Firend" appear in both the field names and the action segments, so a search for
    /// "Friend" will not find these paths, while friendPk below uses "friend".
    /// </summary>
    public static readonly string sendFirendMsg = "index.php/Chat/sendFirendMsg";  //发送私聊
    public static readonly string getFirendMessage = "index.php/Chat/getFirendMessage";  //获取私聊


    public static readonly string addFirend = "index.php/Chat/addFirend";  //添加好友
    public static readonly string deFirend = "index.php/Chat/deFirend";

    public static readonly string getMsgWp = "index.php/Chat/getMsgWp";
    
    public static readonly string canUsInfo = "index.php/Chat/canUsInfo";

    /// <summary>
    /// getJinJiChangInfo and jinJiChangPk pair an info read with a fight; the same pattern recurs
    /// in getYiYuInfo/pkWithYiYu and getQianChengInfo/qianCengPk.
    /// </summary>
    public static readonly string getJinJiChangInfo = "index.php/PkInfo/getJinJiChangInfo";
    public static readonly string jinJiChangPk = "index.php/PkInfo/jinJiChangPk";

    public static readonly string shiWuLianPk = "index.php/PkInfo/shiWuLianPk";  //师武练对战

    public static readonly string friendPk = "index.php/PkInfo/friendPk";  //切磋
    public static readonly string attackFriend = "index.php/PkInfo/attackFriend";  //指教

    public static readonly string fenPeiShuXing = "index.php/Monster/fenPeiShuXing";  //属性分配确定

    public static readonly string fanzhiMonster = "index.php/Monster/fanzhiMonster";  //精灵繁殖

    public static readonly string xingGeConver = "index.php/Monster/xingGeConver";    //性格转换

    public static readonly string monSkBangDing = "index.php/Monster/monSkBangDing";    //绑定

    public static readonly string changeHead = "index.php/UserInfo/changeHead";  //切换头像和头像框

    /// <summary>
    /// chuShouMons, getShopMonList and gouMaiMons are the sell, list and buy paths for one shop,
    /// all under Shop.
    /// </summary>
    public static readonly string chuShouMons = "index.php/Shop/chuShouMons";  //出售拍卖精灵

    public static readonly string getShopMonList = "index.php/Shop/getShopMonList";  //获取拍卖精灵商店

    public static readonly string gouMaiMons = "index.php/Shop/gouMaiMons";  //购买拍卖精灵

    /// <summary>
    /// getPriceZuanShi sits under Shop, while createOrder next to it goes to the AlipayJh segment.
    /// </summary>
    public static readonly string getPriceZuanShi = "index.php/Shop/getPriceZuanShi";
    public static readonly string createOrder = "index.php/AlipayJh/createOrder";  //创建订单

    /// <summary>
    /// JhActivitys collects several event sets in this class: the TiMu pair, the danTiao set, the
    /// RanShaoJunTuan pair, the HuSong set and the PaiWei set.
    /// </summary>
    public static readonly string getToDayTiMus = "index.php/JhActivitys/getToDayTiMus";   //获取题目 获得BD

    public static readonly string daTiMu = "index.php/JhActivitys/daTiMu";   //回答题目

    public static readonly string getDanTiaoZhiWangInfo = "index.php/JhActivitys/getDanTiaoZhiWangInfo";   //获取单挑王活动信息

    public static readonly string danTiaoPk = "index.php/JhActivitys/danTiaoPk";   //挑战单挑王

    public static readonly string getDantiaoShopList = "index.php/JhActivitys/getDantiaoShopList";   //获取单挑王兑换列表

    public static readonly string exchangeDantiao = "index.php/JhActivitys/exchangeDantiao";   //兑换物品
    public static readonly string topMonsterForDanTiao = "index.php/JhActivitys/topMonsterForDanTiao";   //单挑王排行

    /// <summary>
    /// getQianChengInfo spells Cheng while the segment and the other QianCengTa actions use Ceng;
    /// only the string value reaches the server.
    /// </summary>
    public static readonly string getQianChengInfo = "index.php/QianCengTa/getQianChengInfo"; //获取千成挑战信息
    public static readonly string topMonsterForQianCeng = "index.php/QianCengTa/topMonsterForQianCeng"; //获取千成排行榜
    public static readonly string getQianCengJiangLi = "index.php/QianCengTa/getQianCengJiangLi"; //领取千成奖励
    public static readonly string qianCengPk = "index.php/QianCengTa/qianCengPk"; //挑战千成塔

    /// <summary>
    /// Option fields from here to renMingBuLuo share one segment with getNotice, lqblgz and
    /// clearAllSq above; not every one of them has a comment.
    /// </summary>
    public static readonly string getPaiHangData = "index.php/Option/getPaiHangData";    //获取排行榜分页
    public static readonly string buLuoList = "index.php/Option/buLuoList";    //请求部落列表

    public static readonly string blQiangDuo = "index.php/Option/blQiangDuo";    //请求部落抢夺列表

    public static readonly string selectCanGongXian = "index.php/Option/selectCanGongXian";  //贡献度

    public static readonly string buyGoods = "index.php/Option/buyGoods";    //购买部落物资

    public static readonly string getQiangDuoList = "index.php/Option/getQiangDuoList";    //领取部落资源列表

    public static readonly string shenQingBuLuo = "index.php/Option/shenQingBuLuo";    //申请加入部落

    public static readonly string createBl = "index.php/Option/createBl";    //创建部落

    public static readonly string buLuoChengYuan = "index.php/Option/buLuoChengYuan";
    public static readonly string tiChuBuLuo = "index.php/Option/tiChuBuLuo";    //踢出部落
    public static readonly string buLuoShenQing = "index.php/Option/buLuoShenQing";
    public static readonly string buLuoInfo = "index.php/Option/buLuoInfo";    //部落查看信息
    public static readonly string jianShe = "index.php/Option/jianShe";    //部落建设
    public static readonly string optShenQing = "index.php/Option/optShenQing";    //部落审核
    public static readonly string exitBuLuo = "index.php/Option/exitBuLuo";    //部落退出
    public static readonly string renMingBuLuo = "index.php/Option/renMingBuLuo";

    public static readonly string updateNickName = "index.php/UserInfo/updateNickName";    //修改昵称

    public static readonly string getFirstPkLogo = "index.php/UserInfo/getFirstPkLogo";    //获取初见头像

    public static readonly string buZhuaMons = "index.php/Monster/buZhuaMons";

    /// <summary>
    /// changeMonName carries the same comment as updateNickName but targets the Monster segment
    /// instead of UserInfo.
    /// </summary>
    public static readonly string changeMonName = "index.php/Monster/changeMonName";    //修改昵称

    public static readonly string xianjiMos = "index.php/Monster/xianjiMos";    //献祭精灵

    public static readonly string zhuanSheng = "index.php/Monster/zhuanSheng";    //精灵转生

    public static readonly string getRanShaoJunTuan = "index.php/JhActivitys/getRanShaoJunTuan";    //烽烟活动 军团信息

    public static readonly string ranShaoJunTuanPk = "index.php/JhActivitys/ranShaoJunTuanPk";    //烽烟活动 挑战军团

    public static readonly string getHuSongList = "index.php/JhActivitys/getHuSongList";    //胡颂护送

    public static readonly string huSong = "index.php/JhActivitys/huSong";    //护送
    public static readonly string getHuSongJL = "index.php/JhActivitys/getHuSongJL";    //获取护送奖励
    public static readonly string qiangDuoHuSong = "index.php/JhActivitys/qiangDuoHuSong";    //抢夺护送

    public static readonly string getPaiWeiUpInfo = "index.php/JhActivitys/getPaiWeiUpInfo";    //排位赛天梯信息

    public static readonly string LqDuanWeiJl = "index.php/JhActivitys/LqDuanWeiJl";    //领取段位奖励

    public static readonly string upPaiweMons = "index.php/JhActivitys/upPaiweMons";//排位赛 上阵精灵

    public static readonly string paiWeiPk = "index.php/JhActivitys/paiWeiPk";//排位赛对战

    /// <summary>
    /// LingDi has three actions: occupy, list and reward claim.
    /// </summary>
    public static readonly string occupyLingDi = "index.php/LingDi/occupyLingDi"; //占领领地

    public static readonly string getLingDiList = "index.php/LingDi/getLingDiList";  //获取领地列表
    public static readonly string getLingDiReword = "index.php/LingDi/getLingDiReword";  //领取领地收益

    /// <summary>
    /// The field getActivity maps to the action getFuLiList, so the field name does not match the
    /// server action.
    /// </summary>
    public static readonly string getActivity = "index.php/FuLi/getFuLiList"; //获取活动列表

    public static readonly string getDailyCZLq = "index.php/FuLi/getDailyCZLq";  //每日充值

    public static readonly string getHdXhzsLq = "index.php/FuLi/getHdXhzsLq";  //获取消耗钻石

    public static readonly string getSWLLq = "index.php/FuLi/getSWLLq";  //获取精灵重现

    public static readonly string getMxLq = "index.php/FuLi/getMxLq";
    /// <summary>
    /// getXianShiChongZhi and getXianShiChongZhiLQ pair a read with a claim; here the suffix is
    /// upper-case LQ, unlike the Lq suffix on the other FuLi claim paths.
    /// </summary>
    public static readonly string getXianShiChongZhiLQ = "index.php/FuLi/getXianShiChongZhiLQ";

    public static readonly string getXianShiChongZhi = "index.php/FuLi/getXianShiChongZhi"; //获取限时充值

    /// <summary>
    /// From here several FuLi field names differ fully from their action segments (getLJCZActivity
    /// → getSumChongZhi, getExchangeUrl → fuli_duiHuan_gouMai, getLunch → eatFood, getWishImgsUrl →
    /// doWish), so the string, not the name, identifies the action.
    /// </summary>
    public static readonly string getLJCZActivity = "index.php/FuLi/getSumChongZhi"; //获取累计充值
    public static readonly string getLqLJCZ = "index.php/FuLi/getSumChongZhiJl"; //获取累计充值领取
    public static readonly string getExchangeActivity = "index.php/FuLi/fuli_duiHuan"; //获取兑换列表
    public static readonly string getExchangeUrl = "index.php/FuLi/fuli_duiHuan_gouMai"; //购买兑换的物品
    public static readonly string getLunchInfoUrl = "index.php/FuLi/getFoodInfo";  //获取午餐信息 
    public static readonly string getLunch = "index.php/FuLi/eatFood";  //进食
    public static readonly string getWishInfoUrl = "index.php/FuLi/getWishInfo";  //获取wish次数信息
    public static readonly string getWishImgsUrl = "index.php/FuLi/doWish"; //发送wish指令
    public static readonly string getWishPrize="index.php/FuLi/getWishWp"; //获取wish奖品
    public static readonly string getKaiFuQianDaoList = "index.php/FuLi/getKaiFuQianDaoList"; //获取开服签到
    public static readonly string getKaiFuQianDaoJiangLi = "index.php/FuLi/getKaiFuQianDaoJiangLi"; //领取开服奖励
    /// <summary>
    /// getKaiFuAllInfo shares its comment with getKaiFuQianDaoJiangLi but calls a different action.
    /// </summary>
    public static readonly string getKaiFuAllInfo = "index.php/FuLi/getKaiFuAllInfo"; //领取开服奖励

    /// <summary>
    /// FactionFight actions mostly drop the bl prefix of their field names (blExitRoom → exitRoom,
    /// blBattle → Battle, blselectRoom → selectRoom), while blReady, blOpenMap and blCloseMap keep
    /// it.
    /// </summary>
    public static readonly string blExitRoom = "index.php/FactionFight/exitRoom";  //部落退出房间
    public static readonly string blCreateFactionRoom = "index.php/FactionFight/createFactionRoom";//部落创建活动地图
    public static readonly string blBattle = "index.php/FactionFight/Battle";//部落查看战报
    public static readonly string blTRRoom = "index.php/FactionFight/TRRoom";//部落地图交换
    public static readonly string blselectRoom = "index.php/FactionFight/selectRoom";
    public static readonly string blinRoom = "index.php/FactionFight/inRoom";
    public static readonly string blReLoad = "index.php/FactionFight/ReLoad";
    public static readonly string blReady = "index.php/FactionFight/blReady";
    public static readonly string blOpenMap = "index.php/FactionFight/blOpenMap";//部落打开地图
    public static readonly string blCloseMap = "index.php/FactionFight/blCloseMap";//部落关闭地图
    public static readonly string goBlPK = "index.php/FactionFight/goBlPK";//地图PK
    //仓库
    public static readonly string wupinCK="index.php/WpAndMonStore/getWpInfo";//获取物品仓库
    /// <summary>
    /// wupinCK and monCK map to getWpInfo and getMonInfo; StoreThings, WpCkSj and SwCkSj start
    /// upper case in the path, while their fields do not.
    /// </summary>
    public static readonly string monCK = "index.php/WpAndMonStore/getMonInfo";//获取精灵仓库
    public static readonly string storeThings = "index.php/WpAndMonStore/StoreThings";//物品/精灵存入仓库
    public static readonly string getStoreThings = "index.php/WpAndMonStore/getStoreThings";//提取物品/精灵 到身上
    public static readonly string wpCkSj = "index.php/WpAndMonStore/WpCkSj";//扩充物品仓库容量
    public static readonly string swCkSj = "index.php/WpAndMonStore/SwCkSj";//扩充精灵仓库容量
    public static readonly string getBlCkInfo = "index.php/WpAndMonStore/getBlCkInfo";  //部落仓库信息
    public static readonly string hGChengYuan = "index.php/WpAndMonStore/hGChengYuan";  //获取成员信息
    public static readonly string zengSongTCY = "index.php/WpAndMonStore/zengSongTCY";  //赠送物品,精灵
    /// <summary>
    /// defendBattle, getDefend and downBattle return to the PkInfo segment; getDefend maps to the
    /// action getDefendInfo.
    /// </summary>
    public static readonly string defendBattle = "index.php/PkInfo/defendBattle"; //上阵精灵防守
    public static readonly string getDefend = "index.php/PkInfo/getDefendInfo";
    public static readonly string downBattle = "index.php/PkInfo/downBattle";//精灵下阵防守

    /// <summary>
    /// XiaoYouXi is a second mini-game path set, separate from OtherGames above.
    /// </summary>
    public static readonly string getYXInfo = "index.php/XiaoYouXi/getYXInfo";//小游戏获取奖励

    public static readonly string riskGame = "index.php/XiaoYouXi/riskGame";//刷新小游戏

    public static readonly string postYXScore = "index.php/XiaoYouXi/postYXScore";//提交小游戏游戏数据

    /// <summary>
    /// In the ChenHao actions, getChInfo maps to getCHInfo, with an upper-case H in the path.
    /// </summary>
    public static readonly string getUserCh = "index.php/ChenHao/getUserCh";//获取用户称号

    public static readonly string getChInfo = "index.php/ChenHao/getCHInfo";//获取称号信息

    public static readonly string useCh = "index.php/ChenHao/useCh";//使用称号

    public static readonly string cancelCh = "index.php/ChenHao/cancelCh";//取消称号的展示

    /// <summary>
    /// The JunTuan set mirrors FactionFight: create, exit, select, enter, battle, ready, TRRoom,
    /// reload, open and close map, and PK; jtinRoom maps to jtInRoom.
    /// </summary>
    public static readonly string createJTRoom = "index.php/JunTuan/createJTRoom";//军团创建活动地图

    public static readonly string jtExitRoom = "index.php/JunTuan/jtExitRoom";  //军团退出房间

    public static readonly string selectJTRoom = "index.php/JunTuan/selectJTRoom";//军团查询房间

    public static readonly string jtinRoom = "index.php/JunTuan/jtInRoom";//军团进入房间

    public static readonly string jtBattle = "index.php/JunTuan/jtBattle";//军团查询战报

    public static readonly string jtReady = "index.php/JunTuan/jtReady";//军团准备

    public static readonly string jtTRRoom = "index.php/JunTuan/TRRoom";//军团统治交换

    public static readonly string jtReLoad = "index.php/JunTuan/jtReLoad";//军团刷新

    public static readonly string jtOpenMap = "index.php/JunTuan/jtOpenMap";//军团打开地图

    public static readonly string jtCloseMap = "index.php/JunTuan/jtCloseMap";//军团关闭地图

    public static readonly string goJTPK = "index.php/JunTuan/goJTPK";//地图PK



    /// <summary>
    /// MapStarJl has an info-and-claim pair, as does getBzdhInfo/sureBzdh under FuLi below.
    /// </summary>
    public static readonly string getMapStarJlInfo = "index.php/MapStarJl/getMapStarJlInfo";  //获取通关奖励领取信息

    public static readonly string sureStarLq = "index.php/MapStarJl/sureStarLq";//领取通关奖励

    public static readonly string getBzdhInfo = "index.php/FuLi/getBzdhInfo";//获取补足兑换信息

    public static readonly string sureBzdh = "index.php/FuLi/sureBzdh";//确认兑换补足物品

    public static readonly string getRedPointMsg = "index.php/Chat/getRedPointMsg"; //获取红点的类容

    public static readonly string rongLianJy = "index.php/Option2/rongLianJy"; //课题融炼

    public static readonly string getYiYuInfo = "index.php/PkInfo/getYiYuInfo"; //获取异域挑战信息

    public static readonly string pkWithYiYu = "index.php/PkInfo/pkWithYiYu";//异域挑战PK

    /// <summary>
    /// The Kof paths cover info, battle report, matching and reload; startKoftMatch keeps the
    /// letters Koft in both the field name and the path.
    /// </summary>
    public static readonly string getKofInfo = "index.php/Kof/getKofInfo";//查询跨服
    public static readonly string kofBattle = "index.php/Kof/kofBattle";//跨服查看战报
    public static readonly string startKoftMatch = "index.php/Kof/startKoftMatch";//跨服匹配
    public static readonly string kofReLoad = "index.php/Kof/kofReLoad";//跨服刷新

    public static readonly string getZBTJ = "index.php/Option2/getZBTJ";//周版统计

    public static readonly string getBuLuoBossInfo = "index.php/Option/getBuLuoBossInfo";//部落野外BOSS成员领取信息

    public static readonly string pkBlBoss = "index.php/Option/pkBlBoss";//部落野外BOSS

    /// <summary>
    /// getYiYuPos is under Option2, not PkInfo, where getYiYuInfo and pkWithYiYu live.
    /// </summary>
    public static readonly string getYiYuPos = "index.php/Option2/getYiYuPos";//INDEX重置异域挑战次数

    /// <summary>
    /// getZfInfo, userZf, capChangeZf and getcapZfInfo all use the PkInfo segment.
    /// </summary>
    public static readonly string getZfInfo = "index.php/PkInfo/getZfInfo";//组阵信息获取

    public static readonly string userZf = "index.php/PkInfo/userZf";//组阵成功

    public static readonly string capChangeZf = "index.php/PkInfo/capChangeZf";
    public static readonly string getcapZfInfo = "index.php/PkInfo/getcapZfInfo";

    /// <summary>
    /// getKaPaiZhuangBei maps to the action getLv20Wp, and checkLv20Wp below shares that Lv20Wp
    /// stem.
    /// </summary>
    public static readonly string getKaPaiZhuangBei = "index.php/FuLi/getLv20Wp";//领取卡牌极品装备

    public static readonly string checkLv20Wp = "index.php/FuLi/checkLv20Wp";//检测红点

    public static readonly string everyDayResearch = "index.php/FuLi/everyDayResearch";//福利抽奖

    public static readonly string getGuaJiJl = "index.php/FuLi/getGuaJiJl";//领取挂机奖励

    public static readonly string getGuaJiData = "index.php/FuLi/getGuaJiData";//获取挂机进度部分信息
    /// <summary>
    /// WorldSynPk has three actions; mian_GetWorldFirst5Data mixes an underscore with capitals, and
    /// its field name matches the path exactly.
    /// </summary>
    public static readonly string startWorldPk = "index.php/WorldSynPk/startWorldPk";//世界同步挑战

    public static readonly string mian_GetWorldFirst5Data = "index.php/WorldSynPk/mian_GetWorldFirst5Data";

    public static readonly string getWorldPkInfo = "index.php/WorldSynPk/getWorldPkInfo";//获取战报

    /// <summary>
    /// selectMonsterRaiders, upMonsterRaiders and monsterGivelike share the Option2 segment.
    /// </summary>
    public static readonly string selectMonsterRaiders = "index.php/Option2/selectMonsterRaiders";//精灵攻略列表
    public static readonly string upMonsterRaiders = "index.php/Option2/upMonsterRaiders";//精灵攻略

    public static readonly string monsterGivelike = "index.php/Option2/monsterGivelike";

    /// <summary>
    /// getMonsterHuiShou and reMonsterHuiShou share the same comment but are different actions;
    /// receiveMonsterHuiShou is the third FuLi path for this feature.
    /// </summary>
    public static readonly string getMonsterHuiShou = "index.php/FuLi/getMonsterHuiShou";//精灵回收
    public static readonly string reMonsterHuiShou = "index.php/FuLi/reMonsterHuiShou";//精灵回收
    public static readonly string receiveMonsterHuiShou = "index.php/FuLi/receiveMonsterHuiShou";//回收钻石奖励领取
}
