/*
 * Drives the game through the host's scripted clicks, drags, typed text and waits, then checks
 * money, stars, the clock, the bag, the store and stall layouts against worked amounts. Each test
 * starts with NewGame, after which the player holds 2000 money, and many tests then Travel before
 * the amounts they check. The private helpers read the scene back: Buy and Amount wrap the
 * purchase panel, BagNum totals one good over all bag stacks, StoreCell finds a store row by a
 * condition, and Stall returns the cells of the stall layout shown now.
 */
using System;
using System.Linq;
using Xunit;

// Travel, buying goods, the bag, the stall market, laying goods out, customer spots.
public class MarketTests : GameTest
{
    BoothManager bm => Get<BoothManager>();
    BagManager bag => Get<BagManager>();
    StoreManager store => Get<StoreManager>();
    BoothShichang bs => Get<BoothShichang>();
    /// <summary>
    /// Text of the shared message popup, where refusals from travel, the bag and the stall market
    /// appear.
    /// </summary>
    string Msg => Xinxi_ui._instance.text.text;

    // drag a store cell onto the bag, type the amount and press buy
    void Buy(int cell, string n)
    {
        // The drag opens the purchase panel on that store row; the amount goes in as text so that
        // tests can also feed non-numbers.
        Do($"drag StoreManager {cell} BagManager");
        Amount(n);
        Do("click Goumai_Panel.BuySell");
    }
    /// <summary>
    /// Num is clicked after typing so the panel checks the amount and fills its warning text
    /// (Tishi) before BuySell is pressed.
    /// </summary>
    void Amount(string n) => Do($"type Goumai_Panel.inputfield {n}", "click Goumai_Panel.Num");
    /// <summary>
    /// Sums every stack of one good id, since a good can fill several bag cells; gives 0 when the
    /// good is absent.
    /// </summary>
    int BagNum(int id) => bag.baglist.Where(b => b.id == id).Sum(b => b.num);
    /// <summary>
    /// Returns the index of the first store row, in child order, whose Item passes f, or -1 when no
    /// row does.
    /// </summary>
    int StoreCell(Func<Item, bool> f)
    {
        for (int i = 0; i < store.store_cos.childCount; i++)
            if (f(store.store_cos.GetChild(i).GetComponent<Item>())) return i;
        return -1;
    }
    /// <summary>
    /// Cells of the layout shown now: district bm.type, layout bm.Boothindex; the length is 6 or 12
    /// depending on the stall.
    /// </summary>
    ItemMoney[] Stall => bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex;
    BoothItem Card(int i) => (BoothItem)host.Find($"BoothItem[{i}]");
    string Tishi => Goumai_Panel._instance.Tishitxt.text;

    [Fact]
    public void TravelChargesTheFareMovesTheClockAndOpensTheWholesaleMarket()
    {
        NewGame(0);
        Do("click UiManager.MapShow", "click MapItem[6].Type");
        Assert.Equal("12分", Get<VehicleItem>(1).timetxt.text);
        Assert.Equal("$15", Get<VehicleItem>(1).moneytxt.text);
        Assert.Equal("4分", Get<VehicleItem>(2).timetxt.text);
        Do("click VehicleItem[1].Choose");
        // Vehicle 1 to district 6 shows 12 minutes and $15, and the fare is taken at Choose,
        // before arrival: 2000 - 15 = 1985.
        Assert.Equal(1985, gm.money);
        host.Wait(3);
        Assert.Equal(6, bm.type);
        Assert.Equal("批发市场", bm.posnameTxt.text);
        // The ride adds 12 minutes; the upper bound leaves room for the clock running during the
        // 3-second wait.
        Assert.True(um.hours == 6 && um.minutes >= 12 && um.minutes < 20);
        Assert.True(store.gameObject.activeSelf);
        Assert.Equal("批发市场", store.title.text);
        Assert.False(um.Map.activeSelf);
        // District 7 opens the bank panel rather than the store.
        Travel(7);
        Assert.True(um.Yinhangobj.activeSelf);
    }

