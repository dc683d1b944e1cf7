// The start: stands in for the Unity player. It loads the first scene ("loading"), runs frames and reads
// typed commands, one a line, from standard input (see README), printing what the game logs and shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static readonly Assembly Game = typeof(VersionUpdate).Assembly;

    /// <summary>The scene table: only the objects that no script creates or looks up itself.</summary>
    static readonly Dictionary<string, string[][]> Scenes = new Dictionary<string, string[][]>
    {
        { "loading", new[] { new[] { "loading", "VersionUpdate" } } },
        { "main", new[] {
            new[] { "Window/dialog/getMsg", "HttpGetMsg" },
            new[] { "Window/useInfo!", "SeeUserInfo" },   // the player profile (PaiHangBang finds it here; the SUI fields hold it)
            new[] { "MainCameraUM", "UIUtilManager", "SUI=Window/useInfo" },
            new[] { "MainCameraUM/newPlayerGuide", "NewPlayerGuide" },
            new[] { "AssetManager", "AssetManager" },
            new[] { "Window", "InitJhData" },
            new[] { "Window/ScenceWinowMain/scrollDialog", "ScrollDialog" },
            new[] { "Window/Chat/btns0", "Button", "onClick=Window/Chat:ChatGetMessage.leftClick:Window/Chat/btns0" }, new[] { "Window/Chat/btns1", "Button", "onClick=Window/Chat:ChatGetMessage.leftClick:Window/Chat/btns1" },   // the channel tabs
            new[] { "Window/Chat/btns2", "Button", "onClick=Window/Chat:ChatGetMessage.leftClick:Window/Chat/btns2" }, new[] { "Window/Chat/btns3", "Button", "onClick=Window/Chat:ChatGetMessage.leftClick:Window/Chat/btns3" },
            new[] { "Window/Chat/btns4", "Button", "onClick=Window/Chat:ChatGetMessage.leftClick:Window/Chat/btns4" },
            new[] { "Window/Chat!", "ChatGetMessage", "SUI=Window/useInfo", "ChatGetMessage.chatItemMe=@dialog/Chat/chatItemMe", "ChatGetMessage.chatItemOther=@dialog/Chat/chatItemOther" },   // its row templates: assets
            new[] { "Window/firents!", "FirendsControls", "SUI=Window/useInfo", "FirendsControls.firendItem=@dialog/firents/firendItem", "FirendsControls.firendSayItem=@dialog/firents/firendSayItem",
                "FirendsControls.meSayItem=@dialog/firents/meSayItem" },
            new[] { "Window/firents/bg/selectFirendWindow/tJFriends0/Button", "Button", "onClick=Window/firents/bg/selectFirendWindow:AddFriend.addTJ:0" },   // each recommended friend's add button
            new[] { "Window/firents/bg/selectFirendWindow/tJFriends1/Button", "Button", "onClick=Window/firents/bg/selectFirendWindow:AddFriend.addTJ:1" },
            new[] { "Window/firents/bg/selectFirendWindow/tJFriends2/Button", "Button", "onClick=Window/firents/bg/selectFirendWindow:AddFriend.addTJ:2" },
            new[] { "Window/firents/bg/selectFirendWindow/tJFriends3/Button", "Button", "onClick=Window/firents/bg/selectFirendWindow:AddFriend.addTJ:3" },
            new[] { "Window/firents/bg/selectFirendWindow!", "AddFriend" },
            new[] { "Window/firents/firendItParent/sysMsg", "Button", "onClick=Window/firents:FirendsControls.sysMsgClick" },
            new[] { "Window/dialog/userInfo!", "UserScript" },
            new[] { "Window/PkEvent/PkResultDialog!" },   // the result, opened when the fight ends
            new[] { "Window/PkEvent", "PKControl" },
            new[] { "Window/ScenceWinowMain!", "InitScenceWindowMain" },
            new[] { "Window/PkEvent/pkView/MC", "MoveControl" },   // the fight field (MoveControl) is open in the fight's view: its coroutines play the replay
            new[] { "Window/PkEvent/pkView/gongLvBt!", "Button", "onClick=Window/PkEvent:PKControl.openGongLv" },   // the level-guide button of an adventure fight
            new[] { "Window/Adventure!", "LevelControl" },
            new[] { "Window/maps!", "MapControl" },
            new[] { "Window/dialog/shiWuLian/tiaozhan", "Button", "onClick=Window/dialog/shiWuLian:ShiWuLian.tiaoZhan" },   // the food chain's challenge button (the guide finds it by name) and its close
            new[] { "Window/dialog/shiWuLian/close", "Button", "onClick=MainCameraUM/closeGmScritp:CloseGameObject.closeGM:Window/dialog/shiWuLian" },
            new[] { "Window/dialog/shiWuLian!", "ShiWuLian", "tiaoZhanBt=Window/dialog/shiWuLian/tiaozhan" },
            new[] { "Window/ScenceWinowMain/itemScroll/shiwulian", "Button", "onClick=MainCameraUM/showGmScritp:ShowGameObject.showGM:Window/dialog/shiWuLian" },   // the main window's food chain button
            new[] { "Window/dialog/chengJiu!", "ChengJiu" },
            new[] { "Window/ScenceWinowMain/chengJiu", "Button", "onClick=MainCameraUM/showGmScritp:ShowGameObject.showGM:Window/dialog/chengJiu" },   // the main window's achievements button
            new[] { "Window/dialog/riChang!", "RiChang", "daoMuMask=Window/dialog/riChang/bg/content/daomu/mask", "daTiMask=Window/dialog/riChang/bg/content/dati/mask", "husonMask=Window/dialog/riChang/bg/content/husong/mask",
                "ranShaoMask=Window/dialog/riChang/bg/content/ransaojuntuan/mask", "minGameMask=Window/dialog/riChang/bg/content/minGame/mask", "tongLingMask=Window/dialog/riChang/bg/content/tongling/mask", "paiWeiMask=Window/dialog/riChang/bg/content/paiwei/mask",
                "pk3v3Mask=Window/dialog/riChang/bg/content/pk3v3/mask", "qianCengMask=Window/dialog/riChang/bg/content/qianCengTa/mask", "lingDiMask=Window/dialog/riChang/bg/content/lingDi/mask",
                "dantiaoMask=Window/dialog/riChang/bg/content/danTiao/mask", "moShouMask=Window/dialog/riChang/bg/content/moShou/mask" },   // the daily hub: a tile an activity (named as NewPlayerGuide finds it), its lock mask (red points sit on the tile), its button Image
            new[] { "Window/dialog/riChang/bg/content/daomu/Image", "Button", "onClick=Window/dialog/riChang:RiChang.openDaoMu:Window/dialog/kaoGu" },
            new[] { "Window/dialog/riChang/bg/content/dati/Image", "Button", "onClick=Window/dialog/riChang:RiChang.openDaTi:Window/dialog/dati" },
            new[] { "Window/dialog/riChang/bg/content/husong/Image", "Button", "onClick=Window/dialog/riChang:RiChang.openHuSongCaiBao:Window/dialog/escort" },
            new[] { "Window/dialog/riChang/bg/content/ransaojuntuan/Image", "Button", "onClick=Window/dialog/riChang:RiChang.opeRanShao:Window/dialog/ranShaoJunTuan" },
            new[] { "Window/dialog/riChang/bg/content/minGame/Image", "Button", "onClick=MainCameraUM:UIUtilManager.setParent:Window/dialog", "onClick=Window/dialog/riChang:RiChang.opeMinGame:dialog/everyDayGame" },
            new[] { "Window/dialog/riChang/bg/content/tongling/Image", "Button", "onClick=MainCameraUM:UIUtilManager.setParent:Window/dialog", "onClick=Window/dialog/riChang:RiChang.opeTongLing:dialog/tongling" },
            new[] { "Window/dialog/riChang/bg/content/paiwei/Image", "Button", "onClick=Window/dialog/riChang:RiChang.openPaiWei:Window/dialog/paiwei" },
            new[] { "Window/dialog/riChang/bg/content/pk3v3/Image", "Button", "onClick=MainCameraUM:UIUtilManager.setParent:Window/dialog", "onClick=Window/dialog/riChang:RiChang.opPk3V3:dialog/kof" },   // 戰斗到底: the three-monster KOF match
            new[] { "Window/dialog/riChang/bg/content/qianCengTa/Image", "Button", "onClick=Window/dialog/riChang:RiChang.openQianCeng:Window/dialog/qianCengTa" },
            new[] { "Window/dialog/riChang/bg/content/lingDi/Image", "Button", "onClick=Window/dialog/riChang:RiChang.openLingDi:Window/dialog/lingDi" },
            new[] { "Window/dialog/riChang/bg/content/danTiao/Image", "Button", "onClick=MainCameraUM:UIUtilManager.setParent:Window/dialog", "onClick=Window/dialog/riChang:RiChang.opeDanTiao:dialog/DanTiao" },
            new[] { "Window/dialog/riChang/bg/content/moShou/Image", "Button", "onClick=MainCameraUM:UIUtilManager.setParent:Window/dialog", "onClick=Window/dialog/riChang:RiChang.opeMoShou:dialog/sgjuntuan" },
            new[] { "Window/dialog/riChang/bg/close", "Button", "onClick=Window/dialog/riChang:RiChang.CloseRiChang" },
            new[] { "Window/ScenceWinowMain/richang", "Button", "onClick=MainCameraUM/showGmScritp:ShowGameObject.showGM:Window/dialog/riChang" },   // the main window's daily hub button
            new[] { "Window/ScenceWinowMain/fuLi", "ShowFuli", "dialog=Window/dialog", "CZJM=Window/dialog/chongzhi" },
            new[] { "Window/dialog/huoyue/bg/heshuo/box0" }, new[] { "Window/dialog/huoyue/bg/heshuo/box1" }, new[] { "Window/dialog/huoyue/bg/heshuo/box2" },
            new[] { "Window/dialog/huoyue/bg/heshuo/box3" }, new[] { "Window/dialog/huoyue/bg/heshuo/box4" },
            new[] { "Window/dialog/huoyue/guaJi!", "MZG_GuaJi" },
            new[] { "Window/dialog/huoyue/sl", "Slider", "Slider.maxValue=150" },   // the points bar: five chests of 30 points each
            new[] { "Window/dialog/huoyue!", "HuoYue", "firendGm=Window/firents", "daoMuGm=Window/dialog/kaoGu", "daTiGm=Window/dialog/dati", "huSongGm=Window/dialog/escort", "lingDiGm=Window/dialog/lingDi",
                "paiWeiGm=Window/dialog/paiwei", "qianCengTaGm=Window/dialog/qianCengTa", "ranshaoGm=Window/dialog/ranShaoJunTuan", "chuangZaoGm=Window/dialog/createMoester", "MapGm=Window/maps", "huSong=Window/dialog/escort", "HuoYue.wpItem=@dialog/huoyueItem/wpItem" },   // the panels its tasks' "go" opens (robbing a caravan too: the escort panel)
            new[] { "Window/dialog/chongzhi!", "ChongZhi" },
            new[] { "Window/dialog/dati!", "DaTi" },
            new[] { "Window/dialog/kaoGu!", "KaoGu" },
            new[] { "Window/dialog/kaoGu/anim", "Animator", "Bao" },   // the dig animation's event calls Bao.hideWp
            new[] { "Window/dialog/TalentSystem!", "TalentSystem" },
            // A, B: start, account and player panels
            new[] { "Window/Adventure/maps", "Button", "onClick=Window/Adventure:Adventure.openMaps" },   // the level panel's back button: the region map
            new[] { "Window/ScenceWinowMain/itemScroll/maps", "Button", "onClick=MainCameraUM/showGmScritp:ShowGameObject.showGM:Window/maps" },   // the main window's region map button
            new[] { "Window/ScenceWinowMain/itemScroll/tanSuo", "Button", "onClick=MainCameraUM:UIUtilManager.setParent:Window", "onClick=MainCameraUM:UIUtilManager.instenceGm:dialog/ExploreChooseUI" },   // the explore button
            new[] { "Window/dialog/userInfo/shulianParent/jingling/exp", "Text" }, new[] { "Window/dialog/userInfo/shulianParent/jingling/lv", "Text" },   // the race proficiency rows
            new[] { "Window/dialog/userInfo/shulianParent/juyan/exp", "Text" }, new[] { "Window/dialog/userInfo/shulianParent/juyan/lv", "Text" },
            new[] { "Window/dialog/userInfo/shulianParent/longzu/exp", "Text" }, new[] { "Window/dialog/userInfo/shulianParent/longzu/lv", "Text" },
            new[] { "Window/dialog/userInfo/shulianParent/putong/exp", "Text" }, new[] { "Window/dialog/userInfo/shulianParent/putong/lv", "Text" },
            new[] { "Window/dialog/userInfo/shulianParent/shouzu/exp", "Text" }, new[] { "Window/dialog/userInfo/shulianParent/shouzu/lv", "Text" },
            new[] { "Window/dialog/userInfo/shulianParent/wangling/exp", "Text" }, new[] { "Window/dialog/userInfo/shulianParent/wangling/lv", "Text" },
            new[] { "Window/dialog/userInfo/shulianParent/najia/exp", "Text" }, new[] { "Window/dialog/userInfo/shulianParent/najia/lv", "Text" },
            new[] { "Window/dialog/userInfo/chenHao!", "UserChenHao", "UserChenHao.chItem=@dialog/chenHao/chItem" },   // the title row template: an asset
            new[] { "Window/dialog/changeHead!", "ChangeHead", "ChangeHead.headItem=@dialog/changeHead/headItem" },   // the head button template: an asset
            new[] { "Window/dialog/gaiMing!", "GaiMing" },
            new[] { "Window/dialog/vip/levels/vip1", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:1" }, new[] { "Window/dialog/vip/levels/vip2", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:2" }, new[] { "Window/dialog/vip/levels/vip3", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:3" }, new[] { "Window/dialog/vip/levels/vip4", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:4" }, new[] { "Window/dialog/vip/levels/vip5", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:5" },   // the VIP page's level buttons (VIP1..15), each showing its level's privileges
            new[] { "Window/dialog/vip/levels/vip6", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:6" }, new[] { "Window/dialog/vip/levels/vip7", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:7" }, new[] { "Window/dialog/vip/levels/vip8", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:8" }, new[] { "Window/dialog/vip/levels/vip9", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:9" }, new[] { "Window/dialog/vip/levels/vip10", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:10" },
            new[] { "Window/dialog/vip/levels/vip11", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:11" }, new[] { "Window/dialog/vip/levels/vip12", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:12" }, new[] { "Window/dialog/vip/levels/vip13", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:13" }, new[] { "Window/dialog/vip/levels/vip14", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:14" }, new[] { "Window/dialog/vip/levels/vip15", "Button", "onClick=Window/dialog/vip:VipDescription.vipClick:15" },
            new[] { "Window/dialog/vip!", "VipDescription" },

            // C, D: monster and item panels
            new[] { "Window/dialog/Monsters/bg/monsterSelect/xingGeLabel", "MonCanXingGe" },
            new[] { "Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/0", "Button", "onClick=Window/dialog/Monsters/bg/rightZhuangBei:WupinSelect.zhuangBeiClickItem:0" }, new[] { "Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/1", "Button", "onClick=Window/dialog/Monsters/bg/rightZhuangBei:WupinSelect.zhuangBeiClickItem:1" }, new[] { "Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/2", "Button", "onClick=Window/dialog/Monsters/bg/rightZhuangBei:WupinSelect.zhuangBeiClickItem:2" }, new[] { "Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/3", "Button", "onClick=Window/dialog/Monsters/bg/rightZhuangBei:WupinSelect.zhuangBeiClickItem:3" }, new[] { "Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/4", "Button", "onClick=Window/dialog/Monsters/bg/rightZhuangBei:WupinSelect.zhuangBeiClickItem:4" }, new[] { "Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/5", "Button", "onClick=Window/dialog/Monsters/bg/rightZhuangBei:WupinSelect.zhuangBeiClickItem:5" },
            new[] { "Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/6", "Button", "onClick=Window/dialog/Monsters/bg/rightZhuangBei:WupinSelect.zhuangBeiClickItem:6" }, new[] { "Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/7", "Button", "onClick=Window/dialog/Monsters/bg/rightZhuangBei:WupinSelect.zhuangBeiClickItem:7" }, new[] { "Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/8", "Button", "onClick=Window/dialog/Monsters/bg/rightZhuangBei:WupinSelect.zhuangBeiClickItem:8" }, new[] { "Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/9", "Button", "onClick=Window/dialog/Monsters/bg/rightZhuangBei:WupinSelect.zhuangBeiClickItem:9" }, new[] { "Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/10", "Button", "onClick=Window/dialog/Monsters/bg/rightZhuangBei:WupinSelect.zhuangBeiClickItem:10" }, new[] { "Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/11", "Button", "onClick=Window/dialog/Monsters/bg/rightZhuangBei:WupinSelect.zhuangBeiClickItem:11" },
            new[] { "Window/dialog/Monsters/bg/rightZhuangBei!", "WupinSelect", "wupinParent=Window/dialog/Monsters/bg/rightZhuangBei/selectWupin" },   // the equipment, gene and stone picker with its 12 item slots (each wired to zhuangBeiClickItem with its index)
            new[] { "Window/dialog/Monsters/baozi!", "BaoZi" },
            new[] { "Window/dialog/Monsters/bg/monsterSelect/skParent/skParent_0", "Button", "onClick=Window/dialog/Monsters/bg/monsterSelect:MonsterSelect.skillClick:0" }, new[] { "Window/dialog/Monsters/bg/monsterSelect/skParent/skParent_1", "Button", "onClick=Window/dialog/Monsters/bg/monsterSelect:MonsterSelect.skillClick:1" },   // the ten skill buttons
            new[] { "Window/dialog/Monsters/bg/monsterSelect/skParent/skParent_2", "Button", "onClick=Window/dialog/Monsters/bg/monsterSelect:MonsterSelect.skillClick:2" }, new[] { "Window/dialog/Monsters/bg/monsterSelect/skParent/skParent_3", "Button", "onClick=Window/dialog/Monsters/bg/monsterSelect:MonsterSelect.skillClick:3" },
            new[] { "Window/dialog/Monsters/bg/monsterSelect/skParent/skParent_4", "Button", "onClick=Window/dialog/Monsters/bg/monsterSelect:MonsterSelect.skillClick:4" }, new[] { "Window/dialog/Monsters/bg/monsterSelect/skParent/skParent_5", "Button", "onClick=Window/dialog/Monsters/bg/monsterSelect:MonsterSelect.skillClick:5" },
            new[] { "Window/dialog/Monsters/bg/monsterSelect/skParent/skParent_6", "Button", "onClick=Window/dialog/Monsters/bg/monsterSelect:MonsterSelect.skillClick:6" }, new[] { "Window/dialog/Monsters/bg/monsterSelect/skParent/skParent_7", "Button", "onClick=Window/dialog/Monsters/bg/monsterSelect:MonsterSelect.skillClick:7" },
            new[] { "Window/dialog/Monsters/bg/monsterSelect/skParent/skParent_8", "Button", "onClick=Window/dialog/Monsters/bg/monsterSelect:MonsterSelect.skillClick:8" }, new[] { "Window/dialog/Monsters/bg/monsterSelect/skParent/skParent_9", "Button", "onClick=Window/dialog/Monsters/bg/monsterSelect:MonsterSelect.skillClick:9" },
            new[] { "Window/dialog/Monsters/bg/monsterSelect", "MonsterSelect" },
            new[] { "Window/dialog/Monsters!" },   // the monster screen (the bag finds its script at bg/monsterSelect)
            new[] { "Window/dialog/createMoester/xibaoMons/source/0", "CreateItemDown", "CreateItemDown.index=0" }, new[] { "Window/dialog/createMoester/xibaoMons/source/1", "CreateItemDown", "CreateItemDown.index=1" }, new[] { "Window/dialog/createMoester/xibaoMons/source/2", "CreateItemDown", "CreateItemDown.index=2" }, new[] { "Window/dialog/createMoester/xibaoMons/source/3", "CreateItemDown", "CreateItemDown.index=3" },
            new[] { "Window/dialog/createMoester/xibaoMons/source/4", "CreateItemDown", "CreateItemDown.index=4" }, new[] { "Window/dialog/createMoester/xibaoMons/source/5", "CreateItemDown", "CreateItemDown.index=5" }, new[] { "Window/dialog/createMoester/xibaoMons/source/6", "CreateItemDown", "CreateItemDown.index=6" },
            new[] { "Window/dialog/createMoester/xibaoMons/resultGm!", "CreateMoResult" },
            new[] { "Window/dialog/createMoester/xibaoMons", "CreateMoester" },
            new[] { "Window/dialog/createMoester!" },   // the cell tray (its seven cell slots), the creation result
            new[] { "Window/dialog/handbook!", "HandBook" },
            new[] { "Window/dialog/buZhens/select/parentGw/s0/0", "BuZhenDragMe" }, new[] { "Window/dialog/buZhens/select/parentGw/s1/1", "BuZhenDragMe" }, new[] { "Window/dialog/buZhens/select/parentGw/s2/2", "BuZhenDragMe" }, new[] { "Window/dialog/buZhens/select/parentGw/s3/3", "BuZhenDragMe" },
            new[] { "Window/dialog/buZhens/select/parentGw/s4/4", "BuZhenDragMe" }, new[] { "Window/dialog/buZhens/select/parentGw/s5/5", "BuZhenDragMe" }, new[] { "Window/dialog/buZhens/select/parentGw/s6/6", "BuZhenDragMe" }, new[] { "Window/dialog/buZhens/select/parentGw/s7/7", "BuZhenDragMe" },
            new[] { "Window/dialog/buZhens/select", "BuZhenSelectMonster" },
            new[] { "Window/dialog/buZhens/pk/1/btn", "Button" }, new[] { "Window/dialog/buZhens/pk/1/name", "Text" }, new[] { "Window/dialog/buZhens/pk/1", "BuZhenDropMe" },
            new[] { "Window/dialog/buZhens/pk/2/btn", "Button" }, new[] { "Window/dialog/buZhens/pk/2/name", "Text" }, new[] { "Window/dialog/buZhens/pk/2", "BuZhenDropMe" },
            new[] { "Window/dialog/buZhens/pk/3/btn", "Button" }, new[] { "Window/dialog/buZhens/pk/3/name", "Text" }, new[] { "Window/dialog/buZhens/pk/3", "BuZhenDropMe" },
            new[] { "Window/dialog/buZhens/pk/4/btn", "Button" }, new[] { "Window/dialog/buZhens/pk/4/name", "Text" }, new[] { "Window/dialog/buZhens/pk/4", "BuZhenDropMe" },
            new[] { "Window/dialog/buZhens/pk/5/btn", "Button" }, new[] { "Window/dialog/buZhens/pk/5/name", "Text" }, new[] { "Window/dialog/buZhens/pk/5", "BuZhenDropMe" },
            new[] { "Window/dialog/buZhens/pk/6/btn", "Button" }, new[] { "Window/dialog/buZhens/pk/6/name", "Text" }, new[] { "Window/dialog/buZhens/pk/6", "BuZhenDropMe" },
            new[] { "Window/dialog/buZhens/pk/7/btn", "Button" }, new[] { "Window/dialog/buZhens/pk/7/name", "Text" }, new[] { "Window/dialog/buZhens/pk/7", "BuZhenDropMe" },
            new[] { "Window/dialog/buZhens/pk/8/btn", "Button" }, new[] { "Window/dialog/buZhens/pk/8/name", "Text" }, new[] { "Window/dialog/buZhens/pk/8", "BuZhenDropMe" },
            new[] { "Window/dialog/buZhens/pk/9/btn", "Button" }, new[] { "Window/dialog/buZhens/pk/9/name", "Text" }, new[] { "Window/dialog/buZhens/pk/9", "BuZhenDropMe" },
            new[] { "Window/dialog/buZhens/pk", "PkPostion", "PkPostion.zfBtn=@dialog/buZhens/zfBtn" },   // the formation button template: an asset
            new[] { "Window/dialog/buZhens!" },   // the formation: 8 draggable picks, 9 slots that take drops
            new[] { "Window/dialog/TalentSystem/itemParent/atk", "ItemModel", "ItemModel.itemFd=gongji", "ItemModel.itemName=攻擊" },   // the talent rows
            new[] { "Window/dialog/TalentSystem/itemParent/def", "ItemModel", "ItemModel.itemFd=fangyu", "ItemModel.itemName=防禦" },
            new[] { "Window/dialog/backpacks/wupinItem!", "WuPinGmselect" },   // the bag's slot template
            new[] { "Window/dialog/backpacks/selectShuLianGm!", "SelectShuLianDu" },
            new[] { "Window/dialog/backpacks!", "Backpacks", "monsterDG=Window/dialog/Monsters", "createMoester=Window/dialog/createMoester", "chongzhiGm=Window/dialog/chongzhi", "gaiMingGm=Window/dialog/gaiMing" },   // the bag
            new[] { "Window/dialog/cangku/wupinItem!", "WuPinGmselect" }, new[] { "Window/dialog/cangku/ckModel!", "CkswModel" }, new[] { "Window/dialog/cangku/sDialog!", "StoreDialog" },
            new[] { "Window/dialog/cangku!", "StoreHouse" },   // the warehouse, its item and monster slot templates
            new[] { "Window/dialog/shops/shopItem!", "ShopItemData" }, new[] { "Window/dialog/shops/SMI/sksParent/sk0", "PKCanMoInfoDown" }, new[] { "Window/dialog/shops/SMI", "ShopMonsterInfo" },
            new[] { "Window/dialog/shops!", "ShopManager" },   // the shop, its row template and monster card
            new[] { "Window/dialog/chuShouMon/monItem!", "MonsterItemScript" },
            new[] { "Window/dialog/chuShouMon!", "ShopChuShouMon" },   // the monster sale
            new[] { "Window/dialog/tools/zhuZhaoGm/wpItem!", "WuPinGmselect" },
            new[] { "Window/dialog/tools/zhuZhaoGm!", "ZhuZao" },   // the forge and gene fusion
            new[] { "Window/ScenceWinowMain/itemScroll/createMonster", "Button", "onClick=MainCameraUM/showGmScritp:ShowGameObject.showGM:Window/dialog/createMoester" },   // the main window's lab button

            // E, G, H: adventure, mini-games and activities
            new[] { "Window/testGames", "TestOpenSmallGame" },   // the editor's mini-game test launcher
            new[] { "MainCameraUM/baoXiang/baoxiangs0", "Image", "Button", "onClick=MainCameraUM/baoXiang:BaoXiang.openBaoXiang:0" },   // the chest panel's three chests, each opening with its index
            new[] { "MainCameraUM/baoXiang/baoxiangs1", "Image", "Button", "onClick=MainCameraUM/baoXiang:BaoXiang.openBaoXiang:1" },
            new[] { "MainCameraUM/baoXiang/baoxiangs2", "Image", "Button", "onClick=MainCameraUM/baoXiang:BaoXiang.openBaoXiang:2" },
            new[] { "MainCameraUM/baoXiang!", "BaoXiang" },

            // I, J: arena, co-op and tribe panels
            new[] { "Window/dialog/tools/paihangGm!", "PaiHangBang", "PaiHangBang.leftBtItem=@dialog/paihang/leftBtItem" },   // the leaderboard (its second-row tabs are made by the code)
            new[] { "Window/dialog/tools", "OpenTools" },   // the tools bar (leaderboard, forge)
            new[] { "Window/ScenceWinowMain/itemScroll/jingjichang", "Button", "onClick=MainCameraUM/showGmScritp:ShowGameObject.showGM:Window/dialog/jingjichang" },   // the main window's arena, draw and tribe buttons
            new[] { "Window/ScenceWinowMain/itemScroll/tiqu", "Button", "onClick=MainCameraUM:UIUtilManager.setParent:Window/dialog", "onClick=MainCameraUM:UIUtilManager.instenceGm:dialog/jiYinTiQu" },
            new[] { "Window/ScenceWinowMain/itemScroll/buluo", "Button", "onClick=MainCameraUM:UIUtilManager.setParent:Window/dialog", "onClick=MainCameraUM:UIUtilManager.instenceGm:dialog/buluo" },
            new[] { "Window/dialog/jingjichang!", "JinJiChang" },   // the arena; then the panels the daily hub opens (named as SmallAssistant finds them)
            new[] { "Window/dialog/qianCengTa/modelInfo/head", "Button", "onClick=Window/dialog/qianCengTa:QianChengTa.modelClick" },   // the champion slots (PaiWeiModel), a tap picks the monster
            new[] { "Window/dialog/qianCengTa/modelInfo", "PaiWeiModel" },
            new[] { "Window/dialog/qianCengTa!", "QianChengTa" },
            new[] { "Window/dialog/paiwei/pa1/head", "Button", "onClick=Window/dialog/paiwei:PaiWei.modelClick:1" }, new[] { "Window/dialog/paiwei/pa1", "PaiWeiModel" },
            new[] { "Window/dialog/paiwei/pa2/head", "Button", "onClick=Window/dialog/paiwei:PaiWei.modelClick:2" }, new[] { "Window/dialog/paiwei/pa2", "PaiWeiModel" },
            new[] { "Window/dialog/paiwei!", "PaiWei" },
            new[] { "Window/dialog/ranShaoJunTuan/itemParent/p0", "Text" },
            new[] { "Window/dialog/ranShaoJunTuan/itemParent/p1", "Text" },
            new[] { "Window/dialog/ranShaoJunTuan/itemParent/p2", "Text" },
            new[] { "Window/dialog/ranShaoJunTuan/itemParent/p3", "Text" },
            new[] { "Window/dialog/ranShaoJunTuan/itemParent/p4", "Text" },
            new[] { "Window/dialog/ranShaoJunTuan/itemParent/p5", "Text" },
            new[] { "Window/dialog/ranShaoJunTuan/itemParent/p6", "Text" },
            new[] { "Window/dialog/ranShaoJunTuan/itemParent/p7", "Text" },
            new[] { "Window/dialog/ranShaoJunTuan/itemParent/p8", "Text" },
            new[] { "Window/dialog/ranShaoJunTuan/itemParent/p9", "Text" },
            new[] { "Window/dialog/ranShaoJunTuan!", "RanShaoJunTuan" },   // the world boss, its ten ranking rows
            new[] { "Window/dialog/escort!", "Escort", "Escort.item=@dialog/escort/item" },   // the escort caravan template: an asset
            new[] { "Window/dialog/lingDi/parentTf/parentTf_0", "Text", "Button", "onClick=Window/dialog/lingDi:LingDi.occupyLingDi:1" },   // the zone's three territories (the answer's index counts from 1)
            new[] { "Window/dialog/lingDi/parentTf/parentTf_1", "Text", "Button", "onClick=Window/dialog/lingDi:LingDi.occupyLingDi:2" },
            new[] { "Window/dialog/lingDi/parentTf/parentTf_2", "Text", "Button", "onClick=Window/dialog/lingDi:LingDi.occupyLingDi:3" },
            new[] { "Window/dialog/lingDi!", "LingDi" },
        } },
    };

    /// <summary>Components that a prefab carries and that no script adds or looks up itself.</summary>
    // An entry may also shape the prefab: "path#N" (the child at path holds N children named 1..N),
    // "path=Name" (the object at path, e.g. a field's prefab, is named Name), "path>Panel" (it sits in a child Panel).
    /// Also "Type.field=value", a value the prefab holds in the inspector ("@path": another prefab, as an item template),
    /// and "child/path[:Type]", a child the prefab holds (with its component).
    static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
    {
        { "dialog/login", new[] { "LoginInit", "Login", "LgoinPanelAnim", "register:Register", "register inactive", "selectMonsterNew:FirstLogin", "selectMonsterNew inactive",
            "GongGao.gonggaoItem=@dialog/loginItem/gonggaoItem" } },   // the register panel and the role screen, closed; the notice row template an asset
        { "dialog/mainTask", new[] { "MainTask" } },
        { "dialog/HuoDongPanel", new[] { "HuoDongCtrl", "rightLunchUI>rightMask", "rightChargeUI>rightMask", "xianShiChonZhiUI>rightMask", "rightExchangeUI>rightMask", "rightWishUI>rightMask", "aggUI>rightMask", "huiShouUI>rightMask", "danBiUI>rightMask", "LJXHUI>rightMask", "SWLUI>rightMask", "MXUI>rightMask", "XSBZUI>rightMask", "duiHuanPanel>rightMask", "hd_DuiHuanItem/DemandObject#4", "panelColseButton onClick HuoDongCtrl.ExitPanel" } },   // the pages sit under rightMask; an exchange row's four material slots; the close button
        { "dialog/pumpingCard", new[] { "PumpingCard", "SzbEffect=Szhuangbei" } },
        { "dialog/SignSystem", new[] { "SignSystem" } },
        { "dialog/KaiFuSignSystem", new[] { "KaiFuSignSys" } },
        { "dialog/openServiceActivities", new[] { "openServiceActivities", "Info>infoPanel", "InfoImage>imagePanel", "openServiceActivities.activitiesBt=@dialog/openServiceActivitiesItem/activitiesBt" } },
        { "dialog/openServiceActivitiesItem/activitiesBt", new[] { "Text:Text" } },   // its tab button template: an asset
        { "dialog/assistant", new[] { "SmallAssistant" } },
        { "dialog/firstAnim", new[] { "MZG_FirstAnim", "AnimPart1/xiBaoBg#7", "AnimPart3/Pk#6", "monFish=MonFish", "monLoong=MonLong" } },
        { "dialog/chatSelectMos", new[] { "ChatSelectMos", "skParent/sk0", "skParent/sk1", "skParent/sk2", "skParent/sk3" } },
        { "dialog/zhuangBeiXiLian", new[] { "XiLian", "XiLian.wpItem=@dialog/zhuangBeiXiLianItem/wupinItem" } },   // the re-roll panel with its own slot template (an asset)
        { "dialog/zhuangBeiXiLianItem/wupinItem", new[] { "WuPinGmselect" } },
        { "dialog/jiYinTiQu", new[] { "imageGroup/i0", "imageGroup/i1", "imageGroup/i2", "imageGroup/i3", "imageGroup/i4", "imageGroup/i5", "imageGroup/i6", "imageGroup/i7", "imageGroup/i8", "imageGroup/i9", "Extract" } },
        { "dialog/EquipsHandBook", new[] { "EquipsHandBook", "EquipsHandBook.equipItem=@dialog/EquipsHandBookItem/equipItem" } },   // its item template: an asset
        { "dialog/EquipsHandBookItem/equipItem", new[] { "img:Image", "nameAndLevel:Text" } },
        { "dialog/shouChong", new[] { "ShouChongGm" } },
        { "Game/SnakeGame", new[] { "Snake_JoyStick", "SnakeGameCtrl" } },
        { "Game/FlyGame", new[] { "FlyPlayerController", ". scale 0.01", "FlyPlayerController.jumpSpeed=3", "player=Player", "Player pos -422 0", "Player/Attack:BoxCollider2D", "Player/Attack inactive", "Player/fanghuzhao:BoxCollider2D", "Player/fanghuzhao inactive",
            "enemyBorn active", "enemyBorn pos 640 0", "enemyBorn rot 0 180 0" } },
        { "Game/BombGame", new[] { "BombGameCtrl", "Map size 2480 960", "enemyPrefab0/BombEnemyBase.attackLevel=1", "enemyPrefab1/BombEnemyBase.attackLevel=1",
            "enemyPrefab2/BombEnemyBase.attackLevel=1", "enemyPrefab4/BombEnemyBase.attackLevel=1", "enemyPrefab5/BombEnemyBase.attackLevel=1",
            "enemyPrefab0 inactive", "enemyPrefab1 inactive", "enemyPrefab2 inactive", "enemyPrefab3 inactive", "enemyPrefab4 inactive", "enemyPrefab5 inactive" } },
        { "Game/TankGame", new[] { "Eat_JoyStick", "TankGameCtrl", ". scale 0.01", "TankGameCtrl.player=", "PlayerPrefabs=Player", "basePre=Base", "Player/PlayerImage:Image", "Player tag Player", "Base tag Base", "Base:BoxCollider2D", "Base inactive",
            "TankGameCtrl.enemyBornTime=4,8,10,12", "TankGameCtrl.enemy2FirstBorn=10", "TankGameCtrl.enemy3FirstBorn=20",
            "EnemyPrefabs0/bullet:Bullet", "EnemyPrefabs0/bullet:BoxCollider2D", "EnemyPrefabs0/bullet inactive", "EnemyPrefabs1/bullet:Bullet", "EnemyPrefabs1/bullet:BoxCollider2D", "EnemyPrefabs1/bullet inactive",
            "EnemyPrefabs2/bullet:Bullet", "EnemyPrefabs2/bullet:BoxCollider2D", "EnemyPrefabs2/bullet inactive", "EnemyPrefabs3/bullet:Bullet", "EnemyPrefabs3/bullet:BoxCollider2D", "EnemyPrefabs3/bullet inactive",
            "EnemyPrefabs0 tag Enemy", "EnemyPrefabs1 tag Enemy", "EnemyPrefabs2 tag Enemy", "EnemyPrefabs3 tag Enemy", "EnemyPrefabs0:BoxCollider2D", "EnemyPrefabs1:BoxCollider2D", "EnemyPrefabs2:BoxCollider2D", "EnemyPrefabs3:BoxCollider2D",
            "Player/bullet:Bullet", "Player/bullet:BoxCollider2D", "Player/bullet#3", "Player/bullet inactive", "Player:Rigidbody2D", "Player/Rigidbody2D.drag=5" } },
        { "Game/TankGame/EnemyPrefabs0", new[] { "EnemyTank", "EnemyTank.attackType=Black", "EnemyTank.attackPrower=1", "EnemyTank.score=10|", "EnemyTank.initialHp=2" } },
        { "Game/TankGame/EnemyPrefabs1", new[] { "EnemyTank", "EnemyTank.attackType=Black", "EnemyTank.attackPrower=1", "EnemyTank.score=10|" } },
        { "Game/TankGame/EnemyPrefabs2", new[] { "EnemyTank", "EnemyTank.attackType=Black", "EnemyTank.attackPrower=1", "EnemyTank.score=10|" } },
        { "Game/TankGame/EnemyPrefabs3", new[] { "EnemyTank", "EnemyTank.attackType=Black", "EnemyTank.attackPrower=1", "EnemyTank.score=10|" } },
        { "Game/TankGame/Player", new[] { "PlayerInfo", "PlayerMove", "PlayerAttack" } },
        { "Game/EatEnemy", new[] { "Eat_JoyStick", "Eat_Mananger", ". scale 0.01", "Eat_Mananger.modelList=100x100", "Player:EatPlayer", "Player/image:Image",
            "EatPlayer.sizeRatio=0.65", "EatPlayer.speed=3", "bornLeft active", "bornLeft pos -900 0", "bornRight active", "bornRight pos 900 0", "bornRight/Eat_Born.bornSide=Right",
            "Eat_Born.minusTwoBornTime=4", "Eat_Born.minusTwoSizeRatio=0.4", "Eat_Born.minusTwoSpeed=1.5", "Eat_Born.minusOneBornTime=5", "Eat_Born.minusOneSizeRatio=0.55",
            "Eat_Born.minusOneSpeed=1.5", "Eat_Born.sameGradeBornTime=8", "Eat_Born.sameGradeSizeRatio=0.8", "Eat_Born.sameGradeSpeed=1.2", "Eat_Born.biggerOneBornTime=12",
            "Eat_Born.biggerOneSizeRatio=1", "Eat_Born.biggerOneSpeed=1", "Eat_Born.biggerTwoBornTime=16", "Eat_Born.biggerTwoSizeRatio=1.2", "Eat_Born.biggerTwoSpeed=1",
            "Eat_Born.biggerThreeBornTime=20", "Eat_Born.biggerThreeSizeRatio=1.4", "Eat_Born.biggerThreeSpeed=1" } },
        { "Game/MonsterFight", new[] { "MEat_JoyStick", "MonsterGameCtrl", ". scale 0.01", "MonsterGameCtrl.enemySprite=80x80", "playerPre/MplayerModel:BoxCollider2D", "playerPre/MplayerModel tag Player", "playerPre inactive", "enemyPre0/model:BoxCollider2D", "enemyPre0/model:CheckTrigger",
            "enemyPre0/model tag Enemy", "enemyPre1/model:BoxCollider2D", "enemyPre1/model:CheckTrigger", "enemyPre1/model tag Enemy", "enemyPre2/model:BoxCollider2D",
            "enemyPre2/model:CheckTrigger", "enemyPre2/model tag Enemy", "enemyPre3/model:BoxCollider2D", "enemyPre3/model:CheckTrigger", "enemyPre3/model tag Enemy",
            "enemyPre4/model:BoxCollider2D", "enemyPre4/model:CheckTrigger", "enemyPre4/model tag Enemy", "enemyPre5/model:BoxCollider2D", "enemyPre5/model:CheckTrigger",
            "enemyPre5/model tag Enemy",
            "propPre:MProp", "propPre:Image", "propPre:BoxCollider2D", "propPre inactive", "bulletPre0:MBullet", "bulletPre0:CheckTrigger", "bulletPre0:BoxCollider2D", "bulletPre0:Rigidbody2D", "bulletPre0 tag MBullet", "bulletPre0 inactive", "bulletPre1:MBullet", "bulletPre1:CheckTrigger", "bulletPre1:BoxCollider2D", "bulletPre1:Rigidbody2D", "bulletPre1 tag MBullet", "bulletPre1 inactive" } },
        { "Game/MonsterFight/enemyPre0", new[] { "MEnemyCtrl" } },
        { "Game/MonsterFight/enemyPre1", new[] { "MCurveEnemy" } },
        { "Game/MonsterFight/enemyPre2", new[] { "MFollowEnemy" } },
        { "Game/MonsterFight/enemyPre3", new[] { "MShootEnemy" } },
        { "Game/MonsterFight/enemyPre4", new[] { "MEnemyBoss" } },
        { "Game/MonsterFight/enemyPre5", new[] { "MAcceEnemy" } },
        { "dialog/jiaoPei", new[] { "JiaoPei" } },
        { "dialog/MoGongLv", new[] { "MonGongLve", "MonGongLve.playersItem=@dialog/MoGongLvItem/playersItem" } },
        { "dialog/ExploreChooseUI", new[] { "ExploreChooseUI", "ExploreChooseUI.sumZhangJie=1", "exploreOption=ExploreOption", "close onClick ExploreChooseUI.Close" } },
        { "dialog/selectMo", new[] { "CoMonSelectUI", "CoMonSelectUI.seleItem=@dialog/selectMoItem/item", "selectMo/ok onClick CoMonSelectUI.okClick", "selectMo/close onClick CoMonSelectUI.noClick" } },
        { "dialog/selectMoItem/item", new[] { "PaiWeiModel" } },   // the picker's row (an asset named item): its button is head (as NewPlayerGuide finds it)
        { "dialog/ExploreScence", new[] { "UILayer/UIPropCtrl:UIMZGPropCtrl", "UILayer/UIPropCtrl/grid/slot0:PropItem",
            "UILayer/UIPropCtrl/grid/slot1:PropItem", "UILayer/UIPropCtrl/grid/slot2:PropItem", "UILayer/UIPropCtrl/grid/slot3:PropItem", "Explore",
            "Explore.atkFwCtrlPre=@dialog/AttackfwCtrl", "Explore.gambling=@dialog/GamBling",
            "UILayer/Settlement:SettleMent", "SettleMent.rewardItem=@dialog/RewardItem",
            "UILayer/Settlement/exitBtn onClick Explore.DestoryExplore", "UILayer/Settlement/loadLastBtn onClick Explore.loadLastArchive" } },   // the settlement's exit and reload buttons
        { "map/map", new[] { "MapInfo", "EXTouchLayer", "Maps", "gameLayer/clickPos/press", "gameLayer/clickPos/go", "gameLayer/clickPos/pressBlocked", "gameLayer/clickPos/blocked" } },
        { "player/player", new[] { "playerMzgMove", "Fire/fire:ParticleSystem" } },
        { "tile/floor", new[] { "mapTile" } },
        { "tile/wall", new[] { "mapTile" } },
        { "tile/prop", new[] { "PropEvent" } },
        { "tile/spring", new[] { "SpringEvent" } },
        { "tile/mon", new[] { "MonEvent" } },
        { "tile/Box", new[] { "LockBoxEvent" } },
        { "tile/BoxOpen", new[] { "UnusedBox" } },
        { "tile/Cans", new[] { "LockBoxEvent", "LockBoxEvent.isCans=True" } },
        { "tile/trap", new[] { "InTrapEvent" } },
        { "tile/SendDiff", new[] { "mapLayerEvent" } },
        { "tile/stone", new[] { "StoneFallEvent" } },
        { "tile/medicine", new[] { "MedicineEvent" } },
        { "tile/transfer", new[] { "TransferEvent" } },
        { "tile/npc", new[] { "TaskNPC" } },
        { "tile/trigger", new[] { "TriggerTile" } },
        { "tile/desStone", new[] { "DesStone" } },
        { "tile/altar", new[] { "AltarEvent" } },
        { "dialog/dialogOkLayer", new[] { "EXDialogLayer", "bgObj/close:Button", "ButtonGroup/btn1 onClick EXDialogLayer.sure", "ButtonGroup/btn2 onClick EXDialogLayer.desCancel",   // its yes/no buttons (the plot finds btn1)
            "EXDialogLayer.btnPre=@dialog/dialogOkLayerItem/btnPre" } },
        { "dialog/dialogOkLayerItem/btnPre", new[] { "Text:Text" } },   // a choice's button (the template of many choices)
        { "tile/agency", new[] { "AgencyEvent" } },
        { "tile/gambler", new[] { "MonEvent" } },
        { "tile/magicOrgan", new[] { "MagicOrganEvent", "MagicOrganEvent.magicBallPre=@tile/magicBall" } },
        { "tile/magicBall", new[] { "MagicBall", "ball:ParticleSystem" } },
        // A, B: start, account and player panels
        { "dialog/loginItem/gonggaoItem", new[] { "Text:Text" } },   // item templates (assets): the notice row, the chat and friend rows, the title row
        { "dialog/Chat/chatItemMe", new[] { "CharItem" } },
        { "dialog/Chat/chatItemOther", new[] { "CharItem" } },
        { "dialog/firents/firendItem", new[] { "FirendItem" } },
        { "dialog/firents/firendSayItem", new[] { "CharItem" } },
        { "dialog/firents/meSayItem", new[] { "CharItem" } },
        { "dialog/chenHao/chItem", new[] { "select:Text" } },

        // C, D: monster and item panels
        { "dialog/BianSe", new[] { "BianSe", "bianSeSlider/Slider.maxValue=360" } },   // the hue slider runs 0..360
        { "dialog/selectZhonZu", new[] { "SelectZhongZu" } },   // the legend changer's race picker
        { "dialog/EnhancedAnim", new[] { "evolution", "BlackView:Image", "stone:Image", "monImage:Image", "burstEffect inactive", "MonEffect inactive", "Close:Button", "Skill:Image", "Text:Text" } },

        // E, G, H: adventure, mini-games and activities
        { "dialog/maoXianGongLv", new[] { "MaoXianGongLv", "MaoXianGongLv.maoXianItem=@dialog/maoXianGongLvItem/maoXianItem" } },   // the level guides, their row template an asset
        { "dialog/maoXianGongLvItem/maoXianItem", new[] { "Text:Text", "good/zan:Text" } },
        { "dialog/everyDayGame", new[] { "itemParent/p0:Text", "itemParent/p1:Text", "itemParent/p2:Text", "itemParent/p3:Text", "itemParent/p4:Text", "itemParent/p5:Text",
            "itemParent/p6:Text", "itemParent/p7:Text", "itemParent/p8:Text", "itemParent/p9:Text", "managerBtn:OtherGameManager", "managerBtn/OtherGameManager.g_type=2", "RiskGame" } },
        { "dialog/xiBaoResearch", new[] { "bg/xibaoPanel/1:Image", "bg/xibaoPanel/2:Image", "bg/xibaoPanel/3:Image", "bg/xibaoPanel/4:Image", "bg/xibaoPanel/5:Image", "bg/xibaoPanel/6:Image", "ResearchXiBao" } },

        // I, J: arena, co-op and tribe panels
        { "dialog/defendUI", new[] { "JjDefend" } },
        { "dialog/buluo", new[] { "BuLuo", "bg/notBuluo:NotBuluo", "bg/notBuluo inactive",
            "bg/notBuluo/zhongzu/jingling onClick NotBuluo.zhongzuClick bg/notBuluo/zhongzu/jingling", "bg/notBuluo/zhongzu/juyan onClick NotBuluo.zhongzuClick bg/notBuluo/zhongzu/juyan", "bg/notBuluo/zhongzu/longzu onClick NotBuluo.zhongzuClick bg/notBuluo/zhongzu/longzu",
            "bg/notBuluo/zhongzu/putong onClick NotBuluo.zhongzuClick bg/notBuluo/zhongzu/putong", "bg/notBuluo/zhongzu/shouzu onClick NotBuluo.zhongzuClick bg/notBuluo/zhongzu/shouzu", "bg/notBuluo/zhongzu/wangling onClick NotBuluo.zhongzuClick bg/notBuluo/zhongzu/wangling", "bg/notBuluo/zhongzu/najia onClick NotBuluo.zhongzuClick bg/notBuluo/zhongzu/najia",   // each race button hands itself to the pick
            "bg/inbuluo:InBuLuo", "bg/inbuluo/jianSheGm/jianShe0 onClick InBuLuo.jianShe 0", "bg/inbuluo/jianSheGm/jianShe1 onClick InBuLuo.jianShe 1",   // the donation tab's two kinds, then the race picker they open
            "bg/inbuluo/shuLianDuGm/jingling onClick InBuLuo.goJianShe jingling", "bg/inbuluo/shuLianDuGm/juyan onClick InBuLuo.goJianShe juyan", "bg/inbuluo/shuLianDuGm/longzu onClick InBuLuo.goJianShe longzu",
            "bg/inbuluo/shuLianDuGm/putong onClick InBuLuo.goJianShe putong", "bg/inbuluo/shuLianDuGm/shouzu onClick InBuLuo.goJianShe shouzu", "bg/inbuluo/shuLianDuGm/wangling onClick InBuLuo.goJianShe wangling",
            "bg/inbuluo/shuLianDuGm/najia onClick InBuLuo.goJianShe najia", "bg/inbuluo/shuLianDuGm inactive",
            "bg/inbuluo/shopGm/content/0/Image/border:Image", "bg/inbuluo/shopGm/content/1/Image/border:Image", "bg/inbuluo/shopGm/content/2/Image/border:Image", "bg/inbuluo/shopGm/content/3/Image/border:Image",   // the shop's eight goods
            "bg/inbuluo/shopGm/content/4/Image/border:Image", "bg/inbuluo/shopGm/content/5/Image/border:Image", "bg/inbuluo/shopGm/content/6/Image/border:Image", "bg/inbuluo/shopGm/content/7/Image/border:Image",
            "bg/inbuluo/shopGm/content/0 onClick InBuLuo.buyGoods 0", "bg/inbuluo/shopGm/content/1 onClick InBuLuo.buyGoods 1", "bg/inbuluo/shopGm/content/2 onClick InBuLuo.buyGoods 2", "bg/inbuluo/shopGm/content/3 onClick InBuLuo.buyGoods 3",
            "bg/inbuluo/shopGm/content/4 onClick InBuLuo.buyGoods 4", "bg/inbuluo/shopGm/content/5 onClick InBuLuo.buyGoods 5", "bg/inbuluo/shopGm/content/6 onClick InBuLuo.buyGoods 6", "bg/inbuluo/shopGm/content/7 onClick InBuLuo.buyGoods 7",
            "bg/inbuluo inactive", "bg/inbuluo/chengyuanGm inactive", "bg/inbuluo/jianSheGm inactive", "bg/inbuluo/shopGm inactive", "bg/inbuluo/shenQingGm inactive", "bg/inbuluo/ziyuanQiangDuo inactive",   // the tabs but the info closed
            "bg/nociteUI/notice/InputField:InputField", "bg/nociteUI/notice/InputField inactive" } },
        { "dialog/DanTiao", new[] { "modelInfo:PaiWeiModel", "DanTiao", "modelInfo/head onClick DanTiao.modelClick" } },   // its champion slot
        { "dialog/buluoboss", new[] { "TribalPeriphery" } },
        { "dialog/banpaiFight", new[] { "FightOfFaction", "fightRoom inactive", "FightOfFaction.seletRoomTtem=@dialog/banpaiFight/seletRoomTtem" } },
        { "dialog/jiFenShop", new[] { "JiFenShop" } },
        { "dialog/tongling", new[] { "TongLing", "roomGm inactive", "TongLing.seletRoomTtem=@dialog/tongling/seletRoomTtem" } },   // the room list's row: an asset
        { "dialog/sgjuntuan", new[] { "OldLegion", "roomGm/monMap:JtMonMap", "roomGm inactive", "OldLegion.seletRoomTtem=@dialog/sgjuntuan/seletRoomTtem" } },
        { "dialog/escort/item", new[] { "EscortPersonl", "model:Button" } },
        { "dialog/zhenfaChoose", new[] { "ComZfChoose", "ComZfChoose.zfBtn=@dialog/zhenfaChoose/zfBtn" } },   // the formation picker: its button template an asset
        { "dialog/kuafu", new[] { "KuaFuZhan", "itemParent/t1", "itemParent/t2", "itemParent/t3", "itemParent/t4", "itemParent/t5" } },
        { "dialog/kof", new[] { "KofFifger", "RoomContent/r1", "RoomContent/r2", "RoomContent/r3" } },
        { "dialog/blck", new[] { "ckParent/c1:blckItem", "ckParent/c2:blckItem", "ckParent/c3:blckItem", "ckParent/c4:blckItem", "BlStore" } },
    };

    /// <summary>How many objects an inspector array or list of objects holds in the scene, by "Type.field" (10 when not named;
    /// a list the code starts empty is still filled when named here).</summary>
    static readonly Dictionary<string, int> Lists = new Dictionary<string, int>
    {
        { "ChatGetMessage.btns", 5 },
        { "AddFriend.tJFriends", 4 },
        { "MapControl.lands", 7 },
        { "SignSystem.signItemLists", 7 },   // a week of sign-in days; the opening sign-in's seven days
        { "KaiFuSignSys.signItemLists", 7 },
        { "KaiFuSignSys.signs", 7 },
        { "PumpingCard.cards", 5 },   // the level-20 draw's five cards
        { "SmallAssistant.TogList", 11 },   // the small assistant's 11 tabs and its 14 icons
        { "SmallAssistant.iconOriginal", 14 },
        { "StoreDialog.skillDesDowns", 10 },   // the warehouse dialog's ten skill icons
        { "ZhuZao.addZBButtons", 5 },          // the forge's five equipment slots
        { "ZhuZao.addJYButtons", 2 },          // and its two gene slots
        { "ResearchXiBao.beakers", 3 },   // the three test beakers the scene holds
        { "CreateMoester.txtCount", 7 },
        { "BombGameCtrl.enemyPrefab", 6 },   // the bomb game's six monster templates (closed: the game opens their clones)
        { "evolution.Fragments", 4 },   // the evolution animation's four fragments
        { "PaiHangBang.firstLeftBts", 4 },   // the leaderboard's four first-row tabs
        { "ShiWuLian.getFameList", 3 },   // the food chain's three ways to fame
    };

    /// <summary>Inspector fields whose object the scene holds deeper down, where the code reads its parents: "Type.field" → path under the component's object.</summary>
    static readonly Dictionary<string, string> FieldPaths = new Dictionary<string, string>
    {
        { "InBuLuo.buLuoInfoTxt", "dg/buLuoInfo/buLuoInfoTxt" },
        { "OldLegion.monMap", "roomGm/monMap" },
        { "BuLuo.inbuluo", "bg/inbuluo" },
        { "BuLuo.notBuluo", "bg/notBuluo" },
        { "ExploreChooseUI.parent", "chapter/bg2/content" },   // where the chapter option is put
        { "Login.loginGm", "" },   // the login prefab itself, destroyed once the player is in
        { "Register.RegGm", "" },   // the register panel itself, over the login form (the login prefab)
        { "Register.loginGm", ".." },
        { "FirstLogin.loginGm", ".." },
        { "NotBuluo.inBuLuo", "../inbuluo" },   // the tribe panel it opens after a tribe is made
        { "InBuLuo.renMingP1", "renMing/renMingP1" },   // the appointment box
        { "InBuLuo.renMingP2", "renMing/renMingP2" },
        { "InBuLuo.itemParent", "chengyuanGm/itemParent" },   // each tab's list and texts sit in its tab (a tab switch hides them)
        { "InBuLuo.currentGongXianTxt", "shopGm/currentGongXianTxt" },   // the shop's goods (content) beside it
        { "InBuLuo.addItemParent", "shenQingGm/addItemParent" },
        { "InBuLuo.qiangduoItemParent", "ziyuanQiangDuo/qiangduoItemParent" },
        { "InBuLuo.blQiangTitleTxt", "ziyuanQiangDuo/blQiangTitleTxt" },
        { "FightOfFaction.seleltRoomParent", "selectRoomGm/seleltRoomParent" },   // the room list inside the room chooser
        { "ResearchXiBao.xibaoParent", "bg/xibaoPanel" },   // the six cells (NewPlayerGuide reads bg/xibaoPanel/1)
        { "HuoYue.rewardNum", "bg/rewardBadge/rewardNum" },   // the pending rewards' count sits in its own badge
        { "CoMonSelectUI.seleParent", "selectMo/mask/content" },   // the monster picker's rows (NewPlayerGuide reads selectMo/mask/content/item(Clone))
        { "TongLing.roomTitle", "roomGm/roomTitle" },   // the room's parts sit in the room (leaving it closes them)
        { "TongLing.roomOwner", "roomGm/roomOwner" },
        { "TongLing.selectRoomParent", "roomGm/selectRoomParent" },
        { "TongLing.readyText", "roomGm/readyText" },
        { "TongLing.leftCountTxt", "roomGm/leftCountTxt" },
        { "TongLing.zfText", "roomGm/zfText" },
        { "TongLing.baoxiang", "roomGm/baoxiang" },
        { "TongLing.battleOrTR", "roomGm/battleOrTR" },
        { "TongLing.tRBtn", "roomGm/battleOrTR/tRBtn" },
        { "OldLegion.roomTitle", "roomGm/roomTitle" },
        { "OldLegion.RoomContent", "roomGm/RoomContent" },
        { "OldLegion.readyText", "roomGm/readyText" },
        { "OldLegion.leftCountTxt", "roomGm/leftCountTxt" },
        { "OldLegion.zfText", "roomGm/zfText" },
        { "OldLegion.battleOrTR", "roomGm/battleOrTR" },
        { "OldLegion.tRBtn", "roomGm/battleOrTR/tRBtn" },
        { "FightOfFaction.roomTxt", "fightRoom/roomTxt" },
        { "FightOfFaction.RoomContent", "fightRoom/RoomContent" },
        { "FightOfFaction.readyText", "fightRoom/readyText" },
        { "FightOfFaction.leftPkCountText", "fightRoom/leftPkCountText" },
        { "FightOfFaction.zfText", "fightRoom/zfText" },
        { "FightOfFaction.battleOrTR", "fightRoom/battleOrTR" },
        { "FightOfFaction.tRBtn", "fightRoom/battleOrTR/tRBtn" },
        { "EXDialogLayer.btGroup", "ButtonGroup" },   // the explore dialog's yes/no buttons, their labels on them
        { "EXDialogLayer.sureBtnText", "ButtonGroup/btn1/sureBtnText" },
        { "EXDialogLayer.cancelBtnText", "ButtonGroup/btn2/cancelBtnText" },
        { "PKControl.JL", "PkResultDialog/JL" },   // the rewards and the monsters' exp sit in the result dialog, each reward in its row
        { "JiangLi.expTxt", "exp/expTxt" }, { "JiangLi.jinbiTxt", "jinbi/jinbiTxt" }, { "JiangLi.mingWangTxt", "mingWang/mingWangTxt" }, { "JiangLi.wpTxt", "wp/wpTxt" }, { "JiangLi.wpImg", "wp/wpImg" },
        { "PaiWeiModel.modelButtn", "head" },   // a monster slot's button (the picker's row too)
        { "PKControl.monsterExpItemParent", "PkResultDialog/monsterExpItemParent" },
        { "PKControl.gongLvBt", "pkView/gongLvBt" },   // the fight's parts sit in its view (ClosePk hides them)
        { "PKControl.huiheTxt", "pkView/huiheTxt" },
        { "PKControl.bgView", "pkView/bgView" },
        { "PKControl.jiaSuTxt", "pkView/jiaSuTxt" },
        { "PKControl.nameTxts0", "pkView/nameTxts0" },
        { "PKControl.nameTxts1", "pkView/nameTxts1" },
    };

    /// <summary>Inspector fields of a project type that hold an item template (a prefab: open), by "Type.field".</summary>
    static readonly string[] OpenTemplates = { "PKControl.monsterExpItem" };

    /// <summary>Inspector lists that the scene leaves empty (the scripts fill them), by "Type.field".</summary>
    static readonly string[] EmptyLists =
    {
        "MoveControl.lefts", "MoveControl.rights", "MoveControl.moveImgs", "MoveControl.leftXueTiaos", "MoveControl.leftMoTiaos", "MoveControl.rightXueTiaos", "MoveControl.rightMoTiaos",
    };

    /// <summary>The adventure panel (closed), before the header that refers to it: each map's level list (Adventure.levelList, MaoXianControl.lv),
    /// its level buttons with three stars each and its closed mini-game button (the launcher), its difficulty bar, the four reward icons of a star
    /// reward row, then its scripts (LevelControl, which refers to the main window, comes after that).</summary>
    static readonly string[] Lands = { "luoSenDe", "daLaRan", "chaoXi", "bianYuan", "wenYi", "baiYangGu", "hanYu" };
    /// <summary>Each map's mini-game, in the order OtherGameManager lists them (the tank's intro names the first map's plain).</summary>
    static readonly string[] Games = { "openShouHuGame", "openShiZheShengCun", "openFlyGame", "openYingXiongWuDi", "openTanChiShe", "openSanXiao", "openBom" };
    static IEnumerable<string[]> AdventurePanel()
    {
        for (int m = 0; m < 10; m++)
        {
            for (int lv = 1; lv <= 10; lv++)
                for (int s = 0; s < 3; s++) yield return new[] { "Window/Adventure/levelList" + m + "/" + lv + "/Grade/star" + s, "Image" };
            yield return m < 7 ? new[] { "Window/Adventure/levelList" + m + "/gm!", "Button", "onClick=Window/Adventure/levelList" + m + "/gm:OtherGameManager." + Games[m], "OtherGameManager" }
                : new[] { "Window/Adventure/levelList" + m + "/gm!", "Button", "OtherGameManager" };
            yield return new[] { "Window/Adventure/levelList" + m + "!" };   // closed until its map is opened
        }
        for (int i = 0; i < 7; i++) yield return new[] { "Window/maps/" + Lands[i], "Image", "Button", "onClick=Window/Adventure:Adventure.openLevel:" + (i + 1) };   // the region map's lands open their maps
        yield return new[] { "Window/Adventure/levelDifficulty" };
        for (int i = 0; i < 4; i++) yield return new[] { "Window/Adventure/getRewardItem/RewardImagePanel/" + i, "Image" };
        yield return new[] { "Window/Adventure!", "Adventure", "maps=Window/maps", "MaoXianControl" };
    }

    /// <summary>Shapes a prefab template that Resources.Load made, from the Prefabs table (its forms are listed above the table).</summary>
    static void BuildPrefab(string path, GameObject g)
    {
        if (Prefabs.TryGetValue(path, out string[] comps))
            foreach (string c in comps)
            {
                // "path active|inactive", "path size W H", "path pos X Y", "path rot X Y Z", "path scale S", "path tag T":
                // what the prefab holds for the object at path ("." the prefab itself); "path onClick Type.Method [ARG]": its button wired to the prefab's component
                // (ARG: an object of the prefab, by path, handed to the handler)
                string[] w = c.Split(' ');
                if (w.Length > 1 && new[] { "active", "inactive", "size", "pos", "rot", "scale", "tag", "onClick" }.Contains(w[1]))
                {
                    Transform at = w[0] == "." ? g.transform : g.transform.Find(w[0]);
                    float F(int i) => float.Parse(w[i], System.Globalization.CultureInfo.InvariantCulture);
                    if (w[1] == "size") ((RectTransform)at).sizeDelta = new Vector2(F(2), F(3));
                    else if (w[1] == "pos") at.localPosition = new Vector3(F(2), F(3), 0);
                    else if (w[1] == "rot") at.localEulerAngles = new Vector3(F(2), F(3), F(4));
                    else if (w[1] == "scale") at.localScale = new Vector3(F(2), F(2), F(2));
                    else if (w[1] == "tag") at.gameObject.tag = w[2];
                    else if (w[1] == "onClick")
                    {
                        string[] m = w[2].Split('.');
                        Component target = Engine.Walk(g.transform, true).SelectMany(o => o.GetComponents<Component>()).First(k => k.GetType().Name == m[0]);
                        string arg = null;   // the argument's path from the component's object (a copy's call finds the copy's)
                        MethodInfo mi = target.GetType().GetMethod(m[1]);
                        Type pt = w.Length > 3 ? mi.GetParameters()[0].ParameterType : null;
                        bool byPath = pt == typeof(GameObject) || pt == typeof(Transform);   // else a value, e.g. a number or a race
                        if (byPath) { arg = w[3] == "." ? "" : w[3]; for (Transform t = target.transform; t != g.transform; t = t.parent) arg = "../" + arg; }
                        (at.GetComponent<Button>() ?? at.gameObject.AddComponent<Button>()).onClick.AddPersistentListener(target, k =>
                        {
                            Transform a = arg == null ? null : ((Component)k).transform.Find(arg);
                            mi.Invoke(k, pt == null ? null : new[] { !byPath ? Parse(w[3], pt) : pt == typeof(GameObject) ? a.gameObject : (object)a });
                        });
                    }
                    else at.gameObject.SetActive(w[1] == "active");
                    continue;
                }
                int n = c.IndexOf('#');   // "path#N": the child at path holds N children named 1..N (items the code counts)
                if (n > 0) { for (int k = 1; k <= int.Parse(c.Substring(n + 1)); k++) g.transform.Find(c.Substring(0, n) + "/" + k); continue; }
                int e = c.IndexOf('=');   // "Type.field=value": an inspector value; "path=Name": the object at path (e.g. a field's prefab) is named Name
                if (e > 0 && c.Substring(0, e).Contains('.')) { SetValue(g, c); continue; }
                if (e > 0) { g.transform.Find(c.Substring(0, e)).name = c.Substring(e + 1); continue; }
                int p = c.IndexOf('>');   // "path>Panel": the object at path sits in a child Panel of the prefab
                if (p > 0) { g.transform.Find(c.Substring(0, p)).SetParent(g.transform.Find(c.Substring(p + 1)), false); continue; }
                if (c.Contains("/") || c.Contains(":"))   // a child the prefab holds, by path, with its component after ':'
                {
                    string[] pc = c.Split(':');
                    Transform ch = g.transform.Find(pc[0]);
                    Type cht = pc.Length > 1 ? AnyType(pc[1]) : null;
                    if (cht != null && ch.GetComponent(cht) == null) ch.gameObject.AddComponent(cht);
                    continue;
                }
                Type ct = Game.GetType(c);
                if (ct != null) g.AddComponent(ct);
            }
        // "path/child" entries: components of the prefab's inner prefabs (the inspector's enemy, bullet ... prefabs)
        // (kept inactive like a field's closed prefab: not a live part of the game; Instantiate gives active copies)
        foreach (var kv in Prefabs.Where(e => e.Key.StartsWith(path + "/")).ToList())
        {
            GameObject inner = g.transform.Find(kv.Key.Substring(path.Length + 1)).gameObject;
            inner.SetActive(false);
            foreach (string c in kv.Value)
            {
                if (c.Contains('=')) { SetValue(inner, c); continue; }   // "Type.field=value" on the inner prefab
                Type ct = Game.GetType(c);
                if (ct != null) inner.AddComponent(ct);
            }
        }
    }

    /// <summary>A game component type, else an engine one, by name.</summary>
    static Type AnyType(string name)
    {
        return Game.GetType(name) ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(x => x.Name == name);
    }

        /// <summary>A value the prefab holds in the inspector: "Type.field=value" on the component of that type.</summary>
        static void SetValue(GameObject g, string c)
        {
            int eq = c.IndexOf('='), dot = c.LastIndexOf('.', eq), sl = c.LastIndexOf('/', dot);   // "path/Type.field=value": on the object at path
            Type ct = AnyType(c.Substring(sl + 1, dot - sl - 1));   // a game component or an engine one
            // on each component of that type (a value every one of them holds), or on the one at path
            foreach (Component comp in Engine.Walk(sl < 0 ? g.transform : g.transform.Find(c.Substring(0, sl)), true).SelectMany(o => o.GetComponents<Component>().Where(k => ct.IsInstanceOfType(k))).ToList())
            {
                var f = comp.GetType().GetField(c.Substring(dot + 1, eq - dot - 1));
                string v = c.Substring(eq + 1);
                var pr = f == null ? comp.GetType().GetProperty(c.Substring(dot + 1, eq - dot - 1)) : null;   // an engine component's property (Slider.maxValue)
                if (pr != null) { pr.SetValue(comp, Convert.ChangeType(v, pr.PropertyType, System.Globalization.CultureInfo.InvariantCulture)); continue; }
                if (v.Contains('x') && (f.FieldType == typeof(Sprite) || f.FieldType == typeof(Sprite[])))   // "Type.sprites=WxH": the size of the art the field holds
                {
                    string[] wh = v.Split('x');
                    foreach (Sprite sp in f.GetValue(comp) as Sprite[] ?? new[] { (Sprite)f.GetValue(comp) }) { sp.texture.width = int.Parse(wh[0]); sp.texture.height = int.Parse(wh[1]); }
                    continue;
                }
                // "@path": the field holds another prefab (an asset, as an item template is), not a child of this one; "": a reference left empty
                if (f.FieldType.IsArray && f.FieldType.GetElementType().IsValueType)   // "Type.values=a,b,c": an array of numbers
                {
                    string[] items = v.Split(',');
                    Array arr = Array.CreateInstance(f.FieldType.GetElementType(), items.Length);
                    for (int i = 0; i < items.Length; i++) arr.SetValue(Convert.ChangeType(items[i], f.FieldType.GetElementType(), System.Globalization.CultureInfo.InvariantCulture), i);
                    f.SetValue(comp, arr);
                    continue;
                }
                GameObject made = f.GetValue(comp) as GameObject ?? (f.GetValue(comp) as Component)?.gameObject;   // the child the inspector field made: not the prefab's
                if (v.StartsWith("@") && made != null && made.transform.parent == comp.transform && made.name == f.Name) UnityEngine.Object.DestroyImmediate(made);
                f.SetValue(comp, v == "" && !f.FieldType.IsValueType ? null : v.StartsWith("@") ? Resources.Load(v.Substring(1), f.FieldType) : f.FieldType.IsEnum ? Enum.Parse(f.FieldType, v)
                    : Convert.ChangeType(v, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        foreach (var kv in Lists) Engine.ArraySizes[kv.Key] = kv.Value;
        Engine.PrefabBuilder = BuildPrefab;
        foreach (string f in EmptyLists) Engine.ArraySizes[f] = 0;
        foreach (string f in OpenTemplates) Engine.OpenTemplates.Add(f);
        Engine.ArrayNames["MapControl.lands"] = Lands;
        Scenes["main"] = AdventurePanel().Concat(Scenes["main"]).ToArray();
        Engine.ArrayFields["PkPostion.pkMonsters"] = Enumerable.Range(1, 9).Select(i => i + "/btn").ToArray();
        Engine.ArrayFields["HuoYue.baoXiangs"] = Enumerable.Range(0, 5).Select(i => "bg/heshuo/box" + i).ToArray();   // the points bar's five chests
        Engine.ArrayFields["BaoZi.baoziImgArr"] = new[] { "p1/img", "p2/img", "p3/img", "p4/img", "p5/img", "p6/img" };
        Engine.ArrayFields["MonsterSelect.huiGenTxts"] = new[] { "hgLiLiang", "hgMinJie", "ghMoLi" };
        foreach (var kv in FieldPaths) Engine.FieldPaths[kv.Key] = kv.Value;
        Engine.ArrayNames["MaoXianControl.lv"] = Enumerable.Range(0, 10).Select(i => "levelList" + i).ToArray();   // the adventure's level lists are one set
        Engine.SceneLoader = BuildScene;
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "loading");
        Engine.Step();
        TextReader input = Console.In;
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            var before = Texts();
            try { if (!Run(line)) break; }
            catch (Exception e) { Engine.LogException(e); }
            foreach (var kv in Texts()) if (!before.TryGetValue(kv.Key, out string old) || old != kv.Value) Console.WriteLine("[screen] " + kv.Key + ": " + kv.Value);
        }
        return 0;
    }

    /// <summary>Makes the scene's objects, then wakes them together as a scene load does; "!" marks an object that starts inactive.</summary>
    static void BuildScene(string name)
    {
        if (!Scenes.TryGetValue(name, out string[][] objs)) return;
        var roots = new List<GameObject>();
        Engine.BeginScene();
        foreach (string[] o in objs)
        {
            GameObject g = MakePath(o[0].TrimEnd('!'));
            GameObject root = Engine.Roots.First(r => r.name == o[0].Split('/')[0]);
            if (!roots.Contains(root)) { roots.Add(root); root.SetActive(false); }
            if (o[0].EndsWith("!")) g.SetActive(false);
            else if (!g.activeSelf && g != root) g.SetActive(true);   // an object the inspector made closed that the scene holds open (roots wake together below)
            Component last = null;
            foreach (string t in o.Skip(1))
            {
                if (!t.Contains('=')) { last = g.AddComponent(Type(t)); continue; }
                if (t.Substring(0, t.IndexOf('=')).Contains('.')) { SetValue(g, t); continue; }   // "Type.field=value": an inspector value the scene holds
                // "onClick=PATH:Type.Method[:ARG]": a handler the scene wires to the button (a persistent call: a copy keeps it), at most one argument
                if (t.StartsWith("onClick=")) { string[] h = t.Substring(8).Split(':'); ((Button)last).onClick.AddPersistentListener(() => Call(h[0], string.Join(" ", h.Skip(1)))); continue; }   // as the call command
                // "field=PATH": an inspector reference of the component before it to another scene object
                FieldInfo fi = last.GetType().GetField(t.Substring(0, t.IndexOf('=')));
                GameObject to = Find(t.Substring(t.IndexOf('=') + 1), false) ?? MakePath(t.Substring(t.IndexOf('=') + 1));
                fi.SetValue(last, fi.FieldType == typeof(GameObject) ? to : (object)to.GetComponent(fi.FieldType));
            }
        }
        Engine.EndScene();
        foreach (GameObject r in roots) if (r.name == "Window" && r.transform is RectTransform rt) rt.sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);   // the root canvas fills the screen
        foreach (GameObject r in roots) r.SetActive(true);
    }

    static Type Type(string name)
    {
        return AnyType(name) ?? throw new ArgumentException("no type " + name);
    }

    static GameObject MakePath(string path)
    {
        string[] parts = path.Split('/');
        Transform t = Engine.Roots.FirstOrDefault(r => r.name == parts[0])?.transform ?? Engine.MakePlaceholder(parts[0], null);
        return t.Find(string.Join("/", parts.Skip(1))).gameObject;
    }

    /// <summary>The object at PATH among the objects that exist (the first match, active ones first).</summary>
    static GameObject Find(string path, bool activeOnly = true)
    {
        string[] parts = path.Split('/');
        foreach (GameObject r in Engine.Roots.OrderBy(r => r.activeInHierarchy ? 0 : 1))
        {
            if (r.name != parts[0]) continue;
            Transform t = r.transform;
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                // "name[k]" is the k-th (from 0) of the children so named
                string part = parts[i];
                int k = 0, b = part.LastIndexOf('[');
                if (b > 0 && part.EndsWith("]")) { k = int.Parse(part.Substring(b + 1, part.Length - b - 2)); part = part.Substring(0, b); }
                Transform next = null;
                foreach (Transform c in t) if (c.name == part && (c.gameObject.activeInHierarchy || !activeOnly) && k-- == 0) { next = c; break; }
                t = next;
            }
            if (t != null && (!activeOnly || t.gameObject.activeInHierarchy)) return t.gameObject;
        }
        return null;
    }

    static GameObject Need(string path)
    {
        return Find(path) ?? throw new ArgumentException("no active object at " + path);
    }

    static bool Run(string line)
    {
        string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string cmd = w[0], path = line.Substring(cmd.Length).Trim();   // click, tap, show: the rest of the line is the path (a name may hold spaces, "close (1)")
        switch (cmd)
        {
            case "wait": Frames(int.Parse(w[1])); break;
            case "click": Click(Need(path)); Frames(1); break;
            case "tap": Tap(Need(path)); break;
            case "drag":
                {
                    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    GameObject onto = a.Length == 3 ? Need(a[2]) : null;   // "drag FROM TO": drops on TO
                    Vector2 by = onto != null ? Screen(onto) - Screen(Need(a[1])) : new Vector2(float.Parse(a[2], CultureInfo.InvariantCulture), float.Parse(a[3], CultureInfo.InvariantCulture));
                    Drag(Need(a[1]), by.x, by.y, onto);
                    break;
                }
            case "press":
                {
                    // holds the pointer down on PATH for N frames, then releases (a long press)
                    GameObject g = Need(w[1]);
                    var data = new PointerEventData(null) { position = Screen(g) };
                    foreach (var h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
                    Frames(w.Length > 2 ? int.Parse(w[2]) : 1);
                    // The release here sends no OnPointerClick. Unity sends one when the pointer
                    // goes up on the same object it went down on.
                    foreach (var h in g.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
                    break;
                }
            case "key":
                {
                    var k = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                    int n = w.Length > 2 ? int.Parse(w[2]) : 1;
                    Input.Hold(k, n);
                    Frames(n);
                    break;
                }
            case "type":
                {
                    InputField f = Need(w[1]).GetComponent<InputField>() ?? throw new ArgumentException("no InputField at " + w[1]);
                    f.text = w.Length > 2 ? w[2] : "";
                    break;
                }
            case "call": Call(w[1], w.Length > 2 ? w[2] : ""); Frames(1); break;
            case "show": Show(path != "" ? Need(path).transform : null); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command " + cmd); break;
        }
        return true;
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Step();
    }

    static void Click(GameObject g)
    {
        var data = new PointerEventData(null) { position = Screen(g) };
        Button b = g.GetComponents<Button>().FirstOrDefault();
        Toggle t = g.GetComponents<Toggle>().FirstOrDefault();
        // Only the handlers on g itself run. Unity's EventSystem instead raycasts for the topmost
        // target, and it passes a click up to the nearest parent that handles it.
        if (b != null) b.Press();
        else if (t != null) t.Press();
        foreach (var h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (var h in g.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        foreach (var h in g.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
    }

    /// <summary>A finger (mouse button 0) down on the middle of the object's rect for a frame, then up: a tap read from Input.</summary>
    static void Tap(GameObject g)
    {
        var rt = g.transform as RectTransform;
        Vector3 p = rt != null ? rt.TransformPoint(new Vector3((0.5f - rt.pivot.x) * rt.sizeDelta.x, (0.5f - rt.pivot.y) * rt.sizeDelta.y, 0)) : g.transform.position;
        var s = new Vector2(p.x + UnityEngine.Screen.width / 2f, p.y + UnityEngine.Screen.height / 2f);
        Input.SetTouch(s, TouchPhase.Began);
        Frames(1);
        Input.SetTouch(s, TouchPhase.Ended);
        Frames(1);
    }

    static Vector2 Screen(GameObject g)
    {
        Vector3 p = g.transform.position;
        return new Vector2(p.x + UnityEngine.Screen.width / 2f, p.y + UnityEngine.Screen.height / 2f);
    }

    static void Drag(GameObject g, float dx, float dy, GameObject onto = null)
    {
        const int steps = 5;
        Vector2 start = Screen(g);
        Input.Drag(start, start + new Vector2(dx, dy), steps);
        var data = new PointerEventData(null) { position = start, pressPosition = start };
        data.pointerDrag = g;
        foreach (var h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        // Begin-drag comes at once here. Unity's EventSystem sends it only after the pointer has
        // moved past its drag threshold.
        foreach (var h in g.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
        for (int i = 1; i <= steps; i++)
        {
            data.delta = new Vector2(dx / steps, dy / steps);
            data.position = start + new Vector2(dx * i / steps, dy * i / steps);
            foreach (var h in g.GetComponents<IDragHandler>()) h.OnDrag(data);
            Frames(1);
        }
        // The drop reaches only TO's own handlers, and a drag given as an offset drops on nothing.
        // Unity sends OnDrop to whatever object its raycast finds under the pointer at release.
        if (onto != null) foreach (var h in onto.GetComponents<IDropHandler>()) h.OnDrop(data);
        foreach (var h in g.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
        foreach (var h in g.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        Frames(1);
    }

    static void Call(string path, string rest)
    {
        string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int dot = a[0].LastIndexOf('.');
        Type type = Type(a[0].Substring(0, dot));
        string method = a[0].Substring(dot + 1);
        GameObject g = Find(path) ?? Find(path, false) ?? Need(path);   // a button may call a handler on a closed panel (an opener)
        Component target = Held(g, type) ?? throw new ArgumentException("no " + type.Name + " at " + path);
        string[] args = a.Skip(1).ToArray();
        MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
            ?? throw new ArgumentException("no " + type.Name + "." + method + " with " + args.Length + " arguments");
        object[] values = m.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
        object r = m.Invoke(m.IsStatic ? null : target, values);
        if (r is System.Collections.IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
    }

    /// <summary>The component of that type the object holds; the player's commands never add one.</summary>
    static Component Held(GameObject g, Type t) { return g.GetComponents<Component>().FirstOrDefault(t.IsInstanceOfType); }

    static object Parse(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t == typeof(GameObject)) return Find(s) ?? Find(s, false) ?? Need(s);   // a closed panel the scene hands over too
        if (t == typeof(Transform)) return Need(s).transform;
        if (typeof(Component).IsAssignableFrom(t)) return Held(Need(s), t);
        if (t == typeof(LitJson.JsonData)) return LitJson.JsonMapper.ToObject(s);   // data a script hands on, written as JSON
        if (t.IsEnum) return Enum.Parse(t, s);
        return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    static IEnumerable<Transform> Active(Transform t)
    {
        if (!t.gameObject.activeSelf) yield break;
        yield return t;
        foreach (Transform c in t) foreach (Transform x in Active(c)) yield return x;
    }

    static Dictionary<string, string> Texts()
    {
        var d = new Dictionary<string, string>();
        foreach (GameObject r in Engine.Roots)
            foreach (Transform t in Active(r.transform))
            {
                string s = Describe(t), k = PathOf(t);
                // same-named art side by side (the digits of a number) shows in order
                if (s != null && s.StartsWith("[image] ") && d.TryGetValue(k, out string prev) && prev.StartsWith("[image] ")) s = prev + " " + s.Substring(8);
                if (s != null) d[k] = s;
            }
        return d;
    }

    static string Describe(Transform t)
    {
        Text x = t.GetComponents<Text>().FirstOrDefault(c => c.enabled);
        InputField f = t.GetComponents<InputField>().FirstOrDefault();
        if (f != null) return "[input] " + f.text;
        if (x != null && !string.IsNullOrEmpty(x.text)) return x.text.Replace("\n", "\\n");
        // a bar the code set (HP, MP ...) as value/max; art the code set by its sprite's name (blank default art shows nothing)
        Slider sl = t.GetComponents<Slider>().FirstOrDefault();
        if (sl != null && (sl.value != 0 || sl.maxValue != 1)) return "[slider] " + sl.value.ToString(CultureInfo.InvariantCulture) + "/" + sl.maxValue.ToString(CultureInfo.InvariantCulture);
        string art = t.GetComponents<Image>().FirstOrDefault(i => i.enabled)?.overrideSprite?.name;
        if (!string.IsNullOrEmpty(art)) return "[image] " + art;
        return null;
    }

    static void Show(Transform under)
    {
        foreach (GameObject r in under != null ? new[] { under.gameObject } : Engine.Roots.ToArray())
            foreach (Transform t in Active(r.transform))
            {
                string s = Describe(t);
                string kind = t.GetComponents<Button>().Any() ? " [button]" : t.GetComponents<Toggle>().Any() ? " [toggle " + t.GetComponent<Toggle>().isOn + "]" : "";
                if (s != null || kind != "") Console.WriteLine(PathOf(t) + kind + (s != null ? ": " + s : ""));
            }
    }
}
