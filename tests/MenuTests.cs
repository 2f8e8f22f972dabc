/*
 * Drives the VRUI menu through a fresh game host by clicking named objects and reading back the
 * text the host renders, either for one view or for the whole screen. Most tests start from
 * Game.Fresh and act through host.Play scripts. They then call Game.Restart before asserting
 * PlayerDB balances, items and sign-in state, so what is checked is what survived a reload.
 * Charging, price parsing and the sign-in day rule are also called directly on PlayerDB and
 * FPSUtil, with callbacks capturing the results.
 */
using System;
using Play;
using UnityEngine;
using Xunit;

// Menu jobs J1-J4 in the VRUI scene, and the rules they rest on: charging, prices, the sign-in day rule.
public class MenuTests
{
    /// <summary>
    /// Name of the GameObject that ViewManager reports as the current view, for example "mainView"
    /// once start has been clicked.
    /// </summary>
    static string Current() { return ViewManager.Ins.GetCurrentView().name; }

    [Fact]
    public void J1_StartViewPlaysMusicAndOpensMainView()
    {
        var host = Game.Fresh();
        Assert.Equal("startView", Current());
        Assert.Contains("start \"开始游戏\"", host.Show());
        // The menu music must be both looping and playing, so a clip that is set but stopped fails
        // here.
        Assert.True(ViewManager.Ins.bVoice.loop && ViewManager.Ins.bVoice.isPlaying);
        Assert.Equal("UIbgm", ViewManager.Ins.bVoice.clip.name);
        host.Play("click start");
        Assert.Equal("mainView", Current());
        Assert.DoesNotContain("startView", host.Show());
        Assert.Contains("gunShop", host.Show("ViewManager/mainView"));
        // showing the current view again keeps it shown
        ViewManager.Ins.Show<mainView>();
        Assert.True(Host.Find("ViewManager/mainView").activeSelf);
    }

    // Counts show; each button opens its view, shop tab or panel; back returns to the view that opened it.
    [Theory]
    [InlineData("blood", "shopView", "hp1")]
    [InlineData("shoulei", "shopView", "lei1")]
    [InlineData("gunShop", "gunView", "gunView")]
    [InlineData("endless", "wuJin", "wuJin")]
    [InlineData("levels", "breakthrough", "breakthrough")]
    [InlineData("set", "mainView", "setting \"设置\"")]
    [InlineData("qiandaoBtn", "mainView", "signIn \"签到\"")]
    [InlineData("back", "startView", "start \"开始游戏\"")]
    public void J2_MainMenuShowsCountsAndOpensViews(string button, string view, string shown)
    {
        var host = Game.Fresh();
        // Items are added before start so the main view builds its counts from them: 3 for blood
        // and 2 for shoulei.
        PlayerDB.Ins.AddItem(Def.hpID, 3);
        PlayerDB.Ins.AddItem(Def.shoulei, 2);
        host.Play("click start");
        var main = host.Show("ViewManager/mainView");
        Assert.Contains("blood\n      num \"3\"", main);
        Assert.Contains("shoulei\n      num \"2\"", main);
        // 6 is the number of guns in the seeded store list that J28 checks.
        Assert.Contains("gunShop\n    num \"6\"", main);
        // The half-second wait lets the opened view or panel settle before the current view is
        // read.
        host.Play("click " + button, "wait 0.5");
        Assert.Equal(view, Current());
        var screen = host.Show();
        Assert.Contains(shown, screen);
        // The settings and sign-in panels open over mainView and hide NanZhuJue; J3 shows that it
        // comes back on exit.
        if (button == "set" || button == "qiandaoBtn") Assert.DoesNotContain("NanZhuJue", screen);
    }

