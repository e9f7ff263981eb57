/*
 * Exercises the bank, the hiring panel, customer types, titles and tasks through the same scripted
 * host, checking money, stars and the game's lists after each step. The helpers read the panels
 * back: Borrow types an amount and confirms it at the bank, Tick lets the clock pass an hour
 * boundary, Drawn samples customer types from the dialog pool, and Titles and TaskRow read the
 * title dropdown and the task rows. Tasks are also driven directly through taskxiechen and
 * NetworkTime to count sales and start a new day.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Advertisements;
using Xunit;

// The bank, hiring, customer types, titles and tasks.
public class PeopleTests : GameTest
{
    Yinhang yh => um.Yinhangobj.GetComponent<Yinhang>();
    YonrenScManager ym => YonrenScManager._in;
    MaijiaManager mm => MaijiaManager._instance;
    ChenhaoManager ch => ChenhaoManager._in;
    TaskManager tm => Get<TaskManager>();
    string Msg => Xinxi_ui._instance.text.text;

    /// <summary>
    /// Show then Btn: the typed amount is shown and then taken; a negative amount pays back.
    /// </summary>
    void Borrow(string amount) => Do("type Yinhang.infdTxt " + amount, "click Yinhang.Show", "click Yinhang.Btn");
    // sets the clock just before the next hour and lets it tick over
    void Tick(int hour) { um.hours = hour; um.minutes = 59.9f; host.Wait(0.1f); }
    YonrenItem Row(int i) => ym.yrcos.GetChild(i).GetComponent<YonrenItem>();
    RenwuDate Card(int i) => Get<RenwuDate>(i);
    List<string> Titles() => ch.chdd.options.Select(o => o.text).ToList();
    /// <summary>
    /// Picks a title by its place among the dropdown options, then applies it through ChenhaoShow2.
    /// </summary>
    void ChooseTitle(string name) => Do("set ChenhaoManager.chdd " + Titles().IndexOf(name), "click ChenhaoManager.ChenhaoShow2 -1");
    TaskItem TaskRow(int i) => tm.taskcos.GetChild(i).GetComponent<TaskItem>();
    /// <summary>
    /// Each popped dialog is pushed back before the next pop, so n draws sample the pool without
    /// emptying it.
    /// </summary>
    List<int> Drawn(int n) => Enumerable.Range(0, n).Select(k =>
    {
        var go = LomList._instance.DialogPop();
        LomList._instance.DialogPush(go);
        return go.GetComponent<Dialog>().id;
    }).ToList();

    [Fact]
    public void BankLendsChargesDailyInterestAndRepays()
    {
        NewGame(0);
        Travel(7);
        Assert.True(um.Yinhangobj.activeSelf);
        // District 7 opens the bank, where the starting cap is 5000.
        Assert.Equal("目前最高可贷款 $5000", yh.qkmoneyMaxTxt.text);
        // Borrowing 3000 raises the money from 2000 to 5000.
        Borrow("3000");
        Assert.Equal(5000, gm.money);
        Assert.Equal("当前欠款: $3000", yh.qkmoneyTxt.text);
        // the day ends at 22:00: 5% of the debt is paid
        Tick(21);
        // 5% of 3000 is 150: 5000 - 150 = 4850.
        Assert.Equal(4850, gm.money);
        Assert.Equal("银行每日利息150", Msg);
        Do("click Yinhang.Huankuan");
        // Repaying takes the whole 3000: 4850 - 3000 = 1850.
        Assert.Equal(1850, gm.money);
        Assert.Equal("当前欠款: $0", yh.qkmoneyTxt.text);
        // 3000 repaid fills the 1000 of credit experience: level 2, the cap stays
        Assert.Equal("信用等级:2", yh.xinyonLvTxt.text);
        Assert.Equal("目前最高可贷款 $5000", yh.qkmoneyMaxTxt.text);
    }

    [Fact]
    public void BankWarnsPastTheCapLendsNothingForANonNumberAndRepaysAllOrNothing()
    {
        NewGame(0);
        um.Yinhangobj.SetActive(true);
        Borrow("6000");
        // 6000 is above the 5000 cap, so the warning shows and nothing is lent.
        Assert.True(yh.xinxi.activeSelf);
        Assert.Equal(2000, gm.money);
        Assert.Equal(0, yh.qkmoney);
        Borrow("400");
        Assert.False(yh.xinxi.activeSelf);
        // A valid amount hides the warning: 2000 + 400 = 2400.
        Assert.Equal(2400, gm.money);
        // not a number lends nothing, not the last amount again
        Borrow("abc");
        Assert.Equal(2400, gm.money);
        // all or nothing: with the money short nothing is repaid
        gm.money = 100;
        Do("click Yinhang.Huankuan");
        Assert.Equal("你的资金不足，请尽快凑钱还款", Msg);
        Assert.Equal(400, yh.qkmoney);
        Assert.Equal(100, gm.money);
        Borrow("-300");                                                    // paying back more than held: the debt stays
        Assert.Equal((400, 100f), (yh.qkmoney, gm.money));
        gm.money = 1000;
        Do("click Yinhang.Huankuan");
        // Repaying the 400 leaves 1000 - 400 = 600.
        Assert.Equal(600, gm.money);
        Assert.Equal(0, yh.qkmoney);
        // 400 of 1000 experience: no new level, the cap stays
        Assert.Equal(1, yh.xinyonLv);
        Assert.Equal(5000, yh.qkmoneyMax);
    }

    [Fact]
    public void HireMoveAndFireAHelper()
    {
        NewGame(0);
        Do("click UiManager.RencaiScShow true", "click YonrenScManager.Show_btn", "set YonrenScManager.dd 2", "click YonrenScManager.Show");
        // The pool holds 40 candidates; a hire removes one, leaving 39.
        Assert.Equal(40, ym.yrlist.Count);
        Assert.True(ym.yrcos.childCount > 1);
        var rent = Row(0).money;
        // The daily rent on the row is charged once at hire.
        Assert.Equal("每日租金:$" + rent, Row(0).moneyTxt.text);
        Assert.True(Row(0).objcos.childCount > 1);
        Do("click YonrenItem[0].Choose", "click YonrenScManager.OnGuyon");
        // Hiring opens the district picker (diaopai), where district 0 is then chosen.
        Assert.True(ym.diaopai.activeSelf);
        Do("set Diaopai.dd 0", "click Diaopai.BtnDown");
        Assert.Equal(2000 - rent, gm.money);
        Assert.Equal(39, ym.yrlist.Count);
        // guyuan shows while a helper works in the district the player is in; moving the helper to
        // district 1 hides it until the player travels there.
        Assert.True(ym.guyuan.activeSelf);
        // my staff: the helper works in 住宅区; move to 菜市场
        Do("click YonrenScManager.Show_btn");
        Assert.Equal(1, ym.yrcos.childCount);
        Assert.Equal("已雇佣\n住宅区", Row(0).stateTxt.text);
        Do("click YonrenItem[0].Choose");
        Assert.Equal("解雇", ym.guyontxt.text);
        Do("click YonrenScManager.OnDiaopai", "set Diaopai.dd 1", "click Diaopai.BtnDown");
        Assert.Equal("已雇佣\n菜市场", Row(0).stateTxt.text);
        Assert.False(ym.guyuan.activeSelf);
        Travel(1);
        Assert.True(ym.guyuan.activeSelf);
        // With the staff list shown, the same button fires the helper, emptying the list and
        // hiding the marker.
        Do("click YonrenItem[0].Choose", "click YonrenScManager.OnGuyon");
        Assert.Empty(ym.myyrlist);
        Assert.False(ym.guyuan.activeSelf);
    }

    [Fact]
    public void HiringFiltersByRentKeepsRowsInStepAndRefusesWhenShort()
    {
        NewGame(0);
        Do("click UiManager.RencaiScShow true", "click YonrenScManager.Show_btn");
        // Rent bands by dropdown value 0 to 4; each shown rent must lie above its band's low end
        // and at most at its high end.
        var bands = new[] { (0f, 100f), (100f, 300f), (300f, 500f), (500f, 800f), (800f, 1e9f) };
        int shown = 0;
        for (int b = 0; b < 5; b++)
        {
            Do("set YonrenScManager.dd " + b, "click YonrenScManager.Show");
            for (int i = 0; i < ym.yrcos.childCount; i++)
                Assert.InRange(Row(i).money, bands[b].Item1 + 0.001f, bands[b].Item2);
            shown += ym.yrcos.childCount;
        }
        Assert.Equal(ym.yrlist.Count, shown);                              // every rent has a band
        Do("set YonrenScManager.dd 2", "click YonrenScManager.Show");
        // one highlight at a time
        Do("click YonrenItem[0].Choose", "click YonrenItem[1].Choose");
        Assert.False(Row(0).chooseimg.activeSelf);
        Assert.True(Row(1).chooseimg.activeSelf);
        // after one hire the next row hired is the one shown, for its own rent
        Do("click YonrenItem[0].Choose", "click YonrenScManager.OnGuyon", "click Diaopai.BtnDown");
        float m = gm.money, rent = Row(0).money;
        var skills = Row(0).nenglilist;
        Do("click YonrenItem[0].Choose", "click YonrenScManager.OnGuyon", "click Diaopai.BtnDown");
        Assert.Equal(m - rent, gm.money);
        Assert.Equal(rent, ym.myyrlist[1].money);
        Assert.Equal(skills, ym.myyrlist[1].nengli);
        gm.money = 10;
        // With 10 money the hire is refused and nothing changes.
        Do("click YonrenItem[0].Choose", "click YonrenScManager.OnGuyon", "click Diaopai.BtnDown");
        Assert.Equal("金币不足，无法雇佣", Msg);
        Assert.Equal(2, ym.myyrlist.Count);
        Assert.Equal(10, gm.money);
    }

    [Fact]
    public void UnlockCustomerTypesAndTheyComeToTheStall()
    {
        NewGame(0);
        // At the start only customer type 0 is drawn.
        Assert.All(Drawn(20), id => Assert.Equal(0, id));
        Do("click UiManager.RenwuScShow true", "wait 1");
        Assert.Equal("2次解锁", Card(1).txt_money.text);
        // Type 1 unlocks after two presses, the label counting down the presses left.
        Do("click RenwuDate[1].BtnDown_Money");
        Assert.Equal("1次解锁", Card(1).txt_money.text);
        Assert.True(Card(1).suo.activeSelf);
        Do("click RenwuDate[1].BtnDown_Money");
        Assert.False(Card(1).suo.activeSelf);
        Assert.Contains(1, Drawn(20));
        Do("click RenwuDate[2].BtnDown_Money");
        // Type 2 costs 20 stars and type 3 costs 2000 money, each leaving 0.
        Assert.Equal(0, gm.stars);
        Assert.False(Card(2).suo.activeSelf);
        Do("click RenwuDate[3].BtnDown_Money");
        Assert.Equal(0, gm.money);
        Assert.False(Card(3).suo.activeSelf);
        // With four types open, 60 draws meet each of them.
        Assert.Equal(new[] { 0, 1, 2, 3 }, Drawn(60).Distinct().OrderBy(x => x));
        Do("click RenwuDate[2].Choose", "wait 2");
        var rx = mm.rx;
        // Choosing type 2 shows its stats and moves the highlight away from type 1.
        Assert.Equal("移动速度:6", rx.txt_speed.text);
        Assert.Equal("出售时金币加成:1.5", rx.txt_multiple.text);
        Assert.Equal("蓝星爆率:10", rx.txt_stars.text);
        Assert.True(Card(2).chooseimg.activeSelf);
        Assert.False(Card(1).chooseimg.activeSelf);
    }

    [Fact]
    public void CustomerTypesRefuseShortPayAndUpgradeWhenFull()
    {
        NewGame(0);
        Do("click UiManager.RenwuScShow true", "wait 1");
        gm.stars = 19;
        Do("click RenwuDate[2].BtnDown_Money");
        // 19 stars and 1999 money each fall one short, so the types stay locked and type 3's count
        // stays 0.
        Assert.Equal("蓝星不足！！", Msg);
        Assert.True(Card(2).suo.activeSelf);
        gm.money = 1999;
        Do("click RenwuDate[3].BtnDown_Money");
        Assert.Equal("金币不足！！", Msg);
        Assert.Equal(0, mm.rwgllist[3].num);
        gm.money = 2100;
        Do("click RenwuDate[3].BtnDown_Money");
        Assert.Equal(10, mm.rwgllist[3].num);
        // experience full: the upgrade costs a tenth of the price times 2·lv+1
        var rd = mm.rdlist[3]; rd.ex = rd.ex_max; mm.rdlist[3] = rd;
        // Reopening the panel rebuilds the cards, so the full bar shows the upgrade button.
        Do("click UiManager.RenwuScShow false", "wait 1", "click UiManager.RenwuScShow true");
        Assert.True(Card(3).obj_shengji.activeSelf);
        // Price 2000 at lv 0: 2000 / 10 × (2·0 + 1) = 200; with 250 held, 50 remain.
        Assert.Equal("200", Card(3).txt_lvmoney.text);
        Do("click RenwuDate[3].Shengji");
        Assert.Equal("金币/蓝星不足！^0^", Msg);
        Assert.Equal(0, mm.rdlist[3].lv);
        gm.money = 250;
        Do("click RenwuDate[3].Shengji");
        Assert.Equal(50, gm.money);
        Assert.Equal("Lv.1", Card(3).txt_dengji.text);
        Assert.False(Card(3).obj_shengji.activeSelf);
        var up = mm.rdlist[3];
        // After the upgrade: lv 1, experience back to 0 out of 20, speed 8.5, and the type's count
        // up from 10 to 15.
        Assert.Equal((1, 0f, 20f, 8.5f, 15), (up.lv, up.ex, up.ex_max, up.speed, mm.rwgllist[3].num));
        // a type priced in stars (20) upgrades for stars: a tenth of 20
        gm.stars = 22;
        // 22 - 20 leaves 2 stars, exactly the 20 / 10 × 1 the upgrade takes.
        Do("click RenwuDate[2].BtnDown_Money");
        rd = mm.rdlist[2]; rd.ex = rd.ex_max; mm.rdlist[2] = rd;
        Do("click UiManager.RenwuScShow false", "wait 1", "click UiManager.RenwuScShow true", "click RenwuDate[2].Shengji");
        Assert.Equal((0, 50f, 1), (gm.stars, gm.money, mm.rdlist[2].lv));
    }

    [Fact]
    public void ChoosingATitleMovesItsBonusOnce()
    {
        NewGame(0);
        // kladd starts at 100, and choosing a title moves it into that title's bonus slot.
        Assert.Equal(100, gm.kladd);
        Do("click UiManager.ChenhaoShow true", "click ChenhaoManager.Chenhaoadd 2", "click ChenhaoManager.Chenhaoadd 5 2");
        // Chenhaoadd adds titles; the one added with 5 2 is listed with its day count.
        Assert.Equal(new[] { "新人摊主(3天)", "日用小贩", "书香小贩(2天)" }, Titles().Skip(Titles().Count - 3));
        Assert.Equal(100, gm.kladd);
        ChooseTitle("日用小贩");
        // 日用小贩 puts 30 into the rate of goods type 0.
        Assert.Equal((0, 30), (gm.kladd, gm.itemtypegailvlist1[0]));
        Assert.Equal("日用小贩", um.chenhaotxt.text);
        Assert.Equal("日用小贩", ch.chdd.captionText.text);
        Assert.Equal("描述:提高30点日常用品出售率", ch.txt_base.text);
        ChooseTitle("日用小贩");
        // Choosing the same title again does not add another 30.
        Assert.Equal(30, gm.itemtypegailvlist1[0]);
        ChooseTitle("书香小贩(2天)");
        // Switching moves the 30 from type 0 to type 4 rather than adding to both.
        Assert.Equal((0, 0, 30), (gm.kladd, gm.itemtypegailvlist1[0], gm.itemtypegailvlist1[4]));
        Assert.Equal("书香小贩(2天)", um.chenhaotxt.text);
        // the chosen title taken away takes its bonus with it; 初出茅庐 is chosen instead
        Do("click ChenhaoManager.Chenhaoadd 5 2 false");
        Assert.Equal((10, 0, 0), (gm.kladd, gm.itemtypegailvlist1[4], ch.chstate));
    }

    [Fact]
    public void TasksShowProgressGiveRewardsAndResetDaily()
    {
        NewGame(0);
        Do("click UiManager.RenwulanShow", "wait 1.5");
        Assert.Equal(15, tm.taskcos.childCount);
        Assert.True(tm.tishi.activeSelf);
        // Fifteen task rows; the sign-in row can be claimed at once and pays 500, so 2000 becomes
        // 2500.
        Assert.Equal("签到(0/0)", TaskRow(0).taskbaseTxt.text);
        Assert.Equal("领取", TaskRow(0).btnTxt.text);
        Assert.Equal("出售日常用品(0/10)", TaskRow(3).taskbaseTxt.text);
        Assert.False(TaskRow(3).btn.activeSelf);
        Do("click TaskItem[0].Btn_down");
        Assert.Equal(2500, gm.money);
        Assert.Equal("已完成", TaskRow(0).btnTxt.text);
        // ten sales of daily goods complete the first of their tasks; claiming gives its title
        for (int i = 0; i < 10; i++) tm.taskxiechen(1);
        Do("click TaskManager.StateShow");
        // StateShow reorders the rows: the finished sale task now sits at row 0 while the one
        // needing 50 stays at row 3.
        Assert.Equal("出售日常用品(10/10)", TaskRow(0).taskbaseTxt.text);
        Assert.Equal("出售日常用品(10/50)", TaskRow(3).taskbaseTxt.text);
        Do("wait 1.5");
        Assert.True(tm.tishi.activeSelf);
        Do("click TaskItem[0].Btn_down");
        Assert.Contains("日用小贩", Titles());
        // a task of two stages goes on counting after its first claim
        tm.tasklist[4].obmax = 11; tm.tasklist[4].abmax = 2;
        tm.taskxiechen(1);
        Do($"click TaskItem[{Enumerable.Range(0, 15).First(i => TaskRow(i).id == 4)}].Btn_down");
        tm.taskxiechen(1);
        // The claim restarts the progress and counts one stage, so the next sale leaves ab 1 and
        // ob 1.
        Assert.Equal((1, 1), (tm.tasklist[4].ab, tm.tasklist[4].ob));
        // three ads give 8 stars
        int row = Enumerable.Range(0, 15).First(i => TaskRow(i).id == 2);
        for (int i = 0; i < 3; i++) Do($"click TaskItem[{row}].Btn_down");
        Assert.Equal("领取", TaskRow(row).btnTxt.text);
        Do($"click TaskItem[{row}].Btn_down");
        // Three presses watch three ads and the fourth claims 8 stars: 20 + 8 = 28.
        Assert.Equal(28, gm.stars);
        Do("click TaskManager.StateShow", "wait 1.5");
        // With nothing left to claim, the hint hides.
        Assert.False(tm.tishi.activeSelf);
        // a new date opens the daily tasks again, the others stay done
        gm.time_str = System.DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
        NetworkTime._instance.Star();
        Do("click TaskManager.StateShow");
        Assert.Equal(0, tm.tasklist[0].state);
        // Task 0 opens again at state 0, while task 3 stays at 2.
        Assert.Equal(2, tm.tasklist[3].state);
        Assert.Equal("签到(0/0)", TaskRow(0).taskbaseTxt.text);
        Assert.Equal("领取", TaskRow(0).btnTxt.text);
    }

    [Fact]
    public void TaskAdsRewardsAndSameDayKeepProgress()
    {
        NewGame(0);
        Do("click UiManager.RenwulanShow", "wait 0.1");
        Advertisement.NextResult = ShowResult.Skipped;
        // A skipped ad counts nothing; resetting to Finished in finally keeps a failed click from
        // affecting the later steps.
        try { Do("click TaskItem[1].Btn_down"); }
        finally { Advertisement.NextResult = ShowResult.Finished; }
        Assert.Equal(0, tm.tasklist[1].ob);
        Assert.Equal("观看", TaskRow(1).btnTxt.text);
        Do("click TaskItem[1].Btn_down");
        Assert.Equal("领取", TaskRow(1).btnTxt.text);
        // the ad task pays a fifth of the money, at least 1000
        gm.money = 10000;
        Do("click TaskItem[1].Btn_down");
        // 10000 / 5 = 2000, so the money reaches 12000.
        Assert.Equal(12000, gm.money);
        // goods types 2 and 4 feed no task; book sales feed only the book tasks
        tm.taskxiechen(2); tm.taskxiechen(4); tm.taskxiechen(5);
        Assert.Equal(new[] { 1, 1, 1 }, tm.tasklist.Skip(6).Take(3).Select(t => t.ob));
        Assert.Equal(3, tm.tasklist.Sum(t => t.ob));
        NetworkTime._instance.Star();
        // Star on the same date keeps the ad task at state 2.
        Assert.Equal(2, tm.tasklist[1].state);
    }
}