    [Fact]
    public void BuyGoodsFromTheWholesaleListIntoTheBag()
    {
        NewGame(0);
        Travel(6);
        Do("click StoreManager.BtnChoose 1");
        Assert.Contains("nametxt: 牙刷", host.Show("StoreManager"));
        Assert.Equal(5, store.store_cos.childCount);
        Buy(0, "15");
        Do("click StoreManager.BtnChoose 3");
        Buy(0, "2");
        // Row 0 of category 1 costs 2, so 15 cost 30; row 0 of category 3 costs 80, so 2 cost 160.
        Assert.Equal(2000 - 30 - 160, gm.money);
        Assert.Equal(15, BagNum(1));
        Assert.Equal(2, BagNum(13));
        string shown = host.Show("BagManager");
        Assert.Contains("nametxt: 牙刷", shown);
        Assert.Contains("nametxt: 电风扇", shown);
    }

    [Fact]
    public void BagSellsBackAtATenthExpandsAndFilters()
    {
        NewGame(0);
        Travel(6);
        Do("click StoreManager.BtnChoose 1");
        // Row 3 costs 12 each: 10 cost 120, leaving 1880.
        Buy(3, "10");
        Assert.Equal(1880, gm.money);
        Do("drag BagManager 0 StoreManager");
        // Dragging a bag cell back onto the store offers a tenth of the buying price: 12 becomes
        // 1.2.
        Assert.Equal("出售单价:$1.2", Goumai_Panel._instance.pifatxt.text);
        // 11 is more than the 10 held, so BuySell then changes nothing.
        Amount("11");
        Assert.Equal("贩卖数量已超过所具有的数量", Tishi);
        Do("click Goumai_Panel.BuySell");
        Assert.Equal(10, BagNum(4));
        Amount("4");
        Do("click Goumai_Panel.BuySell");
        Assert.Equal(6, BagNum(4));
        // Selling 4 at 1.2 brings 4.8: 1880 + 4.8 = 1884.8.
        Assert.Equal(1884.8f, gm.money, 2);
        Assert.Equal("扩容$1000", bag.Kuorongtxt.text);
        // Expansion costs 1000 (884.8 left), grows the bag to 15 cells and raises the next price
        // to 1500.
        Do("click BagManager.Kuorong");
        Assert.Equal(15, bag.baglist.Count);
        Assert.Equal(15, bag.bag_cos.childCount);
        Assert.Equal("扩容$1500", bag.Kuorongtxt.text);
        Assert.Equal(884.8f, gm.money, 2);
        // Filter dn 2 hides the category-1 good, so 14 of the 15 cells show; dn 1 brings it back.
        Do("set BagManager.dn 2", "click BagManager.BoothCreat");
        Assert.DoesNotContain("洗发水", host.Show("BagManager"));
        Assert.Equal(14, bag.bag_cos.childCount);
        Do("set BagManager.dn 1", "click BagManager.BoothCreat");
        Assert.Contains("nametxt: 洗发水", host.Show("BagManager"));
        // bought while the bag shows only their category, the new stack is counted once
        Do("set BagManager.dn 2", "click BagManager.BoothCreat", "click StoreManager.BtnChoose 2");
        Buy(0, "5");
        Buy(0, "5");
        Assert.Equal(10, BagNum(store.store_cos.GetChild(0).GetComponent<Item>().id));
    }

    [Fact]
    public void StallMarketRentsBuysAndSublets()
    {
        NewGame(0);
        // District 0's market list offers five stalls.
        Do("click UiManager.BothScShow true", "click BoothShichang.BoothitemCreat true");
        Assert.Equal("摊位市场", bs.typetxt.text);
        Assert.Equal(5, bs.boothitemcos.childCount);
        Do("click BoothItem[0].Choose", "click BoothShichang.Zuling");
        Do("click BoothItem[1].Choose", "click BoothShichang.Buy");
        // Renting card 0 costs 20 and buying card 1 costs 1000, leaving 980; each adds a layout
        // and a stall button.
        Assert.Equal(2000 - 20 - 1000, gm.money);
        Assert.Equal(2, bm.boothlist[0].bc.Count);
        Assert.Equal(2, bm.boothbtn_cos.childCount);
        Market(own: true);
        string shown = host.Show("BoothShichang");
        Assert.Contains("已租赁", shown);
        Assert.Contains("已购买", shown);
        // On a bought stall the action reads 出租: pressing it sublets the stall and removes its
        // layout, pressing again takes it back as bought.
        Do("click BoothItem[1].Choose");
        Assert.Equal("出租", bs.zutxt.text);
        Do("click BoothShichang.Zuling");
        Assert.Equal("已出租", Card(1).stateTxt.text);
        Assert.Single(bm.boothlist[0].bc);
        Do("click BoothItem[1].Choose", "click BoothShichang.Zuling");
        Assert.Equal("已购买", Card(1).stateTxt.text);
        // Zuling on the rented card cancels the rent, so only the bought stall's layout remains.
        Do("click BoothItem[0].Choose", "click BoothShichang.Zuling");
        Assert.Single(bs.Myboothlist);
        Assert.Single(bm.boothlist[0].bc);
        // Buy on a bought card sells it: the 1000 comes back but the 20 of rent does not, so 980 +
        // 1000 = 1980.
        Do("click BoothItem[0].Choose", "click BoothShichang.Buy");
        Assert.Empty(bs.Myboothlist);
        Assert.Equal(1980, gm.money);
    }

