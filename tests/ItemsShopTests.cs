/*
 * Drives the item, warehouse, shop, forge, draw and recharge panels through text scripts passed to
 * PlayerRun.Run, then searches the returned text for labels, messages and request names. Each
 * script starts with PlayerRun.Login and chains command lines (call, click, type, wait, show,
 * quit), so one string covers a whole session. The optional overlay argument picks the starting
 * state a case needs, such as Veteran for the level-gated features. Shared constants build the
 * opening steps that several tests reuse, and each must come before any path inside the panel it
 * opens. Some checks use Substring from a marker so that they only look at output after a given
 * command.
 */
using Xunit;

/// <summary>Section D: items, shop and recharge, from the player's start.</summary>
public class ItemsShopTests
{
    // The panels are the scene's, closed, with their item templates: a main-window button opens them.
    const string Show = "call MainCameraUM/showGmScritp ShowGameObject.showGM ";
    /// <summary>
    /// Clones of the bag slot share this one path, so commands add an index such as [2] to choose a
    /// slot, and checks use show to print one slot's fields in order.
    /// </summary>
    const string Slot = "Window/dialog/backpacks/backPackParent/wupinItem(Clone)";

    /// <summary>
    /// Covers the bag's use flow, including a refused quantity, then selling one item, and the
    /// level gate on selling all C-grade gear.
    /// </summary>
    [Fact]
    public void D1_BagUsesAndSellsItems()
    {
        // Slot 2 is used twice: first with 5, which is more than the 3 owned, then with 1. Slot 0
        // is sold, then the C-grade bulk sale is tried at the default level.
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenBag +
            "click " + Slot + "[2]\ncall Window/dialog/backpacks Backpacks.dialogOkClick\n" +
            "type Window/dialog/backpacks/useCtNumTxt 5\ncall Window/dialog/backpacks Backpacks.dialogOkClickOk\n" +
            "type Window/dialog/backpacks/useCtNumTxt 1\ncall Window/dialog/backpacks Backpacks.dialogOkClickOk\nwait 5\nshow " + Slot + "[2]\n" +
            "click " + Slot + "[0]\ncall Window/dialog/backpacks Backpacks.chushou\nwait 5\n" +
            "call Window/dialog/backpacks Backpacks.sellOutAllForC\nquit\n");
        // The use dialog's title names the item chosen in slot 2, which shows that the click
        // selected it before dialogOkClick.
        Assert.Contains("useCtTitle: 請設置要使用<color=yellow>體力藥水</color>的數量", o);
        Assert.Contains("你沒有這么多道具噢！", o);           // 5 asked, 3 owned
        // After the refused request, the field reads 3, the owned count.
        Assert.Contains("useCtNumTxt: [input] 3", o);
        Assert.Contains("MainCameraUM/tiliTxt: 100/", o);
        // Traced: 3 owned, the request for 5 is refused, the request for 1 succeeds, so the slot
        // shows 2. The expected text includes the newline between the two field lines.
        Assert.Contains("wupinItem(Clone)/wpNum: 2\n" + Slot + "/wpName: 體力藥水", o);     // one potion used (slots share a path: show the slot)
        Assert.Contains("desName: 生命藥水", o);
        Assert.Contains("MainCameraUM/jinBi: 5050", o);
        Assert.Contains("食物鏈30開啟該功能", o);            // level 10 < 30
        // The gate stops the bulk sale before it makes any request, so no sellOutAllForC output
        // appears.
        Assert.DoesNotContain("sellOutAllForC:", o);
    }

    /// <summary>
    /// The race picker's click argument 6 is the race the success message names.
    /// </summary>
    [Fact]
    public void D1_RacePickerUsesThePotionOnTheChosenRace()
    {
        // The UseShuLian overlay supplies the potion in slot 3.
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenBag +
            "click " + Slot + "[3]\ncall Window/dialog/backpacks Backpacks.dialogOkClick\nwait 5\n" +
            "call Window/dialog/backpacks/selectShuLianGm SelectShuLianDu.click 6\nwait 5\nquit\n", overlay: "UseShuLian");
        Assert.Contains("selectShuLianGm/titleTxt: 選擇你需要增加熟練度的種族", o);
        Assert.Contains("龍族熟練度+100", o);
    }

    /// <summary>
    /// With the Veteran overlay the player passes the level-30 gate, so the confirm dialog opens
    /// and okClick completes the sale.
    /// </summary>
    [Fact]
    public void D1_SellsAllCGradeEquipmentFromLevel30()
    {
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenBag + "call Window/dialog/backpacks Backpacks.sellOutAllForC\n" +
            "call MainCameraUM/dialogisOK DialogisOK.okClick\nwait 5\nquit\n", overlay: "Veteran");
        Assert.Contains("MainCameraUM/dialogisOK/titleTxt: 該功能可以一件賣出C級裝備,確定全部賣出嗎？", o);
        Assert.Contains("已賣出1件C級裝備", o);
        Assert.Contains("MainCameraUM/jinBi: 20030", o);              // 20000 + 30 for the sold ones
    }

    /// <summary>
    /// Covers both pickers: OK is pressed once with no monster chosen and is refused, then item 1's
    /// head is chosen and OK opens the race picker, then race 6 is confirmed.
    /// </summary>
    [Fact]
    public void D1_LegendChangerPicksAMonsterThenARace()
    {
        // The ChuanQi overlay supplies the changer item in slot 4 and the monsters the picker
        // lists.
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenBag +
            "click " + Slot + "[4]\ncall Window/dialog/backpacks Backpacks.dialogOkClick\nwait 5\n" +
            "click Window/dialog/backpacks/selectMo(Clone)/selectMo/ok\n" +
            "click Window/dialog/backpacks/selectMo(Clone)/selectMo/mask/content/item(Clone)[1]/head\n" +
            "click Window/dialog/backpacks/selectMo(Clone)/selectMo/ok\nwait 5\n" +
            "call Window/dialog/backpacks/selectZhonZu(Clone) SelectZhongZu.click 6\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 5\nquit\n",
            overlay: "ChuanQi");
        Assert.Contains("desName: 傳奇會無", o);
        // In the expected text, \\n is a literal backslash followed by n, so the output prints the
        // label's line breaks as escapes.
        Assert.Contains("selectMo(Clone)/selectMo/mask/content/item(Clone)/lv: 等\\n級\\n6", o);
        Assert.Contains("您還未選擇生物！", o);                          // OK before picking
        Assert.Contains("selectZhonZu(Clone)/titleTxt: 請選擇一個要轉換的目標種族！", o);
        Assert.Contains("確定要轉換傳奇生物嗎？目標種族:龍族", o);          // race 6
        Assert.Contains("轉換成功，石巨人成為龍族", o);
        // The absence of "Exception" in the output is the check that the two-step picker ran
        // without throwing.
        Assert.DoesNotContain("Exception", o);
    }

    // The re-roll panel opens from the bag's 洗練符 (item 1021), as the bag's "use" does.
    const string Wash = "Window/dialog/zhuangBeiXiLian(Clone)";
    /// <summary>
    /// The steps are: open the bag, use slot 1, then call selectZb so that the panel lists
    /// equipment to pick from. Callers add the pick, enterZb and xiLian steps.
    /// </summary>
    const string OpenWash = PlayerRun.OpenBag + "click " + Slot + "[1]\ncall Window/dialog/backpacks Backpacks.dialogOkClick\nwait 5\n" +
        "call " + Wash + " XiLian.selectZb\nwait 2\n";

    /// <summary>
    /// The re-roll needs both a pick and an enterZb confirmation. Calling xiLian after only the
    /// click is refused, and after enterZb it succeeds.
    /// </summary>
    [Fact]
    public void D2_ReRollsTheConfirmedEquipment()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenWash +
            "click " + Wash + "/wuPinParent/wupinItem(Clone)[0]/wpBt\n" +
            "call " + Wash + " XiLian.xiLian\n" +                       // picked but not confirmed
            "call " + Wash + " XiLian.enterZb\ncall " + Wash + " XiLian.xiLian\nwait 5\nquit\n");
        Assert.Contains("zhuangBeiXiLian(Clone)/hasCtTxt: 擁有:1個", o);
        Assert.Contains("zhuangBeiXiLian(Clone)/nameTxt: 鐵劍", o);
        Assert.Contains("還未選擇裝備", o);
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("needXiLianTxt: 需要洗練符:\\n1個", o);
        Assert.Contains("洗練成功", o);
        Assert.Contains("mainDesTxt: 鐵劍的說明\\n<color=#0EFF00FF>攻擊力+12", o);
        Assert.Contains("zhuangBeiXiLian(Clone)/hasCtTxt: 擁有:0個", o);
    }

    /// <summary>
    /// Item 1 of the re-roll list needs two charms while one is owned, so xiLian opens the diamond
    /// exchange instead of re-rolling.
    /// </summary>
    [Fact]
    public void D5_BuysTheMissingCharmWithDiamonds()
    {
        const string Ex = "MainCameraUM/diamondExchangeUICtrl";
        // The first queDing asks for 7 and is refused. The second is called with nothing typed,
        // and the diamonds and charm count afterwards match one charm bought.
        string o = PlayerRun.Run(PlayerRun.Login + OpenWash +
            "click " + Wash + "/wuPinParent/wupinItem(Clone)[1]/wpBt\ncall " + Wash + " XiLian.enterZb\n" +
            "call " + Wash + " XiLian.xiLian\nwait 5\n" +
            "type " + Ex + "/inputTxt 7\ncall " + Ex + " DiamondExchangeUICtrl.queDing 2\nwait 5\n" +
            "call " + Wash + " XiLian.xiLian\nwait 5\n" +
            "call " + Ex + " DiamondExchangeUICtrl.queDing 2\nwait 5\nquit\n");
        Assert.Contains("本裝備洗練需要【洗練符】*2", o);             // 鋼盔 needs 2, one owned
        Assert.Contains(Ex + "/exchangeImgName: 洗練符", o);
        Assert.Contains(Ex + "/jinBiInfoPt/diaNumJinBi: 500", o);
        // Traced: 7 charms at 20 diamonds each cost 140, which is more than the 120 the player
        // holds.
        Assert.Contains("購買需要鑽石：140,鑽石不夠", o);              // 7 x 20 > 120
        Assert.Contains("MainCameraUM/zuanShi: 100", o);
        Assert.Contains("wuPinJLDig/wpParent/wpGmItem(Clone)/name: 洗練符", o);
        Assert.Contains("zhuangBeiXiLian(Clone)/hasCtTxt: 擁有:2個", o);
    }

    /// <summary>
    /// Opens the warehouse through the same main-window show call the other panels use.
    /// </summary>
    const string Store = Show + "Window/dialog/cangku\nwait 5\n";
    const string CK = "Window/dialog/cangku";

    /// <summary>
    /// In order: store 5 of a 3-item stack (refused), store 2 (accepted), take the warehouse's
    /// first item out, page the bag, unlock warehouse 2, then try warehouse 3.
    /// </summary>
    [Fact]
    public void D3_WarehouseStoresTakesAndUnlocks()
    {
        // The sDialog OK button is the same call for storing and taking out. Which way it acts
        // depends on whether the last click was in backPackParent or in cangKuParent.
        string o = PlayerRun.Run(PlayerRun.Login + Store +
            "click " + CK + "/backPackParent/wupinItem(Clone)[3]\ntype " + CK + "/sDialog/inputNum 5\ncall " + CK + "/sDialog StoreDialog.okClick\nwait 10\n" +
            "click " + CK + "/backPackParent/wupinItem(Clone)[3]\ntype " + CK + "/sDialog/inputNum 2\ncall " + CK + "/sDialog StoreDialog.okClick\nwait 10\n" +
            "click " + CK + "/cangKuParent/wupinItem(Clone)[0]\ncall " + CK + "/sDialog StoreDialog.okClick\nwait 10\ncall " + CK + " StoreHouse.nextBackPack\n" +
            "call " + CK + " StoreHouse.nextCK 2\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 5\n" +
            "call " + CK + " StoreHouse.nextCK 3\nquit\n");
        Assert.Contains(CK + "/ckTitle: 物品倉庫", o);
        Assert.Contains(CK + "/cangKuParent/wupinItem(Clone)/wpName: 皮甲", o);
        Assert.Contains(CK + "/sDialog/wpname: 體力藥水", o);
        Assert.Contains("存儲數量不能大于擁有數量", o);                 // 5 asked, 3 owned
        Assert.Contains("存入成功", o);
        Assert.Contains(CK + "/sDialog/wpGold: 購價:200", o);           // 經驗藥水 from the warehouse
        Assert.Contains("取出成功", o);
        Assert.Contains(CK + "/pageText: 2/2", o);                          // the bag holds two pages: the item taken out is on the last
        Assert.Contains(CK + "/backPackParent/wupinItem(Clone)/wpName: 經驗藥水", o);
        Assert.Contains("是否花費100鑽石解鎖下一個", o);
        // Unlocking warehouse 2 cost 100 and left 20, so the player held 120 before. Warehouse 3
        // then asks for 200.
        Assert.Contains("MainCameraUM/zuanShi: 20", o);
        Assert.Contains("對不起，解鎖倉庫需要200鑽石！", o);            // 20 left
    }

    [Fact]
    public void D3_WarehouseStoresAMonster()
    {
        string o = PlayerRun.Run(PlayerRun.Login + Store + "call " + CK + " StoreHouse.clickMon\nwait 5\n" +
            "click " + CK + "/backPackParent/ckModel(Clone)[0]/modelButtn\ncall " + CK + "/sDialog StoreDialog.okClick\nwait 10\nquit\n",
            overlay: "StoreMonster");
        Assert.Contains(CK + "/ckTitle: 生物倉庫", o);
        Assert.Contains(CK + "/cangKuParent/ckModel(Clone)/moName: 樹精", o);
        Assert.Contains(CK + "/backPackParent/ckModel(Clone)/moName: 水精靈", o);
        // The dialog shows the picked monster's level before the store is confirmed.
        Assert.Contains(CK + "/sDialog/swlv: Lv 6", o);
        Assert.Contains(CK + "/cangKuParent/ckModel(Clone)/moName: 水精靈", o);
        Assert.DoesNotContain("Exception", o);
    }

    const string Shop = Show + "Window/dialog/shops\nwait 5\n";
    /// <summary>
    /// Each shop row is a clone under itemContent. Indexes pick the row, and /bt is the button that
    /// selects it.
    /// </summary>
    const string Row = "Window/dialog/shops/itemContent/shopItem(Clone)";

    /// <summary>
    /// In order: the quantity check (101 is refused, 3 are bought), the bag check of the bought
    /// potions, then the monster tab, where a monster is bought after a confirm dialog and an
    /// auctioned monster is collected.
    /// </summary>
    [Fact]
    public void D4_ShopSellsItemsAndMonsters()
    {
        // OpenBag runs after the purchase so that the bag is read with the bought potions
        // included.
        string o = PlayerRun.Run(PlayerRun.Login + Shop +
            "click " + Row + "[1]/bt\ntype Window/dialog/shops/wpCountTxt 101\ncall Window/dialog/shops ShopManager.goumai\n" +
            "type Window/dialog/shops/wpCountTxt 3\ncall Window/dialog/shops ShopManager.goumai\nwait 5\n" + PlayerRun.OpenBag + "show " + Slot + "[2]\n" +
            "call Window/dialog/shops ShopManager.monsterItemClick\nwait 5\nclick " + Row + "[0]/bt\nwait 10\n" +
            "call Window/dialog/shops ShopManager.goumaiMon\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 5\n" +
            "call Window/dialog/shops ShopManager.lingQuPaiMaiMonsters\nwait 5\nquit\n");
        // 300 × 0.8 = 240.
        Assert.Contains(Row + "/maichu: 240", o);                     // 300 x 0.8
        Assert.Contains("Window/dialog/shops/itName: 體力藥水", o);
        Assert.Contains("數量錯誤，應該在1-100", o);                   // 101 asked
        // 5000 − 3 × 300 = 4100.
        Assert.Contains("MainCameraUM/jinBi: 4100", o);               // 5000 - 3 x 300
        Assert.Contains(Slot + "/wpNum: 6\n" + Slot + "/wpName: 體力藥水", o);   // the bag's 3 potions and the 3 bought
        Assert.Contains(Row + "/nameTxt: 沙蠍<color=#00ABFFFF>↑2</color>", o);
        // Monster rows put the seller in the maichu field; here the seller is the system.
        Assert.Contains(Row + "/maichu: <color=yellow>系統</color>", o);
        Assert.Contains("Window/dialog/shops/SMI/nameJh: 雷鳥", o);
        Assert.Contains("Window/dialog/shops/SMI/monsterGouMaiBt: 購買", o);
        Assert.Contains("購買成功，雷鳥已加入你的生物", o);
        Assert.Contains("MainCameraUM/zuanShi: 20", o);
        Assert.Contains("領取了1隻拍賣生物", o);
        Assert.DoesNotContain("Exception", o);
    }

    /// <summary>
    /// Opens the monster-sale panel. Both runs below use it, at the default level and with the
    /// Veteran overlay.
    /// </summary>
    const string Sell = Show + "Window/dialog/chuShouMon\nwait 5\n";

    [Fact]
    public void D4_SellsAMonsterFromLevel22()
    {
        // At the default level, submit is blocked before any request, so no chuShouMons line
        // appears.
        string low = PlayerRun.Run(PlayerRun.Login + Sell + "call Window/dialog/chuShouMon ShopChuShouMon.submit\nquit\n");
        Assert.Contains("食物鏈達到22才可以出售生物噢！", low);
        Assert.DoesNotContain("chuShouMons", low);

        // Monster item 2 is listed twice: at 5, under the minimum of 10, which is refused, then at
        // 200, which is accepted.
        string o = PlayerRun.Run(PlayerRun.Login + Sell +
            "click Window/dialog/chuShouMon/monParent/monItem(Clone)[2]\n" +
            "type Window/dialog/chuShouMon/priceValueTxt 5\ncall Window/dialog/chuShouMon ShopChuShouMon.submit\n" +
            "type Window/dialog/chuShouMon/priceValueTxt 200\ncall Window/dialog/chuShouMon ShopChuShouMon.submit\nwait 5\nquit\n",
            overlay: "Veteran");
        Assert.Contains("Window/dialog/chuShouMon/nameTxt: 水精靈", o);
        Assert.Contains("價格至少為10鑽石", o);
        Assert.Contains("上架成功", o);
        Assert.Contains("MainCameraUM/zuanShi: 110", o);
    }

    // The forge is zhuZhaoGm of the tools bar's OpenTools.
    const string Z = "Window/dialog/tools/zhuZhaoGm";
    /// <summary>
    /// Opens the forge from the tools bar without the level check having been passed, so the gate
    /// message is the first thing it can produce.
    /// </summary>
    const string Forge = "call Window/dialog/tools OpenTools.openZhuZao\nwait 2\n";
    /// <summary>
    /// Builds the click on the wpBt button of the forge's i-th material slot. For example, Pick(2)
    /// clicks wpItem(Clone)[2]/wpBt.
    /// </summary>
    static string Pick(int i) { return "click " + Z + "/wuPinParent/wpItem(Clone)[" + i + "]/wpBt\n"; }

    [Fact]
    public void D6_ForgeNeedsAdventureLevel22()
    {
        string o = PlayerRun.Run(PlayerRun.Login + Forge + "quit\n");
        Assert.Contains("食物鏈22,開啟鑄造功能", o);                   // adventure level 5
    }

    /// <summary>
    /// In order: a forge with 2 materials (refused), a forge after adding 3 more (succeeds), then
    /// fuseBt switches to fusion, where pick 2 is a shop gene (refused) and picks 0 and 1 are
    /// fused.
    /// </summary>
    [Fact]
    public void D6_ForgesFiveEquipmentsAndFusesTwoGenes()
    {
        // The addWuPin argument names the material slot being filled. The Pick calls that follow
        // select the items put into it.
        string o = PlayerRun.Run(PlayerRun.Login + Forge +
            "call " + Z + " ZhuZao.addWuPin 0\n" + Pick(0) + Pick(1) + "call " + Z + " ZhuZao.enterClick\ncall " + Z + " ZhuZao.goHeCheng\n" +
            "call " + Z + " ZhuZao.addWuPin 2\n" + Pick(0) + Pick(1) + Pick(2) + "call " + Z + " ZhuZao.enterClick\ncall " + Z + " ZhuZao.goHeCheng\nwait 80\n" +
            "click " + Z + "/Synthesis/fuseBt\ncall " + Z + " ZhuZao.addWuPin 0\n" + Pick(2) + Pick(0) + Pick(1) +
            "call " + Z + " ZhuZao.enterClick\ncall " + Z + " ZhuZao.goHeCheng\nwait 80\n" + PlayerRun.OpenBag + "quit\n", overlay: "Veteran");
        Assert.DoesNotContain("開啟鑄造功能", o);
        Assert.Contains(Z + "/nameTxt: 木盾", o);
        Assert.Contains(Z + "/needGodTxt: 需要:500金幣", o);              // grade C
        Assert.Contains("請添加滿5個同等級材料", o);                    // two added
        Assert.Contains(Z + "/nameTxt: 銅戒", o);
        Assert.Contains("鑄造成功", o);
        Assert.Contains(Z + "/Synthesis/ShuXing/ShuXing: <color=yellow>精鋼劍【B】</color>\\n攻擊力+20", o);
        Assert.Contains(Z + "/Synthesis/submit/Text: 融合", o);
        Assert.Contains("該基因為商店購買的基因，無法參與合成操作!", o);
        Assert.Contains(Z + "/needGodTxt: 需要:10000金幣", o);
        Assert.Contains("融合成功", o);
        // Veteran starts at 20000 gold (see the sale check above), and 20000 − 500 − 10000 = 9500.
        Assert.Contains("MainCameraUM/jinBi: 9500", o);
        Assert.Contains(Z + "/Synthesis/ShuXing/ShuXing: <color=yellow>火焰基因</color>\\n攻擊力+15", o);
        Assert.Contains(Slot + "/wpName: ", o);   // the bag opened after the forge has its own slots, not the forge's wpItem(Clone)
    }

    // The draw panel is a prefab the main window's 提取 button instantiates under Window/dialog.
    const string X = "Window/dialog/jiYinTiQu(Clone)";
    /// <summary>
    /// The long wait gives the instantiated draw panel time to load before any call targets X.
    /// </summary>
    const string Draw = "click Window/ScenceWinowMain/itemScroll/tiqu\nwait 30\n";

    /// <summary>
    /// Opens the C handbook from the draw panel, views its second entry, switches the page with
    /// GetEquipsInfo 4, then draws once and views the received item.
    /// </summary>
    [Fact]
    public void D7_HandbookDetailAndReceivedItemViews()
    {
        // Clicking X/ok after the draw closes the result view, so the received-items dialog under
        // MainCameraUM can be clicked.
        string o = PlayerRun.Run(PlayerRun.Login + Draw + "call " + X + " Extract.openZbTuJian\nwait 10\n" +
            "click Window/dialog/EquipsHandBook(Clone)/Bg/scollView/content/equipItem(Clone)[1]\nwait 10\n" +
            "call Window/dialog/EquipsHandBook(Clone) EquipsHandBook.GetEquipsInfo 4\nwait 10\n" +
            "call " + X + " Extract.Open1Extract True\nwait 150\nclick " + X + "/ok\nwait 10\n" +
            "click MainCameraUM/wuPinJLDig/wpParent/wpGmItem(Clone)\nwait 10\nquit\n", overlay: "Veteran");
        Assert.Contains("EquipsHandBook(Clone)/Bg/PanelName/PanelName: C 裝備圖鑒", o);
        Assert.Contains("content/equipItem(Clone)/nameAndLevel: 布帽", o);
        Assert.Contains("Window/zhuangBeiDes/wpName: 木盾", o);                 // the second of the list
        Assert.Contains("Window/zhuangBeiDes/wpPingJia: C", o);
        // GetEquipsInfo 4 changes the handbook's title from C to S.
        Assert.Contains("EquipsHandBook(Clone)/Bg/PanelName/PanelName: S 裝備圖鑒", o);
        Assert.Contains("MainCameraUM/wuPinJLDig/wpParent/wpGmItem(Clone)/name: 經驗藥水", o);
        Assert.Contains("MainCameraUM/zhuangBeiDes/wpName: 經驗藥水", o);
        Assert.Contains("MainCameraUM/zhuangBeiDes/wpDes: 使用後生物獲得500經驗", o);
    }

    /// <summary>
    /// The first run checks the level gate at the default level. The second, under Veteran, draws
    /// one gene for free.
    /// </summary>
    [Fact]
    public void D8_DrawsOneGeneFree()
    {
        string low = PlayerRun.Run(PlayerRun.Login + Draw + "quit\n");
        Assert.Contains("提取功能需要食物鏈達到17級才能開啟", low);     // level 10
        // A blocked draw makes no request, so getChouQuInfo never appears in the low-level output.
        Assert.DoesNotContain("getChouQuInfo", low);

        // The True argument is passed as text, and the wait of 150 covers the draw's result
        // display.
        string o = PlayerRun.Run(PlayerRun.Login + Draw + "call " + X + " Extract.Open1Extract True\nwait 150\nquit\n", overlay: "Veteran");
        Assert.Contains(X + "/title1: 本次免費", o);                   // 24 hours since the last free gene draw
        Assert.Contains(X + "/title2: 19小時后免費", o);
        Assert.Contains(X + "/zbCt: 再提取8次至少獲得S級裝備", o);
        Assert.Contains(X + "/jyCt: <size=30><color=red>本次提取必得稀有基因</color></size>", o);
        Assert.Contains(X + "/resultTitleTxt: 恭喜你獲得了 - <color=#00FF0CFF>火焰基因</color> 基因", o);
        Assert.Contains(X + "/resultShuXingTxt: 攻擊力+6", o);
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void D8_NoDiamondsLeadsToTheRechargePanel()
    {
        // The NoDiamonds overlay makes the draw fail for lack of diamonds. Confirming the
        // resulting dialog opens the recharge panel.
        string o = PlayerRun.Run(PlayerRun.Login + Draw + "call " + X + " Extract.Open1Extract True\nwait 5\n" +
            "call MainCameraUM/dialogisOK DialogisOK.okClick\nwait 10\nquit\n", overlay: "NoDiamonds");
        Assert.Contains("MainCameraUM/dialogisOK/titleTxt: 鑽石不足，是否前往儲值？", o);
        // VIP1 needs 30 and 6 has been paid, so 30 − 6 = 24 remain.
        Assert.Contains("Window/dialog/chongzhi/titleTxt: 再儲值24NT$就可以到達", o);   // VIP1 at 6 of 30
        Assert.DoesNotContain("Exception", o);
    }

    /// <summary>
    /// The ten-draw asks for confirmation first, and the result shows all ten genes. The tenth is
    /// the one checked.
    /// </summary>
    [Fact]
    public void D8_DrawsTenGenes()
    {
        string o = PlayerRun.Run(PlayerRun.Login + Draw + "call " + X + " Extract.Open10Extract True\n" +
            "call MainCameraUM/dialogisOK DialogisOK.okClick\nwait 150\nclick " + X + "/ok\nwait 10\nquit\n", overlay: "Draw10");
        Assert.Contains("MainCameraUM/dialogisOK/titleTxt: 是否確定連續10次提取？", o);
        // Diamonds read 20 after the ten-draw under the Draw10 overlay.
        Assert.Contains("MainCameraUM/zuanShi: 20", o);
        Assert.Contains(X + "/itemGroup/jiYinModel(Clone)/zname: 生命基因", o);   // the tenth
        Assert.Contains("MainCameraUM/wuPinJLDig/wpParent/wpGmItem(Clone)/name: 經驗藥水", o);
        Assert.DoesNotContain("Exception", o);
    }

    // The first-recharge gift is a prefab the main window's 首充 button instantiates under Window/dialog.
    const string Gift = "call MainCameraUM UIUtilManager.setParent Window/dialog\ncall MainCameraUM UIUtilManager.instenceGm dialog/shouChong\nwait 5\n";
    /// <summary>
    /// The gift panel's path as instantiated; its name ends in (Clone).
    /// </summary>
    const string G = "Window/dialog/shouChong(Clone)";
    /// <summary>
    /// The recharge panel's path; gift and draw failures open this panel.
    /// </summary>
    const string CZ = "Window/dialog/chongzhi";

    [Fact]
    public void D9_FirstRechargeGiftShowsTheDragonAndGivesItems()
    {
        // setParent must come before instenceGm (see Gift) so that the clone lands at G.
        string o = PlayerRun.Run(PlayerRun.Login + Gift + "call " + G + " ShouChongGm.showYanLong\nwait 5\n" +
            "call " + G + " ShouChongGm.drawLibao\nwait 10\nquit\n");
        Assert.Contains(G + "/bg/yanLongShow/monsterInofo/att/Text: 炎龍\\n力量：67(3-5)", o);
        Assert.Contains("領取成功", o);
        Assert.Contains("MainCameraUM/wuPinJLDig/wpParent/wpGmItem(Clone)/name: 高級經驗藥水", o);
        // The quantity field shows ×2 for the received experience potions.
        Assert.Contains("MainCameraUM/wuPinJLDig/wpParent/wpGmItem(Clone)/nm: ×2", o);
        Assert.DoesNotContain("Exception", o);
    }

    /// <summary>
    /// In order: the gift is refused at VIP0, then a recharge of 6, a second tap (30) inside the
    /// 3-second window, a recharge of 200 after the wait, and a year-card claim that is refused.
    /// </summary>
    [Fact]
    public void D9_RechargeMakesAnUnpaidOrderAndGrantsNoDiamonds()
    {
        // The NoVip overlay starts the player at VIP0, which is why the gift refuses and the
        // recharge panel opens.
        string o = PlayerRun.Run(PlayerRun.Login + Gift + "call " + G + " ShouChongGm.drawLibao\nwait 10\n" +
            "call " + CZ + " ChongZhi.chongzhi 6\ncall " + CZ + " ChongZhi.chongzhi 30\nwait 100\n" +
            "call " + CZ + " ChongZhi.chongzhi 200\nwait 5\ncall " + CZ + " ChongZhi.lingQuYueKa\nwait 5\nquit\n", overlay: "NoVip");
        Assert.Contains("請先儲值任意金額后再回來領取大禮包吧！", o);     // VIP0 cannot take the gift
        // The refused gift makes no request, so drawLiBao is absent.
        Assert.DoesNotContain("drawLiBao", o);
        Assert.Contains(CZ + "/titleTxt: 再儲值6NT$就可以到達", o);
        Assert.Contains(CZ + "/nextVipText: VIP1", o);
        Assert.Contains(CZ + "/yuekaTxt: 您不是尊貴的年卡用戶", o);
        // The payment page opens through an OpenURL line, and its order number is part of the
        // expected text.
        Assert.Contains("[OpenURL] http://localhost/s2/index.php/AlipayJh/webAliPayForWap?WIDout_trade_no=JH202612100001", o);
        Assert.Contains("請在稍后彈出的網頁進行支付", o);
        Assert.Contains("正在處理，稍等3秒", o);                         // a second tap within 3 s
        Assert.Contains("WIDsubject=%e3%80%90%e5%b9%b4%e5%8d%a1%e3%80%91", o);  // 【年卡】
        Assert.Contains("您還不是年卡用戶", o);
        // Substring starts at the first recharge command. It throws if that command text is
        // missing from the output, so the test fails there instead of at the assertion.
        Assert.DoesNotContain("MainCameraUM/zuanShi:", o.Substring(o.IndexOf("ChongZhi.chongzhi 6")));   // no diamonds without a payment
    }

    /// <summary>
    /// Reuses the exchange path of the charm purchase under the TopVip overlay to reach the
    /// recharge panel at the highest VIP level.
    /// </summary>
    [Fact]
    public void D9_RechargePanelAtTheTopVipLevel()
    {
        const string Ex = "MainCameraUM/diamondExchangeUICtrl";
        string o = PlayerRun.Run(PlayerRun.Login + OpenWash +
            "click " + Wash + "/wuPinParent/wupinItem(Clone)[1]/wpBt\ncall " + Wash + " XiLian.enterZb\ncall " + Wash + " XiLian.xiLian\nwait 5\n" +
            "type " + Ex + "/inputTxt 7\ncall " + Ex + " DiamondExchangeUICtrl.queDing 2\nwait 10\nquit\n", overlay: "TopVip");
        Assert.Contains(CZ + "/vipText: VIP2", o);
        Assert.Contains(CZ + "/nextVipText: VIP3", o);
        // At the top level, the amount still needed reads 0.
        Assert.Contains(CZ + "/titleTxt: 再儲值0NT$就可以到達", o);
        Assert.DoesNotContain("Exception", o);
    }
}
