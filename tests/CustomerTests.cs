using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Customers at an open stall, sales, passers-by, statistics, the deal log and coins.
public class CustomerTests : GameTest
{
    BoothManager bm => Get<BoothManager>();
    MaijiaManager mm => MaijiaManager._instance;

    // a stall of six cells in district t holding these cells (item id, price, stack count)
    void Stall(int t, params (int id, float money, int num)[] cells)
    {
        var a = new ItemMoney[6];
        for (int i = 0; i < cells.Length; i++) a[i] = new ItemMoney { itemid = cells[i].id, money = cells[i].money, num = cells[i].num, gudong = "" };
        bm.boothlist[t].bc.Add(new BoothClass { Boothindex = a });
        bm.BoothCreat(1, t);
    }
    ItemMoney Cell(int t, int i) => bm.boothlist[t].bc[0].Boothindex[i];
    List<Dialog> Customers() => Enumerable.Range(0, LomList._instance.dialogcos.childCount)
        .Select(i => LomList._instance.dialogcos.GetChild(i).GetComponent<Dialog>()).ToList();
    bool WaitFor(Func<bool> ok, float max, float dt = 0.1f)
    {
        for (float t = 0; t < max; t += dt) { if (ok()) return true; host.Wait(dt, dt); }
        return ok();
    }
    Dialog Waiting() { Assert.True(WaitFor(() => Customers().Any(d => d.state == 1), 15)); return Customers().First(d => d.state == 1); }

    [Fact]
    public void Job14_OpenStallBringsCustomersWhoWaitLeaveAndStopWhenClosed()
    {
        NewGame();
        Stall(0, (1, 2.5f, 5), (8, 4f, 5));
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
        Assert.Same(c.gameObject, gm.poslist[0].pos[c.index]);
        int taken = gm.poslist[0].pos.Count(p => p != null);
        Assert.Equal("摆摊中...\n摊前空位" + taken + "/4", bm.txt_pos.text);
        // unserved, it leaves after its patience, frees its spot and goes back to the pool
        var go = c.gameObject; int spot = c.index;
        Assert.True(WaitFor(() => c.state == 3, 21, 0.25f));
        Assert.NotSame(go, gm.poslist[0].pos[spot]);
        Assert.True(WaitFor(() => !go.activeSelf, 6));
        Assert.Null(go.transform.parent);
        Do("click GameManager.Boothup");
        Assert.Equal("开 始 摆 摊", gm.Boothbtntxt.text);
        host.Wait(30, 0.25f);
        Assert.Empty(Customers());
        Assert.All(gm.poslist[0].pos, p => Assert.Null(p));
        Assert.Null(gm.myAction);
    }

    [Fact]
    public void ShowAllBringsCustomersForGoodsNotOnTheStallWhoLeaveAtOnce()
    {
        NewGame();
        Stall(0, (8, 3f, 5));
        Do("click GameManager.Boothup");
        host.Wait(8, 0.1f);
        Assert.Empty(Customers());
        Do("set GameManager.shtg true", "click GameManager.Onshezhi 1");
        Assert.True(gm.quanbu);
        var c = Waiting();
        Assert.Equal(2, c.time_s);
        Assert.NotEqual(8, c.dmlist[0].id);
        float m = gm.money;
        c.dmlist[0].OnMouseDown();
        Assert.Equal(m, gm.money);
        Assert.Equal(5, Cell(0, 0).num);
        Assert.True(WaitFor(() => c.state == 3, 2.5f));
    }

    [Fact]
    public void Job15_ClickingTheBubbleSellsAndBooksMoneyExperienceLogAndTask()
    {
        NewGame();
        Stall(0, (1, 2.5f, 5));
        var y0 = Mianban.ytlist[0];
        Do("click GameManager.Boothup");
        var c = Waiting();
        float m = gm.money;
        Do("bubble 0");
        Assert.Equal(m + 2.5f, gm.money, 3);
        Assert.Equal(((int)gm.money).ToString(), gm.moneytxt.text);
        Assert.Equal(4, Cell(0, 0).num);
        Assert.Equal("$2.5×4", bm.booth_cos.GetChild(0).GetComponent<Item>().moneytxt.text);
        Assert.Equal(y0.money + 0.5f, Mianban.ytlist[0].money, 3);
        Assert.Equal(y0.num + 1, Mianban.ytlist[0].num);
        Assert.Equal(1, gm.ex[0]);
        Assert.Equal(1, mm.rdlist[0].ex);
        Assert.Equal(1, Get<TaskManager>().tasklist[3].ob);
        Assert.Matches(@"^1、你于6:\d+  售卖<color=red>牙刷</color>  获得\$<color=yellow>2\.5</color>$", DealXinxi._in.strlist.Single());
        // served, the customer walks off within a check
        var served = Customers().First(d => d.dmlist.Any(x => x.state));
        Assert.True(WaitFor(() => served.state == 3, 1));
    }