    [Fact]
    public void StallMarketShowsThisDistrictOnlyAndEmptiesTheFirstFreeLayout()
    {
        NewGame(0);
        gm.money = 100000;
        Travel(1);
        // This stall in district 1 must not appear among district 0's own stalls.
        Rent(0);
        Travel(0);
        for (int i = 0; i < 8; i++) Rent(0);                               // eight 6-cell stalls, the most a district holds
        var bc = bm.boothlist[0].bc;
        bc[7].Boothindex[0] = new ItemMoney { itemid = 1, num = 1, money = 1 };  // goods on the last layout only
        Market(own: true);
        Assert.Equal(8, bs.boothitemcos.childCount);                       // not the stall of 菜市场
        // Buying two of the rented stalls keeps all eight layouts, as they stay in use.
        Do("click BoothItem[0].Choose", "click BoothShichang.Buy", "click BoothItem[1].Choose", "click BoothShichang.Buy");
        Assert.Equal(("已购买", "已购买", 8), (Card(0).stateTxt.text, Card(1).stateTxt.text, bc.Count));  // still eight: not sublet
        Do("click BoothItem[0].Choose", "click BoothShichang.Zuling");     // sublet
        Assert.Equal(("已出租", 7), (Card(0).stateTxt.text, bc.Count));
        Do("click BoothItem[1].Choose", "click BoothShichang.Buy");        // sell
        // Selling removes a layout and its card: 6 layouts and 7 cards, the sublet stall still
        // being listed.
        Assert.Equal((6, 7), (bc.Count, bs.boothitemcos.childCount));
        Do("click BoothItem[1].Choose", "click BoothShichang.Zuling");     // cancel a rent
        Assert.Equal(5, bc.Count);
        // Layouts are removed from the first one without goods, so the layout holding goods, at
        // index 7 before, is now at index 4 with item id 1 kept.
        Assert.Equal(1, bc[4].Boothindex[0].itemid);
    }

    [Fact]
    public void LayOutTakeBackUnloadAndSwitchStalls()
    {
        NewGame(0);
        Travel(6);
        Do("click StoreManager.BtnChoose 1");
        Buy(0, "15");
        Do("click StoreManager.BtnChoose 3");
        Buy(0, "3");
        // The bag now holds 15 of id 1, 3 of id 13 and 1 of id 17, as the later asserts read them.
        Buy(4, "1");
        Travel(0);
        Rent(0);
        Do("click BoothItem[1].Choose", "click BoothShichang.Zuling", "click UiManager.Boothshow true", "click UiManager.BagShow true", "wait 1");
        // Button 1 selects the second stall, named 摊位2, whose layout has 12 cells.
        Do("select BoothManager.boothbtn_cos/1", "click BoothManager.Booth_zhihuan");
        Assert.Equal("摊位2", bm.txt_boothName.text);
        Assert.Equal(12, Stall.Length);
        Do("drag BagManager 0 BoothManager");
        // The panel proposes the whole stack of 15.
        Assert.Equal("15", Goumai_Panel._instance.inputfield.text);
        Amount("12");
        // The 12 laid out fill cell 0 with 10 and cell 1 with 2; the 2 of id 13 then put 2 in each
        // of cells 2 and 3.
        Do("click Goumai_Panel.MoneyAdd 0.5", "click Goumai_Panel.BuySell", "drag BagManager 1 BoothManager");
        Amount("2");
        Do("click Goumai_Panel.BuySell");
        Assert.Equal(new[] { 10, 2, 2, 2, 0 }, Stall.Take(5).Select(c => c.num));
        string shown = host.Show("BoothManager");
        Assert.Contains("$5×10", shown);
        Assert.Contains("$5×2", shown);
        // cell 0 taken back is free before the goods in 1-3: one-click lays one of each out into free cells only
        Do("drag BoothManager 0 BagManager", "click Goumai_Panel.BuySell", "click GameManager.YijianShangjia");
        // A good spanning several cells has its id in the first cell and the negated id in the
        // rest: id 13 takes two cells and id 17 takes three, while the freed cell 0 receives one
        // of id 1.
        Assert.Equal(new[] { 1, 1, 13, -13, 13, -13, 17, -17, -17, 0, 0, 0 }, Stall.Select(c => c.itemid));
        // on the 6-cell stall, unloading leaves the hidden cells of the 12-cell one alone
        Do("select BoothManager.boothbtn_cos/0", "click BoothManager.Booth_zhihuan", "click BoothManager.XieHuo");
        // After the one-click the bag holds 13 - 1 = 12 of id 1 and none of 13 or 17, so unloading
        // the empty 6-cell stall returned nothing.
        Assert.Equal((12, 0, 0), (BagNum(1), BagNum(13), BagNum(17)));
        Do("select BoothManager.boothbtn_cos/1", "click BoothManager.Booth_zhihuan", "click BoothManager.XieHuo");
        Assert.All(Stall, c => Assert.Equal(0, c.itemid));
        // Unloading the 12-cell stall restores the full 15, 3 and 1.
        Assert.Equal((15, 3, 1), (BagNum(1), BagNum(13), BagNum(17)));
    }

