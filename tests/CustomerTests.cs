/*
 * Drives scripted scenes of the stall game through the GameTest helpers and asserts on the game's
 * objects, numbers and texts. Each test calls NewGame, and most then fill a stall with StockStall,
 * open it by clicking GameManager.Boothup and advance simulated time through host.Wait or WaitFor.
 * Customers() rebuilds its list from LomList's dialogcos children on every call, and Waiting uses
 * WaitFor to return the first customer in state 1. Several tests also set shared static state
 * before acting, such as Mianban.ytlist, Shezhi.texiao and the UnityEngine.Random seed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Customers at an open stall, sales, passers-by, statistics and the deal log.
public class CustomerTests : GameTest
{
    BoothManager bm => Get<BoothManager>();
    MaijiaManager mm => MaijiaManager._instance;

    /// <summary>
    /// Cell i of the first booth of stall t; the tests read its num and itemid as that stall's
    /// stock.
    /// </summary>
    ItemMoney Cell(int t, int i) => bm.boothlist[t].bc[0].Boothindex[i];
    /// <summary>
    /// Rebuilt from dialogcos's current children on each call, so a customer that is unparented
    /// when it leaves drops out of later lists.
    /// </summary>
    List<Dialog> Customers() => Enumerable.Range(0, LomList._instance.dialogcos.childCount)
        .Select(i => LomList._instance.dialogcos.GetChild(i).GetComponent<Dialog>()).ToList();
    /// <summary>
    /// Checks ok and then advances the host by dt, repeating until ok holds or the accumulated time
    /// reaches max, with one last check at the end; max 30 with dt 0.1 gives about 300 steps of
    /// game time.
    /// </summary>
    bool WaitFor(Func<bool> ok, float max, float dt = 0.1f)
    {
        for (float t = 0; t < max; t += dt) { if (ok()) return true; host.Wait(dt, dt); }
        return ok();
    }
    // the first customer waiting at the stall (of this customer type)
    Dialog Waiting(int type = -1)
    {
        // A negative type, the default -1, accepts a customer of any id.
        Func<Dialog, bool> f = d => d.state == 1 && (type < 0 || d.id == type);
        // Fails the test if no match appears within 30 seconds of game time.
        Assert.True(WaitFor(() => Customers().Any(f), 30));
        return Customers().First(f);
    }

    [Fact]
    public void OpenStallBringsCustomersWhoWaitLeaveAndStopWhenClosed()
    {
        NewGame();
        StockStall((1, 0, 5, 2.5f), (2, 1, 5, 4f));                        // 牙刷 and 土豆
        Do("click GameManager.Boothup");
        Assert.Equal("结 束 摆 摊", gm.Boothbtntxt.text);
        Assert.Equal("摆摊中...", um.WenbenTxt.text);
        var c = Waiting();
        // the bubble shows the wanted toothbrush; district 0 never asks for vegetables
        Assert.True(c.dialog.gameObject.activeSelf);
        Assert.All(Customers(), d => Assert.Equal(1, d.dmlist[0].id));
        Assert.Same(gm.itemimglist[0].CardFaceArtwork, c.dmlist[0].sp.sprite);
        Assert.Equal(0, c.id);
        Assert.Equal(20, c.time_s);
        // The customer's index is its slot in district 0's spot list.
        Assert.Same(c.gameObject, gm.poslist[0].pos[c.index]);
        int taken = gm.poslist[0].pos.Count(p => p != null);
        Assert.Equal("摆摊中...\n摊前空位" + taken + "/4", bm.txt_pos.text);
        // unserved, it leaves after its patience, frees its spot and goes back to the pool
        var go = c.gameObject; int spot = c.index;
        // Waits up to 21 seconds, one more than its time_s of 20, for state 3.
        Assert.True(WaitFor(() => c.state == 3, 21, 0.25f));
        Assert.NotSame(go, gm.poslist[0].pos[spot]);
        Assert.True(WaitFor(() => !go.activeSelf, 6));
        Assert.Null(go.transform.parent);
        Do("click GameManager.Boothup");
        Assert.Equal("开 始 摆 摊", gm.Boothbtntxt.text);
        // Half a minute with the stall closed must send every customer away and empty every slot.
        host.Wait(30, 0.25f);
        Assert.Empty(Customers());
        Assert.All(gm.poslist[0].pos, p => Assert.Null(p));
        Assert.Null(gm.myAction);
    }

    [Fact]
    public void ShowAllBringsCustomersForGoodsNotOnTheStallWhoLeaveAtOnce()
    {
        NewGame();
        StockStall((2, 1, 5, 3f));                                         // 土豆
        Do("click GameManager.Boothup");
        // With only the potatoes (id 2) on the stall, 8 seconds bring no customer.
        host.Wait(8, 0.1f);
        Assert.Empty(Customers());
        // Turning on the show-all setting sets quanbu, after which customers come for goods that
        // are not stocked.
        Do("set GameManager.shtg true", "click GameManager.Onshezhi 1");
        Assert.True(gm.quanbu);
        var c = Waiting();
        Assert.Equal(2, c.time_s);
        Assert.NotEqual(8, c.dmlist[0].id);
        float m = gm.money;
        // The wanted item is not on the stall, so clicking its bubble leaves the money and the 5
        // potatoes as they were.
        c.dmlist[0].OnMouseDown();
        Assert.Equal(m, gm.money);
        Assert.Equal(5, Cell(0, 0).num);
        // 2.5 seconds covers this customer's 2-second patience.
        Assert.True(WaitFor(() => c.state == 3, 2.5f));
    }

    [Fact]
    public void ClickingTheBubbleSellsAndBooksMoneyExperienceLogAndTask()
    {
        NewGame();
        StockStall((1, 0, 5, 2.5f));                                       // 牙刷, $2 wholesale
        var y0 = Mianban.ytlist[0];
        Do("click GameManager.Boothup");
        var c = Waiting();
        float m = gm.money;
        Do("bubble 0", "bubble 0");                                        // the second click, on the flying bubble, buys nothing
        // Money rises by the stall price of 2.5, and the money text shows only its whole part.
        Assert.Equal(m + 2.5f, gm.money, 3);
        Assert.Equal(((int)gm.money).ToString(), gm.moneytxt.text);
        Assert.Equal(4, Cell(0, 0).num);
        // The cell label reads price × remaining count: 5 − 1 = 4.
        Assert.Equal("$2.5×4", bm.booth_cos.GetChild(0).GetComponent<Item>().moneytxt.text);
        // Today's profit for district 0 grows by 2.5 − 2 = 0.5, the sale price less the wholesale
        // price.
        Assert.Equal(y0.money + 0.5f, Mianban.ytlist[0].money, 3);
        Assert.Equal(y0.num + 1, Mianban.ytlist[0].num);
        Assert.Equal(1, gm.ex[0]);
        Assert.Equal(1, mm.rdlist[0].ex);
        Assert.Equal(1, Get<TaskManager>().tasklist[3].ob);
        // The log holds just this one line: entry number, game time, item name in red and amount
        // in yellow.
        Assert.Matches(@"^1、你于6:\d+  售卖<color=red>牙刷</color>  获得\$<color=yellow>2\.5</color>$", DealXinxi._in.strlist.Single());
        // served, the customer walks off within a check
        var served = Customers().First(d => d.dmlist.Any(x => x.state));
        Assert.True(WaitFor(() => served.state == 3, 1));
    }

    [Fact]
    public void SaleRefusedAboveTheCustomersPriceAndTypeMultiplierLevelAndStar()
    {
        NewGame();
        // customer type 3 (money ×2 + 5) is unlocked for $2000 and comes as well as type 0
        gm.money = 4000;
        Do("click UiManager.RenwuScShow true", "wait 1", "click RenwuDate[3].BtnDown_Money", "click UiManager.RenwuScShow false");
        // Nine experience points, so this stall is one sale short of a level-up.
        gm.ex[0] = 9;
        StockStall((1, 0, 1, 9f));
        Do("click GameManager.Boothup");
        var c = Waiting(3);
        // The type 3 customer offers 2.7, less than the $9 asked, so the sale is refused and
        // nothing changes.
        Assert.Equal(2.7f, c.dmlist[0].money, 3);
        float m = gm.money, s = gm.stars;
        c.dmlist[0].OnMouseDown();
        Assert.Equal(m, gm.money);
        Assert.Equal(1, Cell(0, 0).num);
        Assert.Equal(9, gm.ex[0]);
        // taken back and laid out again at $2
        Do("click UiManager.Boothshow true", "click UiManager.BagShow true", "drag BoothManager 0 BagManager", "click Goumai_Panel.BuySell");
        LayOut(0, 2);
        UnityEngine.Random.InitState(14);                                  // the star draw (0–100) comes out under type 3's 15
        c.dmlist[0].OnMouseDown();
        // Sold at $2 to type 3: 2 × 2 + 5 = 9 is added to the money.
        Assert.Equal(m + 2 * 2 + 5, gm.money, 3);
        Assert.Equal(s + 1, gm.stars);
        Assert.Equal(1, mm.rdlist[3].ex);
        // That sale was the tenth experience point, so the stall reaches level 1, its experience
        // resets to 0 of a new maximum of 20, and kllist[0] becomes 0.12.
        Assert.Equal(1, gm.lv[0]);
        Assert.Equal(0, gm.ex[0]);
        Assert.Equal(20, gm.ex_max[0]);
        Assert.Equal(0.12f, gm.kllist[0], 3);
        Assert.Equal("摊铺等级提升！", Xinxi_ui._instance.text.text);
        // The single toothbrush is gone, so the cell is emptied to id 0 and its label cleared.
        Assert.Equal(0, Cell(0, 0).itemid);
        Assert.Equal("", bm.booth_cos.GetChild(0).GetComponent<Item>().moneytxt.text);
    }

    [Fact]
    public void HelperSellsByItselfWithBonusAndBulkyGoodsFreeTheirExtraCells()
    {
        NewGame();
        // the shopping street (district 3) opens for 20 stars; a helper with a skill in appliances is hired to it
        Do("click UiManager.MapShow", "click MapItem[3].Type", "click ChooseManager.Choose true", "click MapItem[3].Type", "click VehicleItem[2].Choose", "wait 3");
        var helper = Hire(3, 2, r => r.nenglilist[2] > 0);
        StockStall((3, 0, 2, 100f));                                       // 电风扇, $80 wholesale, takes two cells
        var y0 = Mianban.ytlist[3];
        // Expected takings: the $100 price raised by 5% per point of the helper's nengli[2]; with
        // 2 points that is 100 × 1.1 = 110.
        float m = gm.money, paid = 100 * (1 + helper.nengli[2] * 0.05f);
        Do("click GameManager.Boothup");
        // No bubble is clicked; the test waits up to 30 seconds for district 3's sales count to
        // grow.
        Assert.True(WaitFor(() => Mianban.ytlist[3].num > y0.num, 30, 0.1f));
        Assert.Equal(m + paid, gm.money, 3);
        Assert.Equal(y0.money + paid - 80, Mianban.ytlist[3].money, 3);
        Assert.Equal(1, Cell(3, 0).num);
        Assert.Equal((-13, 1), (Cell(3, 1).itemid, Cell(3, 1).num));
        // The experience goes to district 3's stall, not to district 0's.
        Assert.Equal(1, gm.ex[3]);
        Assert.Equal(0, gm.ex[0]);
    }

    [Fact]
    public void PassersByCrossInDepthOrderAndGoBackToThePool()
    {
        NewGame();
        var cos = gm.guokecos;
        host.Wait(10, 0.1f);
        var kids = Enumerable.Range(0, cos.childCount).Select(i => cos.GetChild(i)).ToList();
        Assert.True(kids.Count >= 2);
        // Children are ordered by descending local y, and each one stands between y 2 and 3.
        for (int i = 1; i < kids.Count; i++) Assert.True(kids[i - 1].localPosition.y >= kids[i].localPosition.y);
        Assert.All(kids, k => Assert.InRange(k.localPosition.y, 2f, 3f));
        var seen = kids.Select(k => k.gameObject).ToList();
        // After passers-by are stopped, 14 seconds must empty the container and deactivate every
        // one that was seen.
        gm.Guoke(false);
        host.Wait(14, 0.25f);
        Assert.Equal(0, cos.childCount);
        Assert.All(seen, g => Assert.False(g.activeSelf));
        Assert.Empty(Customers());
        // with effects off (the toggle on) none come
        Shezhi.texiao.isOn = true;
        gm.Guoke(true);
        host.Wait(4, 0.25f);
        Assert.Equal(0, cos.childCount);
        Shezhi.texiao.isOn = false;
        gm.Guoke(true);
        // 3.2 seconds after restarting, exactly one passer-by is out, and it is one of the earlier
        // objects reused.
        host.Wait(3.2f, 0.1f);
        Assert.Equal(1, cos.childCount);
        Assert.Contains(cos.GetChild(0).gameObject, seen);
    }

    [Fact]
    public void StatisticsShowTodayPerStallAndTheHistoryOfADate()
    {
        NewGame();
        // in 住宅区: stall 2 rented for $40 a day, stall 1 bought and sublet for $20, a helper hired
        Rent(1);
        Do("click BoothItem[0].Choose", "click BoothShichang.Buy", "click BoothShichang.BoothitemCreat false", "click BoothItem[1].Choose", "click BoothShichang.Zuling");
        float wage = Hire(0).money;
        // Clears today's totals for all eight districts, then gives district 0 a profit of 12.5
        // from 3 sales.
        for (int i = 0; i < 8; i++) Mianban.ytlist[i] = new Yltype();
        Mianban.ytlist[0] = new Yltype { money = 12.5f, num = 3 };
        gm.ex[0] = 4;
        Do("click UiManager.MianBanShow");
        var mb = Get<Mianban>();
        Assert.True(mb.gameObject.activeSelf);
        string T(int i) => mb.txtobj.GetChild(i).GetComponent<UnityEngine.UI.Text>().text;
        Assert.Equal("1年1月1日", mb.timetxt.text);
        Assert.Equal("人流量:" + um.rlllist[0], mb.renliutxt.text);
        // Customer flow is foot traffic × 0.02 + 100, truncated; with a foot traffic of 5000 that
        // is 200.
        Assert.Equal("客流量:" + (int)(um.rlllist[0] * 0.02f + 100), mb.keliutxt.text);
        Assert.Equal("今日盈利:12.5", mb.yinlitxt.text);
        Assert.Equal("今日售额:3", mb.csnumtxt.text);
        Assert.Equal(("Lv:0", "4/10"), (mb.lvtxt.text, mb.extxt.text));
        // The slider shows experience over its maximum: 4 / 10 = 0.4.
        Assert.Equal(0.4f, mb.sd.value, 3);
        // Text children 7 to 11 hold the sales count, the profit, the $40 rent, the helper's wage
        // and the $20 sublet income.
        Assert.Equal(new[] { "3", "12.5", "40", wage.ToString(), "20" }, Enumerable.Range(7, 5).Select(T));
        // Returns rent, sublet income and wage, in that order.
        Assert.Equal(new List<float> { 40, 20, wage }, mb.Lishixinxi_Cunchu());
        Mianban.ytlist[0] = new Yltype();
        mb.Lishixinxi();
        Assert.Equal("0", T(7));
        // today's stored row is found by its date
        Do("type Mianban.dayif 1", "click Mianban.LishijiluShow");
        // The row for day 1 still reads the earlier 3 sales and 12.5 profit, although today's
        // totals were cleared.
        Assert.Equal(("3", "12.5"), (T(7), T(8)));
        Do("type Mianban.dayif 9", "click Mianban.LishijiluShow");
        // An unknown day shows a message, resets the field to 1 and leaves the rows as they were.
        Assert.Equal("没有该日期的记录", Xinxi_ui._instance.text.text);
        Assert.Equal("1", mb.dayif.text);
        Assert.Equal("0", T(7));
    }

    [Fact]
    public void DealLogShowsNewestFirstAndKeepsAHundred()
    {
        NewGame();
        var dx = DealXinxi._in;
        for (int i = 1; i <= 101; i++) dx.Show("1", i.ToString());
        Assert.Equal(100, dx.strlist.Count);
        Do("click UiManager.DealXinxiShow true");
        Assert.True(dx.gameObject.activeSelf);
        var lines = dx.xinxi_txt.text.Split('\n');
        Assert.Equal(100, lines.Length);
        // Newest first: entry 101 leads and entry 2 ends the list, so entry 1 has been dropped.
        Assert.StartsWith("101、你于6:", lines[0]);
        Assert.EndsWith("售卖<color=red>牙刷</color>  获得$<color=yellow>101</color>", lines[0]);
        Assert.StartsWith("2、", lines[99]);
        // Item id 99 has no name, so the line uses the fallback text.
        dx.Show("99", "1");
        Assert.Contains("102、", dx.xinxi_txt.text.Split('\n')[0]);
        Assert.Contains("未知品", dx.xinxi_txt.text.Split('\n')[0]);
        // opening the stall starts a fresh log
        StockStall((1, 0, 5, 2.5f));
        Do("click GameManager.Boothup");
        Assert.Empty(dx.strlist);
        Assert.Equal("", dx.xinxi_txt.text);
        dx.Show("1", "2.5");
        Assert.StartsWith("1、", dx.xinxi_txt.text);
    }
}
