/*
 * Covers the start screen, new and loaded games, save files, the clock and calendar, the day-end
 * settlement, and the challenge and survival modes, by driving the game through `Do` commands and
 * clock jumps. `NewGame(n)` starts in save slot n, and `Slot` gives that slot's file, so tests can
 * check when it is written. `ToDayEnd` and `Sleep` move the game through 22:00 and then to the
 * next morning; tests call them in pairs to advance whole days, and assertions on the day-end
 * panel come between the two calls.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Start screen, load, save, clock and calendar, day end, challenge and survival modes.
public class GameFlowTests : GameTest
{
    /// <summary>
    /// Save slot i is stored as a text file under the project's Resources folder.
    /// </summary>
    string Slot(int i) => Path.Combine(Application.dataPath, "Resources", "cundang" + i + ".txt");
    string Texts(string target) => host.Show(target);
    Meirijiesuan Js => um.Jiesuan.GetComponent<Meirijiesuan>();

    // runs the clock into 22:00, when the day-end panel opens
    void ToDayEnd() { um.hours = 21; um.minutes = 59.5f; host.Wait(0.5f); }
    // sleeps through the night: home, next morning, 06:00
    void Sleep() { Do("click Meirijiesuan.Sleep"); host.Wait(4, 0.1f); }

    [Fact]
    public void NewGameStartsSurvivalAndAsksBeforeOverwritingASave()
    {
        NewGame(2);
        Assert.False(um.kaishijiemian.activeSelf);
        Assert.Equal(1000, gm.money);
        Assert.Equal(2, gm.beishu);
        Assert.Equal("生存天数:0\n 每日需缴纳金币:60\n摊位价格:2倍", um.tiaozhantxt.text);
        Assert.Equal("新人摊主(3天)", um.chenhaotxt.text);
        Assert.False(Newbieguide._instance.gameObject.activeSelf);
        // Spending money writes the survival save, so that `Star 2` below finds an existing slot
        // and asks before overwriting it.
        gm.Moneychange(-10);

        Do("click GameManager.SaveReturn", "click UiManager.Difficulty_choose 0", "click GameManager.Star 2");
        Assert.True(um.kaishijiemian.activeSelf);
        Assert.True(ChooseManager._instance.gameObject.activeSelf);
        Assert.Equal(2, ChooseManager._instance.state);
        Assert.Equal("该存档已存在,开启新存档会覆盖原有存档,是否开启新存档", ChooseManager._instance.content.text);
        // a cancelled overwrite leaves no survival values in a normal game
        Do("click ChooseManager.Choose false", "click GameManager.Star 0");
        // After the cancel, a normal game in slot 0 starts with 2000 and multiplier 1, not the
        // survival values of 1000 and 2.
        Assert.Equal((2000f, 1), (gm.money, gm.beishu));
        Do("click GameManager.SaveReturn", "set UiManager.tl 1", "click UiManager.Difficulty_choose 0", "click GameManager.Star 2", "click ChooseManager.Choose true");
        Assert.False(um.kaishijiemian.activeSelf);
        Assert.Equal(1000, gm.money);
        Assert.Contains("生存天数:0", um.tiaozhantxt.text);
        Assert.Equal("住宅区", Get<BoothManager>().posnameTxt.text);
        // Because the tutorial flag was set before the overwrite was confirmed, the new survival
        // game opens with the guide at state 0.
        Assert.True(Newbieguide._instance.gameObject.activeSelf);
        Assert.Equal(0, Newbieguide._instance.state);
    }

    [Fact]
    public void LoadOffersSavedSlotsAndBringsTheGameBack()
    {
        NewGame(0);
        Rent(0);
        Travel(6);
        Do("drag StoreManager 0 BagManager", "click Goumai_Panel.BuySell", "drag StoreManager 5 BagManager", "click Goumai_Panel.BuySell");
        Travel(0);
        Do("click UiManager.Boothshow true", "click UiManager.BagShow true", "wait 1", "drag BagManager 0 BoothManager", "click Goumai_Panel.BuySell");
        um.hours = 10; um.minutes = 30;
        float money = gm.money;
        string bag = string.Join(",", Get<BagManager>().baglist.Select(b => b.id + "x" + b.num)), stall = Texts("BoothManager.booth_cos");
        // The first bag entry is an empty slot with id 0 and count 0.
        Assert.StartsWith("0x0,", bag);
        Assert.Contains("牙刷", stall);

        Do("click GameManager.SaveReturn", "click UiManager.Difficulty_choose 1");
        Assert.True(um.kaishijiemian.activeSelf);
        // Of the slot buttons from index 4 on, only the first shows, because only slot 0 has a
        // save.
        Assert.Equal(new[] { true, false, false }, um.difbtnlist.Skip(4).Select(b => b.activeSelf));
        Do("click GameManager.Star 0", "click UiManager.Boothshow true", "wait 1");
        Assert.False(um.kaishijiemian.activeSelf);
        Assert.Equal(money, gm.money);
        // The clock was saved at 10:30, and only its leading part is checked.
        Assert.StartsWith("10: 3", um.timetxt.text);
        Assert.Equal(bag, string.Join(",", Get<BagManager>().baglist.Select(b => b.id + "x" + b.num)));
        Assert.Contains("白菜", Texts("BagManager.bag_cos"));
        Assert.Equal(stall, Texts("BoothManager.booth_cos"));
        Assert.Single(Get<BoothShichang>().Myboothlist);
        Assert.Equal("新人摊主(3天)", um.chenhaotxt.text);
        Assert.DoesNotContain("读档时出错", Xinxi_ui._instance.text.text);
    }

    [Fact]
    public void MissingSaveIsReported()
    {
        Do("click UiManager.Difficulty_choose 0", "click UiManager.Difficulty_choose 1");
        // With no saves at all, every slot button stays hidden.
        Assert.All(um.difbtnlist.Skip(4), b => Assert.False(b.activeSelf));
        Do("click GameManager.Star 1");                                    // the challenge slot: no challenge, no challenge text
        Assert.Equal("未发现存档！", Xinxi_ui._instance.text.text);
        Assert.Equal("", um.tiaozhantxt.text);
    }

    [Fact]
    public void MoneyChangesSaveTheSlotAndSaveReturnReloads()
    {
        NewGame(0);
        // A new game does not create its slot file; the first money change does.
        Assert.False(File.Exists(Slot(0)));
        gm.Moneychange(-5);
        Assert.True(File.Exists(Slot(0)));
        var before = File.ReadAllBytes(Slot(0));

        // no autosave after 22:00 nor while the day-end panel is up
        um.hours = 22;
        Assert.True(gm.Moneychange(-5));
        Assert.Equal(before, File.ReadAllBytes(Slot(0)));
        um.hours = 12;
        // Spending 5000 out of about 1990 is refused: `Moneychange` returns false and the file
        // stays unchanged.
        Assert.False(gm.Moneychange(-5000));
        Assert.Equal(before, File.ReadAllBytes(Slot(0)));

        var old = gm;
        Do("click GameManager.SaveReturn");
        Assert.NotEqual(before, File.ReadAllBytes(Slot(0)));
        // `SaveReturn` writes the slot and rebuilds the game, so `gm` now refers to a different
        // manager.
        Assert.NotEqual(old, gm);
        Assert.True(um.kaishijiemian.activeSelf);
    }

    [Fact]
    public void ClockTintsRollsTheCalendarAndCountsDownTitles()
    {
        NewGame(0);
        Assert.Equal("06: 00 星期一", um.timetxt.text);
        um.hours = 16; um.minutes = 59.5f; host.Wait(0.5f);
        Assert.Equal("17: 00 星期一", um.timetxt.text);
        // From 17:00 the time bar is tinted red, and from 20:00 it is tinted blue.
        Assert.Equal(new Color(1, 0, 0, 30f / 255f), um.timeimg.color);
        um.hours = 19; um.minutes = 59.5f; host.Wait(0.5f);
        Assert.Equal(new Color(0, 0, 200f / 255f, 40f / 255f), um.timeimg.color);

        var ym = YonrenScManager._in;
        var hire = ym.yrlist.Select(y => y.money).ToList();
        um.day = 30; um.month = 12; um.hours = 23; um.minutes = 59.5f; host.Wait(0.5f);
        // Day 30 of month 12 rolls over to 1/1 of year 2 at midnight, and the weekday moves from
        // Monday to Tuesday.
        Assert.Equal((1, 1, 2), (um.day, um.month, um.years));
        Assert.Equal("00: 00 星期二", um.timetxt.text);
        Assert.Contains(um.tianqitxt.text, new[] { "晴", "阴", "下雨", "雷电" });
        Assert.Equal(40, ym.yrlist.Count);
        // The new day rebuilds the hiring list of 40 with different wages, and title 1 counts down
        // from 3 days to 2.
        Assert.NotEqual(hire, ym.yrlist.Select(y => y.money).ToList());
        Assert.Contains(ChenhaoManager._in.chlist, c => c.id == 1 && c.time == 2);

        for (int d = 0; d < 6; d++) { um.hours = 23; um.minutes = 59.5f; host.Wait(0.5f); }
        Assert.StartsWith("00: 00 星期一", um.timetxt.text);
        Assert.DoesNotContain(ChenhaoManager._in.chlist, c => c.id == 1);
        Assert.Equal("初出茅庐", um.chenhaotxt.text);
        // Seven midnights after the start, title 1 expires and the default title replaces it. At
        // that point `kladd` reads 10.
        Assert.Equal(10, gm.kladd);
    }

    [Fact]
    public void DayEndSettlesRentsAndSalesAndSleepWakesAtHome()
    {
        NewGame(0);
        Rent(1);
        // Renting stall 1 costs 40: 2000 → 1960.
        Assert.Equal(1960, gm.money);
        float wage = Hire(0).money;
        Travel(6);
        Mianban.ytlist[0] = new Yltype { money = 50, num = 3 };
        // Sales are written straight into the daily counters: 3 sold for 50 and 1 sold for 20,
        // which the panel shows as a profit of 70 from 4 sales.
        Mianban.ytlist[2] = new Yltype { money = 20, num = 1 };
        ToDayEnd();
        Assert.True(um.Jiesuan.activeSelf);
        // The settlement pauses the game with a time scale of 0.
        Assert.Equal(0, Time.timeScale);
        string panel = Texts("UiManager.Jiesuan");
        Assert.Contains("今日结算", panel);
        Assert.Contains("物品出售总盈利:$ 70", panel);
        Assert.Contains("总销售数:4", panel);
        Assert.Contains("摊位租赁花费:40", panel);
        Assert.Contains("员工工资:" + wage, panel);
        Assert.Contains("btntxt: 睡觉", panel);
        // 1960 − 40 rent at day end = 1920, minus the wage once at hiring and once at day end. The
        // money from the counters is not added.
        Assert.Equal(1920 - 2 * wage, gm.money, 2);                     // the wage paid on hiring and at day end
        var row = Get<Mianban>().lsjllist.Single();
        Assert.Equal((1, 1, 1, 50f, 3), (row.year, row.month, row.day, row.money[0], row.num[0]));
        // Settlement copies the counters into one history row dated 1/1/1 and then resets every
        // counter to 0.
        Assert.All(Mianban.ytlist, y => Assert.Equal(0, y.num));

        var saved = File.GetLastWriteTimeUtc(Slot(0));
        Sleep();
        Assert.False(um.Jiesuan.activeSelf);
        Assert.StartsWith("06: 0", um.timetxt.text);
        Assert.EndsWith("星期二", um.timetxt.text);
        Assert.Equal(2, um.day);
        Assert.Equal(0, Get<BoothManager>().type);
        Assert.Equal("住宅区", Get<BoothManager>().posnameTxt.text);
        // Sleeping writes the slot again, so its file time moves forward.
        Assert.True(File.GetLastWriteTimeUtc(Slot(0)) > saved);
    }

    [Fact]
    public void RentThatEmptiesTheTillBankruptsAndRestarts()
    {
        NewGame(0);
        Rent(1);
        // Leaves exactly 40, which the stall rent of 40 then uses up to 0.
        gm.Moneychange(-(gm.money - 40));
        ToDayEnd();
        Assert.Equal(0, gm.money);
        Assert.Contains("破产！", Texts("UiManager.Jiesuan"));
        Assert.Equal("确定", Js.btntxt.text);
        Sleep();
        Assert.True(um.kaishijiemian.activeSelf);
        // Confirming bankruptcy goes back to the start screen and resumes time.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ChallengeCountsDownAndAWinMovesToTheNext()
    {
        NewGame(1);
        // Challenge 0 asks for 3000 within 3 days, and each day end lowers the remaining time by
        // one.
        Assert.Equal("挑战0:资金达到3000金币\n剩余时间:3", um.tiaozhantxt.text);
        ToDayEnd();
        Assert.Equal("今日结算", Js.Titiletxt.text);
        Sleep();
        Assert.Equal("挑战0:资金达到3000金币\n剩余时间:2", um.tiaozhantxt.text);
        ToDayEnd(); Sleep();
        // Adding 1500 to the 2000 gives 3500, above the 3000 target, so the day-end panel reports
        // a win.
        gm.Moneychange(1500);
        ToDayEnd();
        Assert.Equal("挑战成功！", Js.Titiletxt.text);
        Assert.Equal("继续挑战", Js.btntxt.text);
        Sleep();
        Assert.Equal(1, gm.tiaozhanstate);
        // A win starts challenge 1 with money reset to 2000 and a target of 10000 within 5 days.
        Assert.Equal(2000, gm.money);
        Assert.Equal("挑战1:资金达到10000金币\n剩余时间:5", um.tiaozhantxt.text);
        Assert.DoesNotContain("读档时出错", Xinxi_ui._instance.text.text);
        // winning the last challenge keeps the last one
        gm.tiaozhanstate = gm.tiaozhanlist.Count - 1;
        // Replaces the last challenge with one that needs no money, so the next day end wins it.
        // `Moneychange(0)` saves that state before the day ends.
        gm.tiaozhanlist[gm.tiaozhanstate] = new Tiaozhan { money = 0, time = 1 };
        gm.Moneychange(0);
        ToDayEnd(); Sleep();
        Assert.Equal(gm.tiaozhanlist.Count - 1, gm.tiaozhanstate);
        Assert.StartsWith("挑战" + gm.tiaozhanstate + ":", um.tiaozhantxt.text);

        // the next start screen remembers the challenge reached
        Do("click GameManager.SaveReturn");
        Assert.Equal("挑战模式 :2", um.tiaozhanBtntxt.text);
    }

    [Fact]
    public void ALostChallengeIsRetriedFromTheStart()
    {
        NewGame(1);
        // Two full days and a third day end use up the 3 days without the 3000, so the challenge
        // is lost.
        for (int d = 0; d < 2; d++) { ToDayEnd(); Sleep(); }
        ToDayEnd();
        Assert.Equal("挑战失败！", Js.Titiletxt.text);
        Assert.Equal("重新挑战", Js.btntxt.text);
        Sleep();
        Assert.Equal(0, gm.tiaozhanstate);
        Assert.Equal("挑战0:资金达到3000金币\n剩余时间:3", um.tiaozhantxt.text);
        // A retry goes back to challenge 0 with its full 3 days and starts again at 06:00.
        Assert.StartsWith("06: 0", um.timetxt.text);
    }

    [Fact]
    public void SurvivalChargesAGrowingDailyFee()
    {
        NewGame(2);
        ToDayEnd();
        // The first day end in survival charges the fee of 60: 1000 → 940.
        Assert.Equal(940, gm.money);
        Sleep();
        Assert.Equal("生存天数:1\n 每日需缴纳金币:70\n摊位价格:1倍", um.tiaozhantxt.text);

        um.scday = 3;
        ToDayEnd();
        Assert.Equal(2, gm.beishu);
        // With `scday` at 3, the day end doubles the stall price and charges 180: 940 − 180 = 760.
        Assert.Equal(760, gm.money);
        Sleep();
        Assert.Equal("生存天数:4\n 每日需缴纳金币:300\n摊位价格:2倍", um.tiaozhantxt.text);
    }
}