    [Fact]
    public void CustomerSpotsAreBoughtAndTheLabelShowsTheNextPrice()
    {
        NewGame(0);
        gm.money = 10000;
        Do("click UiManager.Boothshow true", "wait 1");
        // The label gives the current number of spots and the price of the next one.
        Assert.Equal("摊  前  位  置   4 $0", bm.txt_kenum.text);
        Do("click BoothManager.Boothweizhi", "click BoothManager.Boothweizhi");
        Assert.Equal(6, gm.poslist[0].pos.Count);
        // From 4 spots the next costs 0, and each after it costs 100 more: 0 + 100 = 100 for two,
        // so the seventh costs 200.
        Assert.Equal(9900, gm.money);
        Assert.Equal("摊  前  位  置   6 $-200", bm.txt_kenum.text);
        Do("click BoothManager.Boothweizhi", "click UiManager.Boothshow false", "wait 1", "click UiManager.Boothshow true", "wait 1");
        Assert.Equal(9700, gm.money);
        // Closing and reopening the panel keeps the count: 7 spots after paying 200 (9700 left),
        // and the next costs 300.
        Assert.Equal("摊  前  位  置   7 $-300", bm.txt_kenum.text);
    }

    [Fact]
    public void SpotTiersSwitchToStarsAndStopAtTwentyOne()
    {
        NewGame(0);
        gm.money = 100000; gm.stars = 1000;
        Do("click UiManager.Boothshow true", "wait 1");
        for (int i = 0; i < 10; i++) Do("click BoothManager.Boothweizhi");
        // Ten spots cost 0 + 100 + … + 900 = 4500, ending at 14.
        Assert.Equal(100000 - 4500, gm.money);
        Assert.Equal("摊  前  位  置   14 $-1000", bm.txt_kenum.text);
        Do("click BoothManager.Boothweizhi", "click BoothManager.Boothweizhi");
        // Past 14 the price turns to stars: these two clicks take 5 stars and no money, and the
        // next asks for 10.
        Assert.Equal("摊  前  位  置   16 ☆-10", bm.txt_kenum.text);
        Assert.Equal(995, gm.stars);
        Assert.Equal(94500, gm.money);
        gm.stars = 9;
        Do("click BoothManager.Boothweizhi");
        // With 9 stars the 10-star spot is refused and the count stays 16.
        Assert.Equal(16, gm.poslist[0].pos.Count);
        gm.stars = 1000;
        for (int i = 0; i < 8; i++) Do("click BoothManager.Boothweizhi");
        // Five spots at 10, 15, 20, 25 and 30 stars reach the cap of 21; the last three clicks
        // change nothing.
        Assert.Equal(21, gm.poslist[0].pos.Count);
        Assert.Equal("摊  前  位  置   21 Max", bm.txt_kenum.text);
        Assert.Equal(1000 - 10 - 15 - 20 - 25 - 30, gm.stars);
    }