    [Fact]
    public void J3_SignInShowsRewardsGrantsAndSaves()
    {
        var host = Game.Fresh();
        host.Play("click start", "click qiandaoBtn");
        var panel = host.Show("qiandao");
        // Each reward amount appears as its own cheng label, and yiQian is absent until the player
        // signs in.
        foreach (var n in new[] { "500", "10", "2", "2000", "50" }) Assert.Contains("cheng \"" + n + "\"", panel);
        Assert.DoesNotContain("yiQian", panel);
        host.Play("click signIn");
        Assert.Contains("恭喜您获得金币500个", host.Show());
        Assert.Contains("yiQian \"已签到\"", host.Show("qiandao"));
        host.Play("click ok", "click exit");
        Assert.Contains("NanZhuJue", host.Show());
        Game.Restart();
        // 50000 seeded gold plus the 500 reward gives 50500; one sign-in is counted and today's
        // date is saved.
        Assert.Equal(50500, PlayerDB.Ins.Gold);
        Assert.Equal(1, PlayerDB.Ins.QiandaoNum);
        Assert.Equal(DateTime.Today, PlayerDB.Ins.lastQianDao.Date);
    }

    [Fact]
    public void J4_ItemShopBuysChargesAndRefuses()
    {
        var host = Game.Fresh();
        host.Play("click start", "click blood");
        var shop = host.Show("ViewManager/shopView");
        Assert.Contains("gold \"50000\"", shop);
        Assert.Contains("diamonds \"300\"", shop);
        Assert.Contains("JinbiBuy \"900\"", shop);
        // buying a pack of 5 heal packs for 9 diamonds: asks, adds, charges, says so
        host.Play("click ViewManager/shopView/blood/hp2/zuanShiBuy");
        Assert.Contains("是否花费9钻石购买该商品", host.Show());
        host.Play("click okdouble");
        Assert.Contains("恭喜您获得治疗包5个", host.Show());
        // 300 seeded diamonds minus the 9-diamond price leaves 291.
        Assert.Contains("diamonds \"291\"", host.Show("ViewManager/shopView"));
        host.Play("click ok");
        // a charge that fails after the confirmation (the balance fell meanwhile) adds nothing
        host.Play("click ViewManager/shopView/blood/hp2/zuanShiBuy");
        // The balance is cut while the confirmation prompt is open, so the charge runs against 5
        // diamonds and is refused. The next JinbiBuy is confirmed after gold drops to 100, below
        // its 900 price, and is refused too.
        PlayerDB.Ins.Diamonds = 5;
        host.Play("click okdouble", "click ok", "click ViewManager/shopView/blood/hp2/JinbiBuy");
        PlayerDB.Ins.Diamonds = 291;
        PlayerDB.Ins.Gold = 100;
        host.Play("click okdouble", "click ok");
        // the item page: first item's gold price; with too little gold it is red, buying refuses and opens the gold tab
        host.Play("click ViewManager/shopView/tabs/shouYe", "wait 1");
        Assert.Contains("price \"200\"", host.Show("ViewManager/shopView/shouYe"));
        // Gold is 200 when buy is clicked, which is enough to get the prompt, then drops to 100
        // before okdouble, so the charge is refused.
        PlayerDB.Ins.Gold = 200;
        host.Play("click buy");
        PlayerDB.Ins.Gold = 100;
        host.Play("click okdouble", "click ok");
        // With 100 gold against a 200 price the label turns red; a buy now refuses at once, and
        // its OK switches the shop from shouYe to the jinBi tab.
        Assert.Equal(Color.red, Host.Find("price").GetComponent<UILabel>().color);
        host.Play("click buy");
        Assert.Contains("抱歉！您的金币不足，购买失败！", host.Show());
        host.Play("click ok");
        Assert.True(Host.Find("ViewManager/shopView/jinBi").activeSelf);
        Assert.False(Host.Find("ViewManager/shopView/shouYe").activeSelf);
        host.Play("click ViewManager/shopView/back");
        Assert.Equal("mainView", Current());
        Assert.Contains("num \"5\"", host.Show("ViewManager/mainView/power/blood"));
        // After the restart only the first 5-pack purchase remains: 5 heal packs, 291 diamonds and
        // gold left at 100.
        Game.Restart();
        Assert.Equal(5, PlayerDB.Ins.GetItem(Def.hpID));
        Assert.Equal(291, PlayerDB.Ins.Diamonds);
        Assert.Equal(100, PlayerDB.Ins.Gold);
    }