    [Fact]
    public void SaleRefusedAboveTheCustomersPriceAndTypeMultiplierLevelAndStar()
    {
        NewGame();
        // only customer type 3 is unlocked: money ×2 + 5, sure star
        mm.rwgllist[0] = new Gailv { id = 0, num = 0 };
        mm.rwgllist[3] = new Gailv { id = 3, num = 10 };
        var rd = mm.rdlist[3]; rd.stars_gl = 100; mm.rdlist[3] = rd;
        gm.ex[0] = 9;
        Stall(0, (1, 9f, 1));
        Do("click GameManager.Boothup");
        var c = Waiting();
        Assert.Equal(3, c.id);
        Assert.Equal(2.7f, c.dmlist[0].money, 3);
        float m = gm.money, s = gm.stars;
        Do("bubble 0");
        Assert.Equal(m, gm.money);
        Assert.Equal(1, Cell(0, 0).num);
        Assert.Equal(9, gm.ex[0]);
        bm.boothlist[0].bc[0].Boothindex[0].money = 2;
        c.dmlist[0].OnMouseDown();
        Assert.Equal(m + 2 * 2 + 5, gm.money, 3);
        Assert.Equal(s + 1, gm.stars);
        Assert.Equal(1, mm.rdlist[3].ex);
        Assert.Equal(1, gm.lv[0]);
        Assert.Equal(0, gm.ex[0]);
        Assert.Equal(20, gm.ex_max[0]);
        Assert.Equal(0.12f, gm.kllist[0], 3);
        Assert.Equal("摊铺等级提升！", Xinxi_ui._instance.text.text);
        Assert.Equal(0, Cell(0, 0).itemid);
        Assert.Equal("", bm.booth_cos.GetChild(0).GetComponent<Item>().moneytxt.text);
    }

    [Fact]
    public void HelperSellsByItselfWithBonusAndBulkyGoodsFreeTheirExtraCells()
    {
        NewGame();
        // a helper with skill 2 in appliances (type 3) works the shopping street (district 3)
        YonrenScManager._in.myyrlist.Add(new yritem { id = 4, bmtype = 3, money = 50, state = 1, nengli = new List<int> { 0, 0, 2, 0, 0, 0, 0 } });
        Stall(3, (13, 100f, 2), (-13, 0, 2));
        var y0 = Mianban.ytlist[3];
        float m = gm.money;
        Do("click GameManager.Boothup");
        Assert.True(WaitFor(() => Mianban.ytlist[3].num > y0.num, 30, 0.1f));
        Assert.Equal(m + 110, gm.money, 3);
        Assert.Equal(y0.money + 30, Mianban.ytlist[3].money, 3);
        Assert.Equal(1, Cell(3, 0).num);
        Assert.Equal((-13, 1), (Cell(3, 1).itemid, Cell(3, 1).num));
        Assert.Equal(1, gm.ex[3]);
        Assert.Equal(0, gm.ex[0]);
    }

    [Fact]
    public void Job16_PassersByCrossInDepthOrderAndGoBackToThePool()
    {
        NewGame();
        var cos = gm.guokecos;
        host.Wait(10, 0.1f);
        var kids = Enumerable.Range(0, cos.childCount).Select(i => cos.GetChild(i)).ToList();
        Assert.True(kids.Count >= 2);
        for (int i = 1; i < kids.Count; i++) Assert.True(kids[i - 1].localPosition.y >= kids[i].localPosition.y);
        Assert.All(kids, k => Assert.InRange(k.localPosition.y, 2f, 3f));
        var seen = kids.Select(k => k.gameObject).ToList();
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
        host.Wait(3.2f, 0.1f);
        Assert.Equal(1, cos.childCount);
        Assert.Contains(cos.GetChild(0).gameObject, seen);
    }

