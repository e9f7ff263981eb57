using System;
using System.IO;
using UnityEngine;

// Each test builds the scene through the example host in its own data folder. The game keeps
// its singletons in statics, so the tests run one at a time (xunit.runner.json).
public abstract class GameTest : IDisposable
{
    protected readonly Host host;
    readonly string dir = Path.Combine(Path.GetTempPath(), "stall-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        UnityEngine.Random.InitState(7);
        host = new Host(dir);
    }

    protected GameManager gm => GameManager._instance;
    protected UiManager um => UiManager._instance;
    protected T Get<T>(int i = 0) where T : Component => host.scene.Get<T>(i);
    protected void Do(params string[] lines) { foreach (var l in lines) host.Do(l); }

    // a new game of this difficulty, as the start screen's buttons start it
    protected void NewGame(int difficulty = 0) => Do("click UiManager.Difficulty_choose 0", "click GameManager.Star " + difficulty);

    // rides to a district by this vehicle (2: the taxi) and waits until it arrives
    protected void Travel(int district, int vehicle = 2) =>
        Do("click UiManager.MapShow", $"click MapItem[{district}].Type", $"click VehicleItem[{vehicle}].Choose", "wait 3");

    // drags a bag cell onto the open stall and lays all of it out at this price
    protected void LayOut(int cell, float price) =>
        Do($"drag BagManager {cell} BoothManager", $"type Goumai_Panel.infid {price}", "click Goumai_Panel.Num", "click Goumai_Panel.BuySell");

    // opens the stall market list (the button toggles between market and own stalls)
    protected void Market(bool own = false)
    {
        Do("click UiManager.BothScShow true");
        for (int k = 0; k < 2 && Get<BoothShichang>().typetxt.text != (own ? "我的摊位" : "摊位市场"); k++) Do("click BoothShichang.BoothitemCreat true");
    }
    // rents the stall of this card on offer in the current district
    protected void Rent(int card) { Market(); Do($"click BoothItem[{card}].Choose", "click BoothShichang.Zuling"); }

    // as a player does: rents the first stall on offer in this district, rides to the wholesale market, buys n
    // of each good (category, store cell) into the empty bag, rides back and lays each out at its price
    protected void StockStall(params (int category, int cell, int n, float price)[] goods)
    {
        int home = BoothManager._in.type;
        Rent(0);
        Travel(6);
        foreach (var g in goods)
            Do($"click StoreManager.BtnChoose {g.category}", $"drag StoreManager {g.cell} BagManager", $"type Goumai_Panel.inputfield {g.n}", "click Goumai_Panel.Num", "click Goumai_Panel.BuySell");
        Travel(home);
        Do("click UiManager.Boothshow true", "click UiManager.BagShow true");
        for (int i = 0; i < goods.Length; i++) LayOut(i, goods[i].price);
    }

    // hires, through the hiring panel, the first candidate of this rent band that suits, to work in this district
    protected yritem Hire(int district, int band = 0, Func<YonrenItem, bool> suits = null)
    {
        var ym = YonrenScManager._in;
        Do("click UiManager.RencaiScShow true", "click YonrenScManager.Show_btn", $"set YonrenScManager.dd {band}", "click YonrenScManager.Show");
        int row = 0;
        while (suits != null && !suits(ym.yrcos.GetChild(row).GetComponent<YonrenItem>())) row++;
        Do($"click YonrenItem[{row}].Choose", "click YonrenScManager.OnGuyon", $"set Diaopai.dd {district}", "click Diaopai.BtnDown");
        return ym.myyrlist[ym.myyrlist.Count - 1];
    }

    public void Dispose() { try { Directory.Delete(dir, true); } catch (IOException) { } }
}
