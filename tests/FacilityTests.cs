/*
 * Exercises factories, trucks, settings, ads, the tutorial, sliding panels, pop-up messages,
 * sound, camera sizing and the store-app check by driving the game through `Do` commands and then
 * reading back money, stars, bag contents and UI text. The helpers at the top wrap repeated click
 * sequences: `Produce` goes through the amount dialog, `Load` goes through a truck's goods picker,
 * and `InBag` and `Message` read the results. Most tests start with `NewGame`. Tests that change
 * static state, such as the ad result, the banner, the screen size or the installed packages, put
 * it back in a `finally` block so later tests see the defaults.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// Factories, trucks, settings, ads, tutorial, panels, messages, sound and the small screen helpers.
public class FacilityTests : GameTest
{
    protected FactoryManager fm => Get<FactoryManager>();
    protected Huolala hl => Get<Huolala>();
    /// <summary>
    /// Reads the factory card at a child index of the shared list container, so the index follows
    /// the order in which the cards were laid out, not a factory id.
    /// </summary>
    protected Factory Card(int i) => LomList._instance.factorycos.GetChild(i).GetComponent<Factory>();
    protected Citem Product(int i) => LomList._instance.citemcos.GetChild(i).GetComponent<Citem>();
    /// <summary>
    /// Sums every bag entry with that id, so an item split across several stacks still counts once
    /// in total; an id that is not in the bag gives 0.
    /// </summary>
    protected int InBag(int id) => Get<BagManager>().baglist.Where(b => b.id == id).Sum(b => b.num);
    /// <summary>
    /// Returns an empty string when the message box is hidden, so an assertion on an old message
    /// fails instead of reading leftover text.
    /// </summary>
    protected string Message => Xinxi_ui._instance.gameObject.activeSelf ? Xinxi_ui._instance.text.text : "";

    // one product card: queue n of it through the amount dialog
    protected void Produce(int card, int n) =>
        Do($"click Citem[{card}].Shenchan", $"type Goumai_Panel.inputfield {n}", "click Goumai_Panel.Num", "click Goumai_Panel.BuySell");

    // the trucks panel is opened by a scene button that activates it
    protected void OpenTrucks() => Get<Huoche>().transform.parent.gameObject.SetActive(true);

    // a truck's cargo slot: open the picker from the slot, pick a category and a goods cell, type the amount
    protected void Load(int truck, int slot, int category, int cell, int n)
    {
        Do($"click Huoche[{truck}].HuowulanShow", $"select Huoche[{truck}].cos/{slot}", "click Huolala.WupinShow", $"click Huolala.BtnChoose {category}");
        // The goods cell is clicked directly on its `Item` component rather than through `Do`; the
        // amount dialog it opens is then filled in the same way as in `Produce`.
        hl.store_cos.GetChild(cell).GetComponent<Item>().OnClick();
        Do($"type Goumai_Panel.inputfield {n}", "click Goumai_Panel.Num", "click Goumai_Panel.BuySell");
    }

    [Fact]
    public void FactoryIsBuiltUpgradedAndItsGoodsCollectedIntoTheBag()
    {
        NewGame();
        // Building factory 1 costs 10000 and 20 stars (1000000 → 990000, 500 → 480). The first
        // upgrade then costs 400000 and 50 stars, which gives 590000 and 430.
        gm.money = 1000000; gm.stars = 500;
        Do("click UiManager.GongchangShow true", "click FactoryManager.Jianzao 1", "click FactoryManager.Show 1");
        Assert.Equal((990000f, 480), (gm.money, gm.stars));
        var card = Card(0);
        Assert.Equal("菜园", card.txt_name.text);
        Do("click Factory[0].ShenjiShow");
        Assert.Equal(("400000", "50"), (card.txt_money.text, card.txt_stars.text));
        Do("click FactoryManager.Shenji");
        Assert.Equal("等级:1", card.txt_lv.text);
        Assert.Equal((590000f, 430), (gm.money, gm.stars));

        fm.GotoGongchang(card);
        Assert.True(fm.obj_myfactory.activeSelf);
        Assert.Equal((7, "1"), (Product(0).id, Product(0).txt_money.text)); // 白菜 at half its wholesale price 2
        Produce(0, 3);
        // Three cabbages at the production price of 1 each: 590000 − 3 = 589997.
        Assert.Equal(589997f, gm.money);
        Do("wait 1");
        // After 1 s none of the 3 queued items is finished and the collect button stays hidden. By
        // 3.5 s all three are ready.
        Assert.Equal(("0/3", false), (Product(0).txt_shenchan.text, Product(0).btn_shouqu.activeSelf)); // not ready yet
        Do("wait 2.5");
        Assert.Equal("3/3", Product(0).txt_shenchan.text);
        Do("click Citem[0].Shouqu");
        Assert.Equal(3, InBag(7));
        // Collecting resets the counter to just the produced count, with no "/total" part, because
        // nothing is queued any more.
        Assert.Equal("0", Product(0).txt_shenchan.text);
        Do("click Citem[0].Shenchan", "click Goumai_Panel.BuySell");        // no amount typed: nothing is queued
        Assert.Equal(589997f, gm.money);

        // the tabs switch the views; the processing tab comes back to the chosen factory's goods
        Do("click FactoryManager.Show 1");
        Assert.False(fm.obj_myfactory.activeSelf);
        Do("click FactoryManager.Show 2");
        Assert.True(fm.obj_myfactory.activeSelf);
        Assert.False(fm.obj_gclb.activeSelf);
    }

    [Fact]
    public void FactoryRefusesShortFundsADuplicateAndQueuesOnlyUpToItsLevelCap()
    {
        NewGame();
        gm.money = 4000; gm.stars = 30;
        // Funds of 4000 are short of 5000, so the build is refused as a whole and neither money
        // nor stars change.
        Do("click UiManager.GongchangShow true", "click FactoryManager.Jianzao 0");                               // $5000 and 10 stars: stars go back
        Assert.Equal((4000f, 30), (gm.money, gm.stars));
        Assert.Equal("金币/蓝星不足！^-^", Message);
        Assert.Empty(fm.list_Myfactory);

        gm.money = 300000;
        // The first build succeeds (300000 → 295000, 30 → 20 stars). The second build of the same
        // factory is refused without charging anything.
        Do("click FactoryManager.Jianzao 0", "click FactoryManager.Jianzao 0");
        Assert.Equal("已存在一个该工厂！", Message);
        Assert.Single(fm.list_Myfactory);
        Do("click FactoryManager.Show 1", "click Factory[0].ShenjiShow", "click FactoryManager.Shenji"); // 250000 and 25 stars
        // Money would cover the 250000, but 20 stars are short of 25, so the upgrade is refused
        // and both balances stay as they were.
        Assert.Equal("金币/蓝星不足！", Message);
        Assert.Equal((295000f, 20), (gm.money, gm.stars));
        Assert.Equal("等级:0", Card(0).txt_lv.text);

        fm.GotoGongchang(Card(0));
        Produce(0, 60);                                                    // 牙刷 costs 1; level 0 holds 50
        Assert.Equal("该工厂可生产数已达上限！", Message);
        // Only 50 of the 60 requested are queued, and only those 50 are paid for: 295000 − 50 =
        // 294950.
        Assert.Equal(50, fm.list_citem[0].citem[0].time.Count);
        Assert.Equal(294950f, gm.money);
        Produce(1, 1);                                                     // the cap counts every product
        // With the level-0 cap of 50 already used by product 0, the order for product 1 queues
        // nothing, so only one product has a non-empty queue.
        Assert.Single(fm.list_citem[0].citem.Where(c => c.time.Count > 0));

        gm.money = 1000000; gm.stars = 100;
        Do("click FactoryManager.Show 1", "click Factory[0].ShenjiShow", "click FactoryManager.Shenji");
        fm.GotoGongchang(Card(0));
        Produce(1, 60);                                                    // level 1 holds 100
        // At level 1 the cap is 100 and 50 places are already taken by product 0, so again only 50
        // of the 60 requested are queued.
        Assert.Equal(50, fm.list_citem[0].citem[1].time.Count);
    }

    [Fact]
    public void TruckCarriesChosenGoodsAndUnloadsThemIntoTheBagOnArrival()
    {
        NewGame();
        OpenTrucks();
        Load(0, 0, 1, 1, 20);                                              // 毛巾 $5
        var gp = Goumai_Panel._instance;
        // 20 towels at $5 each give a total of $100. The dialog shows both the unit price and the
        // total before the order is confirmed.
        Assert.Equal(("批发单价:$5", "合计:$100"), (gp.pifatxt.text, gp.addtxt.text));
        Load(0, 1, 5, 2, 5);                                               // 漫画书 $8
        var slot = Get<Huoche>().cos.GetChild(1).GetComponent<Item>();
        Assert.Equal(("漫画书", "5"), (slot.nametxt.text, slot.moneytxt.text));
        // The stop overlay stays hidden while the truck is being loaded.
        Assert.False(hl.obj_stop.activeSelf);

        Do("click Huoche[0].ShouHuo");
        var hc = Get<Huoche>();
        // Once the truck leaves, its button reads "进货中" and the trip shows 2 game hours.
        Assert.Equal(("进货中", "2h0m"), (hc.txt_btn.text, hc.txt_time.text));
        Do("click Huoche[0].HuowulanShow");
        // While the truck is travelling, opening its cargo slots is refused with a message.
        Assert.Equal("当前正在进货中，无法操作", Message);
        host.Wait(6, 0.5f);
        Assert.Equal(("收货", "已抵达"), (hc.txt_btn.text, hc.txt_time.text));
        // Money is still the starting 2000 on arrival, because nothing has been charged yet.
        Assert.Equal(2000f, gm.money);                                     // paid on arrival

        Do("click Huoche[0].ShouHuo");
        // Collecting charges both loads at once: 2000 − 100 − 5×8 = 1860.
        Assert.Equal(1860f, gm.money);
        Assert.Equal((20, 5), (InBag(2), InBag(25)));
        Assert.Contains("购买了20个毛巾", hc.xinxi.text);
        Assert.Equal("进货", hc.txt_btn.text);
    }

    [Fact]
    public void TruckWaitsOnAFullBagWithoutChargingTwiceAndReportsShortMoney()
    {
        NewGame();
        var bag = Get<BagManager>();
        // Puts one item of each id from 1 to 10 into the bag so that every slot is taken.
        foreach (var id in Enumerable.Range(1, 10)) bag.Bagnum(id, 1, "");
        OpenTrucks();
        Load(0, 0, 1, 1, 20);                                              // 毛巾 stacks on the bag's own
        Load(0, 1, 5, 2, 5);                                               // 漫画书 finds no free slot
        Do("click Huoche[0].ShouHuo");
        host.Wait(6, 0.5f);
        var hc = Get<Huoche>();
        Do("click Huoche[0].ShouHuo");
        Assert.Contains("仓库已满！请清理仓库", hc.xinxi.text);
        // Only the towels could be stored, and only they were charged: 2000 − 100 = 1900, and 1 +
        // 20 towels = 21 in the bag. The button stays on "收货" so the rest can still be collected.
        Assert.Equal(("收货", 1900f, 21, 0), (hc.txt_btn.text, gm.money, InBag(2), InBag(25)));
        Do("click Huoche[0].HuowulanShow");
        // With goods still waiting to be collected, the cargo slots cannot be changed.
        Assert.Equal("请先收取当前货物再进行物品的调整", Message);

        // Removes item 1 to free a slot. The second collect then stores the 5 comics and charges
        // only their 40 (1900 → 1860), while the towels stay at 21 and are not charged again.
        bag.Bagnum(1, -1, "");
        Do("click Huoche[0].ShouHuo");
        Assert.Equal(("进货", 1860f, 21, 5), (hc.txt_btn.text, gm.money, InBag(2), InBag(25)));

        gm.money = 1000;
        // Two TVs at 800 each make 1600 against 1000 in hand.
        Load(1, 0, 3, 4, 2);                                               // 电视机 $800 ×2
        Do("click Huoche[1].ShouHuo");
        host.Wait(6, 0.5f);
        var hc1 = Get<Huoche>(1);
        Do("click Huoche[1].ShouHuo");
        Assert.Contains("剩余物品因 金币/蓝星不足 无法购买", hc1.xinxi.text);
        // The test expects money to stay at 1000, no TV in the bag, and the truck back in its
        // ready state.
        Assert.Equal((1000f, 0, "进货"), (gm.money, InBag(17), hc1.txt_btn.text));
    }

    [Fact]
    public void SettingsSetVolumesSpeedEffectsStackCapacityAndToggles()
    {
        NewGame();
        var sz = Get<Shezhi>();
        Do("click UiManager.ShezhiShow true", "set Shezhi.bgm_sd 0.3", "set Shezhi.bgs_sd 0.6", "click Shezhi.SoundUpdate");
        // `SoundUpdate` copies the slider values onto the two audio sources.
        Assert.Equal((0.3f, 0.6f), (sz.as_bgm.volume, sz.as_bgs.volume));

        Do("set Shezhi.gs_sd 3");
        // Setting the speed slider to 3 is clamped to the current maximum of 1.5.
        Assert.Equal(1.5f, Shezhi.gs_sd.value);                            // capped at gsmax
        um.minutes = 0;
        host.Wait(1);
        Assert.InRange(um.minutes, 2.9f, 3.1f);                            // 3 game minutes a second

        Do("set Shezhi.texiao 1", "click UiManager.Storeshow true");
        // With effects switched off, the store panel is placed at its target at once instead of
        // sliding.
        Assert.Equal(um.Left1_pos.position, um.Store.transform.position);  // effects off: panels jump
        Do("click GameManager.Guoke true", "wait 4");
        // The passer-by toggle is on, yet after 4 s no passer-by has been spawned, because effects
        // are off.
        Assert.Equal(0, gm.guokecos.childCount);                           // and no passers-by

        Do("click Shezhi.BoothNumAdd");
        // The confirmation dialog states the price before anything is charged.
        Assert.Equal("增加十格容量，需花费10蓝星", ChooseManager._instance.content.text);
        Do("click ChooseManager.Choose true", "click UiManager.ShezhiShow false", "click UiManager.ShezhiShow true");
        // One purchase takes 20 stars to 10 and raises the stack capacity from 10 to 20. Closing
        // and reopening the settings refreshes the label.
        Assert.Equal((10, 20), (gm.stars, Goumai_Panel._instance.boothnum));
        Assert.Equal("格子可容数量:20", sz.txt_boothnum.text);

        var bm = Get<BoothManager>();
        // Adds a stall entry directly to the first location's list, so that the reset has
        // something to clear.
        bm.boothlist[0].bc.Add(new BoothClass { Boothindex = new ItemMoney[6] });   // a stall no one owns
        Do("click Shezhi.BoothChongzhi", "click ChooseManager.Choose true");
        Assert.Equal("重置成功！", Message);
        // The reset, once confirmed, empties that location's stall list.
        Assert.Empty(bm.boothlist[0].bc);

        // Each toggle takes effect only through its `Onshezhi` call, with 1 for `quanbu` and 2 for
        // `shoumai`.
        Do("set GameManager.shtg 1", "click GameManager.Onshezhi 1", "set GameManager.smtg 1", "click GameManager.Onshezhi 2");
        Assert.True(gm.quanbu && gm.shoumai);
    }

    [Fact]
    public void StackCapacityCostsRiseAndAreRefusedWithoutStars()
    {
        NewGame();
        Do("click Shezhi.BoothNumAdd", "click ChooseManager.Choose false");
        // Cancelling the dialog closes it and charges nothing: stars stay at 20 and capacity at
        // 10.
        Assert.Equal((20, 10), (gm.stars, Goumai_Panel._instance.boothnum));
        Assert.False(ChooseManager._instance.gameObject.activeSelf);
        Do("click Shezhi.BoothNumAdd", "click ChooseManager.Choose true", "click Shezhi.BoothNumAdd", "click ChooseManager.Choose true");
        // The first purchase leaves 10 stars. The second is refused, so it must cost more than
        // those 10 stars, and capacity stays at 20.
        Assert.Equal("蓝星不足！^-^", Message);
        Assert.Equal((10, 20), (gm.stars, Goumai_Panel._instance.boothnum));
    }

    [Fact]
    public void FinishedAdsRewardAndSkippedOnesDoNot()
    {
        try
        {
            NewGame();
            var mm = MaijiaManager._instance;
            Advertisement.NextResult = ShowResult.Skipped;
            Do("click RenwuDate[1].BtnDown_Money", "click Shezhi.GsDown");
            // A skipped ad still counts as a view (`ads_num` reaches 2), but the speed cap stays
            // at 1.5.
            Assert.Equal((2, 1.5f), (mm.rdlist[1].ads_num, Get<Shezhi>().gsmax));

            Advertisement.NextResult = ShowResult.Finished;
            Do("click Shezhi.GsDown");
            Assert.StartsWith("感谢观看！", Message);
            Do("set Shezhi.gs_sd 3");
            // After a finished ad, the same slider value of 3 is now clamped to 2.
            Assert.Equal(2f, Shezhi.gs_sd.value);                          // speed cap raised

            var task = um.Renwulan.GetComponentsInChildren<TaskItem>(true).First(t => t.id == 2);
            task.Btn_down();
            // Pressing the task button starts an ad watch, and the task counts it as 1 of 3.
            Assert.Equal("观看广告(1/3)", task.taskbaseTxt.text);
            Do("click UnityAdsHelper.ChayeShow");                          // the interstitial rewards nothing
            Assert.Equal("观看广告(1/3)", task.taskbaseTxt.text);

            Do("set Shezhi.tl 1", "click Shezhi.BannnerShow", "wait 1");
            Assert.True(Advertisement.Banner.isLoaded);
            // Switching the banner on also swaps the toggle's child image to the first sprite in
            // `splist`.
            Assert.Same(Get<Shezhi>().splist[0], Get<Shezhi>().tl.transform.GetChild(0).GetComponent<Image>().sprite);
            float before = gm.money;                                       // the banner pays 2 every 1.4 s while shown
            host.Wait(2.5f, 0.1f);
            // Waiting 2.5 s in 0.1 s steps adds 4 to the money while the banner is shown.
            Assert.Equal(before + 4, gm.money);
            Do("set Shezhi.tl 0", "click Shezhi.BannnerShow", "wait 3");   // switched off it hides and pays no more
            Assert.Equal((false, before + 4), (Advertisement.Banner.isLoaded, gm.money));
        }
        finally
        {
            // Puts the static ad result and banner state back so that other tests start with
            // finished ads and no banner.
            Advertisement.NextResult = ShowResult.Finished;
            Advertisement.Banner.Hide(true);
        }
    }

    [Fact]
    public void TutorialOpensThePanelsItExplainsAndMovesTheHole()
    {
        // Turning on `UiManager.tl` before `NewGame` makes the new game start with the tutorial.
        Do("set UiManager.tl 1");
        NewGame();
        var nb = Newbieguide._instance;
        Assert.True(nb.gameObject.activeSelf);
        Assert.Equal("欢迎来到摆摊的世界！", nb.text.text);
        Do("click Newbieguide.ButtonUp");
        // The second step moves the mask hole to the rectangle given by `_Origin` and sets mask
        // type 1.
        Assert.Equal((new Vector4(-470, -220, 200, 100), 1), (nb.mater.GetVector("_Origin"), nb.mater.GetInt("_MaskType")));
        Do("click Newbieguide.ButtonUp");
        Assert.True(um.BoothSc.activeSelf);
        // Four more steps bring the state to 6, with the booth and the bag open and the hole moved
        // over them.
        for (int i = 0; i < 4; i++) Do("click Newbieguide.ButtonUp");
        Assert.Equal(6, nb.state);
        Assert.True(um.Booth.activeSelf && um.Bag.activeSelf);
        Assert.Equal(new Vector4(0, 165, 1180, 95), nb.mater.GetVector("_Origin"));
        for (int i = 0; i < 8; i++) Do("click Newbieguide.ButtonUp");
        Assert.True(um.Map.activeSelf);
        // The last two steps choose the market on foot and hide the guide while the player walks
        // there.
        Do("click Newbieguide.ButtonUp", "click Newbieguide.ButtonUp");    // the market, on foot
        Assert.False(nb.gameObject.activeSelf);
        Do("wait 3.2");
        // On arrival the guide comes back at state 17 with the arrival text, and the location
        // label shows the market.
        Assert.Equal((17, "到达目的地"), (nb.state, nb.text.text));
        Assert.Equal("菜市场", Get<BoothManager>().posnameTxt.text);
        Do("click Newbieguide.ButtonUp");
        Assert.Equal(-1, nb.state);
        Assert.False(nb.transform.GetChild(0).gameObject.activeSelf);
        // Finishing the tutorial sets the state to -1, hides the overlay child and leaves the time
        // scale at 1. Further clicks leave the state at -1.
        Assert.Equal(1f, Time.timeScale);
        Do("click Newbieguide.ButtonUp");
        Assert.Equal(-1, nb.state);
    }

    [Fact]
    public void PanelsSlideInAndHideHalfASecondAfterSlidingOut()
    {
        NewGame();
        var store = um.Store.transform;
        Do("click UiManager.Storeshow true", "wait 0.5");
        Assert.True(um.Store.activeSelf);
        // Halfway through the slide the panel is already active but still between its start point
        // and `Left1_pos`.
        Assert.InRange(store.position.x, -399f, -1f);                      // on its way to Left1_pos
        Do("wait 1.5");
        Assert.Equal(um.Left1_pos.position, store.position);
        Do("click UiManager.Storeshow false", "wait 0.3");
        // After sliding out, the panel stays active for a while, and 0.6 s after the close it is
        // hidden together with the bag.
        Assert.True(um.Store.activeSelf);
        Do("wait 0.3");
        Assert.False(um.Store.activeSelf || um.Bag.activeSelf);

        Do("click UiManager.MapShow", "click UiManager.RenwulanShow", "click UiManager.MianBanShow", "click UiManager.BtnShow false");
        Assert.True(um.Map.activeSelf && um.Renwulan.activeSelf && um.Mianban.activeSelf);
        // `BtnShow false` hides all three button groups at once.
        Assert.False(um.Btn1.activeSelf || um.Btn2.activeSelf || um.Btn3.activeSelf);
        Do("click UiManager.ChenhaoShow false", "click UiManager.RencaiScShow true", "click UiManager.GongchangShow false", "wait 0.6");
        // Closing panels with `false` and opening `RencaiSc` with `true` show that each show call
        // follows its flag.
        Assert.False(um.Chenhao.activeSelf || um.Gongchang.activeSelf);
        Assert.True(um.RencaiSc.activeSelf);

        var gy = Get<YonrenScManager>().guyuan;                            // a helper card goes back where it started
        gy.SetActive(true);
        var start = gy.transform.position;
        gy.transform.position = new Vector3(5, 5, 0);
        // Turning the card off and on again moves it back to where it was when first enabled.
        gy.SetActive(false); gy.SetActive(true);
        Assert.Equal(start, gy.transform.position);
    }

    [Fact]
    public void MessageHidesAfterThreeSecondsAndSizesToItsText()
    {
        NewGame();
        var xx = Xinxi_ui._instance;
        xx.TextShow("金币不足！");
        // The box width is taken from the text length plus one, times the font size. For "金币不足！"
        // that is 5 characters, so the width is 180.
        Assert.Equal(180f, xx.GetComponent<RectTransform>().sizeDelta.x);  // (5 + 1) × font size 30
        Do("wait 2");
        xx.TextShow("蓝星不足！！");                                        // a new message gets its own 3 s
        Do("wait 2");
        // The second message, shown at 2 s, is still up at 4 s, so its own timer started afresh.
        // It is gone at 5.2 s, which is 3.2 s after that message.
        Assert.True(xx.gameObject.activeSelf);
        Do("wait 1.2");
        Assert.False(xx.gameObject.activeSelf);
    }

    [Fact]
    public void SoundPlaysNamedClipsLoopsAndStopsAndStaysQuiet()
    {
        NewGame();
        var snd = SoundManager._in;
        snd.audioSource.played.Clear();
        Do("click SoundManager.Play 金币", "click SoundManager.Play 没有");
        // A clip name that matches nothing plays no sound.
        Assert.Equal(new[] { "金币" }, snd.audioSource.played.Select(c => c.name));
        snd.isQuiet = true;
        Do("click SoundManager.Play 出售");
        // With `isQuiet` set, `Play` adds nothing to the played list.
        Assert.Single(snd.audioSource.played);

        Do("click SoundManager.playAudio 1");
        // `playAudio` plays a clip once without looping, `playLoop` plays one on loop, and each
        // stop call halts the same source.
        Assert.Equal(("夜晚", true, false), (snd.FCAudio.clip.name, snd.FCAudio.isPlaying, snd.FCAudio.loop));
        Do("click SoundManager.StopplayOne");
        Assert.False(snd.FCAudio.isPlaying);
        Do("click SoundManager.playLoop 0");
        Assert.Equal(("背景", true, true), (snd.FCAudio.clip.name, snd.FCAudio.isPlaying, snd.FCAudio.loop));
        Do("click SoundManager.StopplayAll");
        Assert.False(snd.FCAudio.isPlaying);
        Do("click SoundManager.playAudio 1");                              // a one-time sound after the loop plays once
        Assert.False(snd.FCAudio.loop);
    }

    [Fact]
    public void CameraWidensForNarrowScreensAndTheTutorialMaskCutsAHole()
    {
        // At the default 1920×1080 the camera size stays at 4.8.
        Assert.Equal(4.8f, Get<Camera>().orthographicSize);                // wide screen: kept
        try
        {
            Screen.width = 540; Screen.height = 1080;
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            host.Wait(0.05f);
            // At 540×1080 the reloaded scene widens the camera to 6.4, checked to 3 decimal
            // places. The `finally` block restores the default screen size for later tests.
            Assert.Equal(6.4f, Get<Camera>().orthographicSize, 3);
        }
        finally { Screen.width = 1920; Screen.height = 1080; }

        Do("set UiManager.tl 1");
        NewGame();
        var hole = Get<HoleImage>();
        // Clicks only count on pixels with alpha at or above 0.05.
        Assert.Equal(0.05f, hole.alphaHitTestMinimumThreshold);
        var cut = hole.GetModifiedMaterial(new Material());
        // The modified material draws only where the stencil value is not 1, which cuts the hole
        // out of the overlay.
        Assert.Equal((1, (int)UnityEngine.Rendering.CompareFunction.NotEqual), (cut.GetInt("_Stencil"), cut.GetInt("_StencilComp")));
    }

    [Fact]
    public void StoreCheckIsTrueOnlyWithTheStoreAppInstalled()
    {
        var tt = Get<TapTap>();
        Assert.False(tt.Gengxin());
        // The installed-package set is static, so the `finally` block removes the entry again and
        // later tests do not see it.
        AndroidJavaObject.InstalledPackages.Add("com.taptap");
        try { Assert.True(tt.Gengxin()); }
        finally { AndroidJavaObject.InstalledPackages.Remove("com.taptap"); }
    }

    [Fact]
    public void ExtraStallCellShowsThePictureOfItsItem()
    {
        NewGame();
        Get<BagManager>().Bagnum(13, 2, "");                               // 电风扇 takes two cells
        Rent(0);
        Do("click UiManager.Boothshow true", "click UiManager.BagShow true", "wait 1");
        LayOut(0, 100);
        var cells = Get<BoothManager>().booth_cos;
        var extra = cells.GetChild(1).GetComponent<Item>();
        // The second cell that the two-cell item takes is marked with the negated item id, so item
        // 13 gives -13.
        Assert.Equal(-13, extra.id);
        // Both cells show the picture at index id − 1, so item 13 uses `itemimglist[12]`.
        Assert.Same(gm.itemimglist[12].CardFaceArtwork, extra.img.sprite);
        Assert.Same(extra.img.sprite, cells.GetChild(0).GetComponent<Item>().img.sprite);
    }
}