    // Charging: enough money is taken; too little is refused with a message and leaves the balances.
    [Theory]
    [InlineData("gold", 1000, 10, 300, 0, true, 700, 10)]
    [InlineData("gold", 100, 10, 300, 0, false, 100, 10)]
    [InlineData("diamonds", 1000, 10, 0, 8, true, 1000, 2)]
    [InlineData("diamonds", 1000, 10, 0, 20, false, 1000, 10)]
    [InlineData("money", 1000, 10, 300, 8, true, 700, 2)]
    [InlineData("money", 1000, 10, 300, 20, false, 1000, 10)]
    [InlineData("money", 100, 10, 300, 8, false, 100, 10)]
    public void Charging(string how, int gold, int dia, int costGold, int costDia, bool ok, int goldAfter, int diaAfter)
    {
        var host = Game.Fresh();
        PlayerDB.Ins.Gold = gold;
        PlayerDB.Ins.Diamonds = dia;
        // The result arrives through the callback. Worked case for money: 1000 gold and 10
        // diamonds with costs of 300 and 8 leaves 700 and 2; if either cost is too high, neither
        // balance moves.
        bool? result = null;
        Action<bool> done = r => result = r;
        if (how == "gold") PlayerDB.Ins.CastGold(costGold, done);
        else if (how == "diamonds") PlayerDB.Ins.CastDiamonds(costDia, done);
        else PlayerDB.Ins.CastMoney(costGold, costDia, done);
        host.Play("wait 0.1");
        Assert.Equal(ok, result);
        // A refusal shows a not-enough message and a success shows none, so the flag and the
        // message must agree.
        Assert.Equal(!ok, host.Show().Contains("不足，购买失败"));
        Game.Restart();
        Assert.Equal(goldAfter, PlayerDB.Ins.Gold);
        Assert.Equal(diaAfter, PlayerDB.Ins.Diamonds);
    }

    /// <summary>
    /// Prices are "kind_amount" entries joined by ';', where kind 1 is gold and kind 2 is diamonds
    /// in these cases. Without hot only the first entry counts, so "2_9;1_900" gives 0 gold and 9
    /// diamonds. With hot both count, giving 900 and 9.
    /// </summary>
    [Theory]
    [InlineData("1_200;2_2", true, 200, 2)]
    [InlineData("1_200;2_2", false, 200, 0)]
    [InlineData("2_50", false, 0, 50)]
    [InlineData("2_9;1_900", false, 0, 9)]
    [InlineData("2_9;1_900", true, 900, 9)]
    public void ComputeExpend(string price, bool hot, int gold, int diamond)
    {
        int g, d;
        FPSUtil.ComputeExpend(price, out g, out d, hot);
        Assert.Equal(gold, g);
        Assert.Equal(diamond, d);
    }

    // The day rule on the saved state: signed today is refused, seven this month is refused,
    // seven last month starts again at day one.
    [Theory]
    [InlineData("today", 1, "您今日已签到，请明日再来！", 1, 0)]
    [InlineData("today", 7, "您本月已完成签到，请下月再来！", 7, 0)]
    [InlineData("lastMonth", 7, "恭喜您获得金币500个", 1, 500)]
    public void SignInDayRule(string last, int signed, string message, int signedAfter, int goldGained)
    {
        var host = Game.Fresh();
        var now = DateTime.Now;
        // The 1st of this month minus one day is the last day of the previous month, so
        // "lastMonth" always lands in the month before today.
        PlayerDB.Ins.lastQianDao = last == "today" ? now : new DateTime(now.Year, now.Month, 1).AddDays(-1);
        PlayerDB.Ins.QiandaoNum = signed;
        // The restart means the sign-in runs against the planted date and count after a reload,
        // not only in memory.
        Game.Restart();
        int gold = PlayerDB.Ins.Gold;
        host.Play("click start", "click qiandaoBtn", "click signIn");
        Assert.Contains(message, host.Show());
        host.Play("click ok");
        Game.Restart();
        Assert.Equal(signedAfter, PlayerDB.Ins.QiandaoNum);
        // Refusals leave both the count and the gold unchanged; a new month resets the count to 1
        // and pays 500.
        Assert.Equal(gold + goldGained, PlayerDB.Ins.Gold);
    }
}