    [Fact]
    public void Job17_StatisticsShowTodayPerStallAndTheHistoryOfADate()
    {
        NewGame();
        for (int i = 0; i < 8; i++) Mianban.ytlist[i] = new Yltype();
        Mianban.ytlist[0] = new Yltype { money = 12.5f, num = 3 };
        gm.ex[0] = 4;
        var bs = Get<BoothShichang>();
        bs.Myboothlist.Add(new Boothstate { id = 2, state = 1, type = 0 });
        bs.Myboothlist.Add(new Boothstate { id = 1, state = 3, type = 1 });
        YonrenScManager._in.myyrlist.Add(new yritem { id = 1, bmtype = 0, money = 80, state = 1, nengli = new List<int> { 1, 1, 1, 1, 1, 1, 1 } });
        Do("click UiManager.MianBanShow");
        var mb = Get<Mianban>();
        Assert.True(mb.gameObject.activeSelf);
        string T(int i) => mb.txtobj.GetChild(i).GetComponent<UnityEngine.UI.Text>().text;
        Assert.Equal("1年1月1日", mb.timetxt.text);
        Assert.Equal("人流量:" + um.rlllist[0], mb.renliutxt.text);
        Assert.Equal("客流量:" + (int)(um.rlllist[0] * 0.02f + 100), mb.keliutxt.text);
        Assert.Equal("今日盈利:12.5", mb.yinlitxt.text);
        Assert.Equal("今日售额:3", mb.csnumtxt.text);
        Assert.Equal(("Lv:0", "4/10"), (mb.lvtxt.text, mb.extxt.text));
        Assert.Equal(0.4f, mb.sd.value, 3);
        Assert.Equal(new[] { "3", "12.5", "40", "80", "0" }, Enumerable.Range(7, 5).Select(T));
        Assert.Equal("20", T(17));
        Assert.Equal(new List<float> { 40, 20, 80 }, mb.Lishixinxi_Cunchu());
        Mianban.ytlist[0] = new Yltype();
        mb.Lishixinxi();
        Assert.Equal("0", T(7));
        // today's stored row is found by its date
        Do("type Mianban.dayif 1", "click Mianban.LishijiluShow");
        Assert.Equal(("3", "12.5"), (T(7), T(8)));
        Do("type Mianban.dayif 9", "click Mianban.LishijiluShow");
        Assert.Equal("没有该日期的记录", Xinxi_ui._instance.text.text);
        Assert.Equal("1", mb.dayif.text);
        Assert.Equal("0", T(7));
    }

    [Fact]
    public void Job30_DealLogShowsNewestFirstAndKeepsAHundred()
    {
        NewGame();
        var dx = DealXinxi._in;
        for (int i = 1; i <= 101; i++) dx.Show("1", i.ToString());
        Assert.Equal(100, dx.strlist.Count);
        Do("click UiManager.DealXinxiShow true");
        Assert.True(dx.gameObject.activeSelf);
        var lines = dx.xinxi_txt.text.Split('\n');
        Assert.Equal(100, lines.Length);
        Assert.StartsWith("101、你于6:", lines[0]);
        Assert.EndsWith("售卖<color=red>牙刷</color>  获得$<color=yellow>101</color>", lines[0]);
        Assert.StartsWith("2、", lines[99]);
        dx.Show("99", "1");
        Assert.Contains("102、", dx.xinxi_txt.text.Split('\n')[0]);
        Assert.Contains("未知品", dx.xinxi_txt.text.Split('\n')[0]);
        // opening the stall starts a fresh log
        Stall(0, (1, 2.5f, 5));
        Do("click GameManager.Boothup");
        Assert.Empty(dx.strlist);
        Assert.Equal("", dx.xinxi_txt.text);
        dx.Show("1", "2.5");
        Assert.StartsWith("1、", dx.xinxi_txt.text);
    }

    [Fact]
    public void Job32_CoinGivesStarsOrMoneyShowsInItsDistrictAndGoesBackToThePool()
    {
        NewGame();
        var go = LomList._instance.MoneyPop();
        var coin = go.GetComponent<Money>();
        Assert.Same(LomList._instance.moneycos, go.transform.parent);
        coin.Initialize(0, 0);
        gm.myAction += coin.Show;
        Assert.Same(coin.splist[0], go.GetComponent<SpriteRenderer>().sprite);
        float s = gm.stars, m = gm.money;
        coin.PointerEnter();
        Assert.Equal(s + 1, gm.stars);
        Assert.Equal((s + 1).ToString(), gm.starstxt.text);
        coin.Initialize(3, 0);
        Assert.Equal(0.5f, go.transform.localScale.x, 3);
        coin.PointerEnter();
        Assert.Equal(m + 10, gm.money, 3);
        gm.myAction();
        Assert.True(go.GetComponent<SpriteRenderer>().enabled);
        bm.BoothCreat(0, 1);
        gm.myAction();
        Assert.False(go.GetComponent<SpriteRenderer>().enabled);
        Assert.False(go.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled);
        // it lands on the ground and stays there
        var rb = go.GetComponent<Rigidbody2D>();
        Assert.Equal(RigidbodyType2D.Dynamic, rb.bodyType);
        go.transform.position = new Vector2(0, -2.5f);
        host.Wait(0.05f);
        Assert.Equal(RigidbodyType2D.Static, rb.bodyType);
        coin.Shanchu();
        Assert.False(go.activeSelf);
        Assert.Null(go.transform.parent);
        Assert.Null(gm.myAction);
        Assert.Same(go, LomList._instance.MoneyPop());
        Assert.Equal(RigidbodyType2D.Dynamic, rb.bodyType);
    }
}