    [Fact]
    public void TravelIsRefusedTooLateUnlessByTicketAndLocksCost()
    {
        NewGame(0);
        um.hours = 21; um.minutes = 30;
        Do("click UiManager.MapShow", "click MapItem[1].Type", "click VehicleItem[0].Choose");
        Assert.Equal("时间太晚了，明日再去吧。", Msg);
        // um.vi stays null: no vehicle is under way after the refusal.
        Assert.Null(um.vi);
        gm.chepiao = 1;
        Do("click VehicleItem[0].Choose");
        // With a ticket the late ride asks for confirmation; the ticket is used up and the flight
        // lands before 21:45.
        Assert.Contains("飞机票", ChooseManager._instance.content.text);
        Do("click ChooseManager.Choose true");
        host.Wait(3, 0.1f);
        Assert.Equal(0, gm.chepiao);
        Assert.Equal(1, bm.type);
        Assert.True(um.hours == 21 && um.minutes < 45);

        um.hours = 7;
        gm.money = 400; gm.stars = 19;
        Do("click UiManager.MapShow", "click MapItem[3].Type", "click ChooseManager.Choose true");
        // District 3 needs stars and district 2 needs money: 19 stars and 400 money each fall
        // short, while 1600 unlocks district 2 (state 1).
        Assert.Equal("蓝星不足！^-^", Msg);
        Do("click MapItem[2].Type", "click ChooseManager.Choose true");
        Assert.Equal("金币不足！^-^", Msg);
        gm.money = 1600;
        Do("click ChooseManager.Choose true");
        Assert.Equal(1, Get<MapManager>().list_mapxx[2].state);
        gm.money = 400;
        Do("click MapItem[2].Type", "click VehicleItem[3].Choose");
        Assert.Contains("自行车", ChooseManager._instance.content.text);
        Do("click ChooseManager.Choose true");
        // Vehicle 3 must be unlocked first: 400 is refused, and 500 pays the unlock exactly,
        // leaving 0 for a ride that charges nothing and ends in 学校.
        Assert.Equal("金币不足，无法解锁", Msg);
        Assert.False(gm.vehicle[3]);
        gm.money = 500;
        Do("click ChooseManager.Choose true", "click VehicleItem[3].Choose", "wait 3");
        Assert.True(gm.vehicle[3]);
        Assert.Equal(0, gm.money);
        Assert.Equal("学校", bm.posnameTxt.text);
        // minutes past :59 carry into the hour
        gm.money = 100; um.hours = 8; um.minutes = 50;
        Travel(6, 1);
        // 8:50 plus the ride ends at 9:11, not 8:71.
        Assert.Equal((9, 11), (um.hours, (int)um.minutes));
    }

    [Fact]
    public void BuyChecksBlockBadAmountsAndShortFunds()
    {
        NewGame(0);
        Travel(6);
        Do("click StoreManager.BtnChoose 1", "drag StoreManager 0 BagManager");
        Amount("abc");
        // Each refused amount leaves its warning, and the BuySell that follows buys nothing.
        Assert.Equal("请输入正确的数字", Tishi);
        Do("click Goumai_Panel.BuySell");
        Amount("0");
        Assert.Equal("数量不能为零", Tishi);
        Do("click Goumai_Panel.BuySell");
        Amount("1001");
        // 1001 at 2 each would be 2002, more than the 2000 held.
        Assert.Equal("金币不足", Tishi);
        Do("click Goumai_Panel.BuySell");
        Assert.Equal(2000, gm.money);
        Assert.Equal(0, BagNum(1));
        Do("click StoreManager.BtnChoose 4");
        // A category-4 row priced in stars (lanxing): 19 are too few, and 20 buy it, leaving 0
        // stars and the money untouched.
        int ring = StoreCell(i => i.lanxing > 0);
        gm.stars = 19;
        Do($"drag StoreManager {ring} BagManager");
        Amount("1");
        Assert.Equal("蓝星不足", Tishi);
        gm.stars = 20;
        Amount("1");
        Do("click Goumai_Panel.BuySell");
        Assert.Equal(0, gm.stars);
        Assert.Equal(2000, gm.money);
        // fill the other nine slots, then the bag refuses and nothing is charged
        Do("click StoreManager.BtnChoose 2");
        // The star-priced good took one slot; six plus three more fill all ten.
        for (int i = 0; i < 6; i++) Buy(i, "1");
        Do("click StoreManager.BtnChoose 5");
        for (int i = 0; i < 3; i++) Buy(i, "1");
        float money = gm.money;
        Buy(3, "1");
        Assert.Equal("背包已满!!", Msg);
        Assert.Equal(money, gm.money);
        // The refused good never enters the bag.
        Assert.Equal(0, BagNum(26));
    }

    [Fact]
    public void NightMarketSellsThirtyRandomGoodsAntiquesOneAtATimeStarsInStars()
    {
        NewGame(0);
        Travel(6);                                                         // the open store is rebuilt on arrival
        // At 20:00 district 5 opens the night market with 30 goods.
        um.hours = 20;
        Travel(5);
        Assert.Equal("夜市", store.title.text);
        Assert.Equal(30, store.store_cos.childCount);
        int star = StoreCell(i => i.lanxing > 0);
        // An antique is item type 7 priced in money rather than stars.
        int antique = StoreCell(i => i.itemtype == 7 && i.lanxing == 0);
        Assert.True(star >= 0 && antique >= 0);
        int price = store.store_cos.GetChild(star).GetComponent<Item>().lanxing;
        int starId = store.store_cos.GetChild(star).GetComponent<Item>().id;
        Do($"drag StoreManager {antique} BagManager");
        Amount("2");
        // Antiques refuse amounts above one.
        Assert.Equal("该商品不能批量购买", Tishi);
        Buy(star, "1");
        Assert.Equal(20 - price, gm.stars);
        Assert.Equal(2000, gm.money);
        Assert.Equal(1, BagNum(starId));
        // After the purchase the bought row's id is cleared to 0.
        Assert.Equal(0, store.store_cos.GetChild(star).GetComponent<Item>().id);
    }

    [Fact]
    public void StallMarketLimitsAndMessages()
    {
        NewGame(0);
        Market();
        Do("click BoothShichang.Zuling");
        // Zuling with no card chosen only warns.
        Assert.Equal("请选择一个摊位", Msg);
        gm.money = 10;
        Do("click BoothItem[0].Choose", "click BoothShichang.Zuling");
        Assert.Equal("金币不足,无法进行租赁", Msg);
        gm.money = 100000;
        for (int i = 0; i < 8; i++) Do("click BoothItem[0].Choose", "click BoothShichang.Zuling");
        Do("click BoothItem[0].Choose", "click BoothShichang.Zuling");
        // Eight rents at 20 each cost 160; the ninth is refused at the district cap of eight.
        Assert.Equal("该地区的可出摊数已达到上限，无法继续租赁", Msg);
        Assert.Equal(8, bs.Myboothlist.Count);
        Assert.Equal(100000 - 160, gm.money);
        Do("click BoothItem[0].Choose", "click BoothShichang.Buy");
        // Buying past the cap still buys, but the stall is sublet at once (state 3) and adds no
        // layout.
        Assert.Equal("该地区的可出摊数已达到上限，该摊位自动出租", Msg);
        Assert.Equal(3, bs.Myboothlist[8].state);
        Assert.Equal(8, bm.boothlist[0].bc.Count);
        // a rented stall that is bought shows as bought, so it cannot be cancelled as a rent
        Market(own: true);
        gm.money = 100;
        Do("click BoothItem[0].Choose", "click BoothShichang.Buy");
        // 100 money is too little to buy rented card 0, so it stays rented.
        Assert.Equal("已租赁", Card(0).stateTxt.text);
        Do("click BoothItem[7].Choose", "click BoothShichang.Zuling");
        gm.money = 1000;
        // Cancelling the rent of card 7 frees a place, and with 1000 money card 0 is then bought.
        Do("click BoothItem[0].Choose", "click BoothShichang.Buy");
        Assert.Equal("已购买", Card(0).stateTxt.text);
        Do("click BoothItem[0].Choose");
        Assert.Equal("出租", bs.zutxt.text);
        um.hours = 8;
        Do("click BoothShichang.Zuling");
        // At 8:00 subletting a bought stall is refused, so it stays bought (state 2) and 7 layouts
        // remain.
        Assert.Equal("请在早上8点前进行出租", Msg);
        Assert.Equal(7, bm.boothlist[0].bc.Count);
        Assert.Equal(2, bs.Myboothlist[0].state);
        // a stall bought in another district is found by value, not by its card's place
        gm.money = 100000;
        Travel(1);
        Rent(0);
        // BoothitemCreat false switches back to the market list; buying card 0 there must mark the
        // district-1 stall, giving bought stalls of types 0 and 1.
        Do("click BoothShichang.BoothitemCreat false", "click BoothItem[0].Choose", "click BoothShichang.Buy");
        Assert.Equal(new[] { 0, 1 }, bs.Myboothlist.Where(b => b.state == 2).Select(b => b.type));
    }
}
