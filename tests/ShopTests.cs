/*
 * Walks the gun shop, arsenal, upgrade view, endless pattern select and loading screen through
 * host.Play clicks, key presses and stick axes, reading the rendered text back from host.Show.
 * Shown, Flat and Stored turn scene objects, screen text and the stored gun list into simple
 * checks. Balances are often changed between a prompt and its confirmation to prove that a failed
 * charge adds nothing. Every persistence check restarts the game before reading PlayerDB.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Play;
using UnityEngine;
using Xunit;

// Gun shop, arsenal, gun upgrade, endless select, loading and key/stick navigation (J5-J7, J9-J11).
public class ShopTests
{
    static bool Shown(string path)
    {
        // The object must exist and be active in the hierarchy, so a child of a hidden view counts
        // as hidden.
        var go = Host.Find(path);
        return go != null && go.activeInHierarchy;
    }

    // The screen with one "|" between lines and no indent, to read an item's lines in a row.
    static string Flat(string screen) { return System.Text.RegularExpressions.Regex.Replace(screen, @"\s*\n\s*", "|"); }

    /// <summary>
    /// Gives null when the id is not in the store list, so an upgraded gun's old id drops out.
    /// </summary>
    static GunStore Stored(int id) { return PlayerDB.Ins.GetweapSotreList().Find(g => g.weapID == id); }

    [Fact]
    public void J5_GunShopListsBuysAndSendsToShopWhenShort()
    {
        // The route is start, then the main view's jinBi, then gunBtn; the one-second wait lets
        // the tab's list fill.
        var host = Game.Fresh().Play("click start", "click ViewManager/mainView/power/jinBi", "click gunBtn", "wait 1");
        var tab = host.Show("ViewManager/gunShop");
        Assert.Contains("zhu \"主武器\" <anNiu1>", tab);
        Assert.Contains("name \"狙击枪\"", tab);
        Assert.Contains("price \"50\" <zuanShi>", tab);
        Assert.Contains("price \"2000\" <jinBi>", tab);
        // Three guns of this tab are already owned in a fresh profile.
        Assert.Equal(3, tab.Split('\n').Count(l => l.Contains("isGet \"已拥有\"")));

        // a charge that fails after the confirmation (the balance fell meanwhile) adds no gun
        host.Play("click buy");
        // Diamonds fall to 10 between the prompt and the confirmation, below the 50 price, so no
        // gun 10061 is added.
        PlayerDB.Ins.Diamonds = 10;
        host.Play("click okdouble", "click ok");
        Assert.Null(Stored(10061));
        PlayerDB.Ins.Diamonds = 300;
        // With 300 restored the 50-diamond buy goes through: 300-50 leaves 250, and a fourth gun
        // shows as owned.
        host.Play("click buy", "click okdouble", "wait 0.1");
        Assert.Contains("恭喜您获得狙击枪一件", host.Show());
        host.Play("click ok", "wait 0.1");
        Assert.Equal(4, host.Show("ViewManager/gunShop").Split('\n').Count(l => l.Contains("isGet \"已拥有\"")));
        Assert.Contains("zuanShi \"250\"", host.Show("ViewManager/gunShop"));

        // The zhong tab's first gun costs more than the 250 diamonds left, so the buy is refused
        // and OK moves the player to shopView.
        host.Play("click zhong", "wait 1", "click buy", "wait 0.1");
        Assert.Contains("抱歉！您的钻石不足，购买失败！", host.Show());
        host.Play("click ok", "wait 0.1");
        Assert.True(Shown("ViewManager/shopView"));
        Assert.False(Shown("ViewManager/gunShop"));

        // After the restart only the successful purchase remains, and gold is untouched at 50000.
        Game.Restart();
        Assert.NotNull(Stored(10061));
        Assert.Null(Stored(10141));
        Assert.Equal(250, PlayerDB.Ins.Diamonds);
        Assert.Equal(50000, PlayerDB.Ins.Gold);
    }

    // Eight main guns fill two pages whose rows all navigate; a tab switched before the first tab has
    // loaded shows only its own guns.
    [Fact]
    public void GunShopPagesAndQuickTabSwitch()
    {
        // Adds four copies of existing type-2 entries to the config dictionary so the zhu tab
        // lists eight guns; the finally removes them so later tests see the table unchanged.
        var shops = Config.GetTableByDic<shop>();
        var zhu = shops.Values.Where(s => s.type == 2).ToList();
        for (int i = 0; i < 4; i++) shops.Add("x" + i, zhu[i]);
        try
        {
            // fu is clicked before the first tab has loaded; after the wait, only fu's two guns
            // may be listed.
            var host = Game.Fresh().Play("click start", "click ViewManager/mainView/power/jinBi", "click gunBtn", "click fu", "wait 1");
            Assert.Equal(2, Regex.Matches(host.Show("ViewManager/gunShop/grid"), "name ").Count);
            host.Play("click zhu", "wait 1");
            // Once zhu has loaded, the navigator's btngrid must count 4.
            Assert.Equal(4, Host.Find("ViewManager/gunShop").GetComponent<Navigate>().btngrid.Count);
        }
        finally { for (int i = 0; i < 4; i++) shops.Remove("x" + i); }
    }

    [Fact]
    public void J6_ArsenalListsEquipsAndOpensUpgrade()
    {
        var host = Game.Fresh().Play("click start", "click ViewManager/mainView/gunShop", "wait 1");
        var list = host.Show("ViewManager/gunView/zhuPanel");
        // Four main guns are listed, and the one not owned shows notGet.
        Assert.Equal(4, list.Split('\n').Count(l => l.Contains("gunItem")));
        Assert.Contains("name \"狙击枪\"|lv \"lv.1\"|star \"1\"|icon <>|unequp \"装备\"|up \"升级\"|notGet \"未获得\"", Flat(list));
        Assert.Contains("name \"手枪\"|lv \"lv.1\"|star \"1\"|icon <>|equp \"已装备\"|up", Flat(list));
        // Exactly one gun in the panel is equipped.
        Assert.Single(list.Split('\n'), l => l.Contains("equp \"已装备\""));

        // The first active equip button is the SMG's: the pistol is equipped.
        host.Play("click unequp", "wait 0.1");
        list = Flat(host.Show("ViewManager/gunView/zhuPanel"));
        Assert.Contains("name \"冲锋枪\"|lv \"lv.1\"|star \"1\"|icon <>|equp \"已装备\"|up", list);
        Assert.Contains("name \"手枪\"|lv \"lv.1\"|star \"1\"|icon <>|unequp", list);

        // The first active up button belongs to the pistol, whose upgrade view opens.
        host.Play("click up", "wait 0.1");
        Assert.True(Shown("ViewManager/gunUpgrades"));
        Assert.Contains("name \"手枪\"", host.Show("ViewManager/gunUpgrades"));

        Game.Restart();
        Assert.True(Stored(10041).eqump);
        Assert.False(Stored(10001).eqump);
        // The equipped guns of the other types are untouched.
        Assert.True(Stored(10021).eqump && Stored(10101).eqump);
    }

    [Fact]
    public void J7_UpgradeShowsNextGradeAndMovesStoredGun()
    {
        var host = Game.Fresh().Play("click start", "click ViewManager/mainView/gunShop", "wait 1", "click up", "wait 0.1");
        var view = host.Show("ViewManager/gunUpgrades");
        // Grade 1 of 10001 shows damage rising from 30 to 40, crit from 10 to 12, and a 1000-gold
        // upgrade price.
        foreach (var s in new[] { "lv \"1\"", "damage \"30\"", "crit \"10\"", "nextDamage \"40\"", "nextCrit \"12\"", "price \"1000\"", "jinBi \"50000\"" })
            Assert.Contains(s, view);
        Assert.DoesNotContain("2 \"★\"", view);

        // After one upgrade the view shows grade 2 with a second star, 50000-1000 = 49000 gold,
        // and a next price of 2000.
        host.Play("click ViewManager/gunUpgrades/up", "wait 0.1");
        view = host.Show("ViewManager/gunUpgrades");
        foreach (var s in new[] { "lv \"2\"", "2 \"★\"", "damage \"40\"", "nextDamage \"50\"", "price \"2000\"", "jinBi \"49000\"" })
            Assert.Contains(s, view);

        Game.Restart();
        Assert.Null(Stored(10001));
        // The upgraded id replaces the old one in the store and keeps its equipped flag.
        Assert.True(Stored(10002).eqump);
        Assert.Equal(49000, PlayerDB.Ins.Gold);
    }

    [Theory]
    [InlineData("1", "VR", PatternType.VR)]
    [InlineData("2", "AR", PatternType.AR)]
    public void J9_EndlessPatternSlidesInAndLoadsItsScene(string button, string scene, PatternType pattern)
    {
        var host = Game.Fresh().Play("click start", "click endless", "wait 0.1");
        // Each pattern button starts at its tween's from position and reaches to within a second.
        var slide = Host.Find("ViewManager/wuJin/Pattern/" + button).GetComponent<TweenPosition>();
        Assert.Equal(slide.from, slide.transform.localPosition);
        host.Play("wait 1");
        Assert.Equal(slide.to, slide.transform.localPosition);

        host.Play("click ViewManager/wuJin/Pattern/" + button);
        // Clicking loads the loading scene first, then the pattern's scene half a second later,
        // with the scene name, pattern and endless mode saved on PlayerDB.
        Assert.Equal("loading", Engine.ActiveScene);
        host.Play("wait 0.5");
        Assert.Equal(scene, Engine.ActiveScene);
        Assert.Equal(scene, PlayerDB.Ins.LoadLevelName);
        Assert.Equal(pattern, PlayerDB.Ins.SelectedPattern);
        Assert.Equal(GameMode.Endless, PlayerDB.Ins.selectedMode);
    }

    [Fact]
    public void J10_LoadingFillsBarThenOpensAskedView()
    {
        var host = Game.Fresh();
        // Asks for the VRUI scene with gunShop opened once that scene has loaded.
        PlayerDB.LoadScene("VRUI", "gunShop");
        host.Play("wait 0.02", "wait 0.02");
        Assert.Equal("loading", Engine.ActiveScene);
        var bar = Host.Find("loading/progress").GetComponent<UISlider>();
        float first = bar.value;
        host.Play("wait 0.02");
        // Progress must rise between frames without reaching 1 early.
        Assert.True(bar.value > first && bar.value < 1f);

        host.Play("wait 1");
        Assert.Equal("VRUI", Engine.ActiveScene);
        Assert.True(Shown("ViewManager/gunShop"));
        Assert.False(Shown("ViewManager/startView"));
        Assert.Contains("name \"狙击枪\"", host.Show("ViewManager/gunShop"));
    }

    [Fact]
    public void J11_KeysAndStickMoveOverRowsAndClick()
    {
        var host = Game.Fresh().Play("click start", "click ViewManager/mainView/gunShop", "wait 1");
        // Row 0 holds the tabs; each later row the equip and upgrade buttons of two owned guns.
        host.Play("key S", "key S", "key D", "key Space", "wait 0.1");
        Assert.True(Shown("ViewManager/gunUpgrades"));
        Assert.Contains("name \"步枪\"", host.Show("ViewManager/gunUpgrades"));

        host.Play("click ViewManager/gunUpgrades/back", "wait 1");
        // Pushing and then releasing each axis acts as one press; up and then right reaches the
        // pistol's upgrade button.
        host.Play("axis Vertical 1", "axis Vertical 0", "axis Horizontal 1", "axis Horizontal 0", "button OK", "wait 0.1");
        Assert.True(Shown("ViewManager/gunUpgrades"));
        Assert.Contains("name \"手枪\"", host.Show("ViewManager/gunUpgrades"));

        // A held stick is one press; A wraps from the first cell to the last (back).
        host.Play("click ViewManager/gunUpgrades/back", "wait 1", "axis Horizontal -1", "wait 0.2", "axis Horizontal 0", "key Space", "wait 0.1");
        Assert.True(Shown("ViewManager/mainView"));
    }

    // PlayerDB's equip rule: one equipped gun per type.
    [Fact]
    public void EquipKeepsOneGunPerType()
    {
        Game.Fresh();
        // 10161 replaces 10001 as type 1, and 10121 then replaces 10101 of its own type. Sorting
        // the ids makes the check independent of store order.
        PlayerDB.Ins.EquipWeap(10161);
        var equipped = PlayerDB.Ins.GetweapSotreList().Where(g => g.eqump).Select(g => g.weapID).OrderBy(i => i);
        Assert.Equal(new[] { 10021, 10101, 10161 }, equipped);
        PlayerDB.Ins.EquipWeap(10121);
        equipped = PlayerDB.Ins.GetweapSotreList().Where(g => g.eqump).Select(g => g.weapID).OrderBy(i => i);
        Assert.Equal(new[] { 10021, 10121, 10161 }, equipped);
        Game.Restart();
        Assert.True(Stored(10121).eqump && !Stored(10101).eqump && Stored(10161).eqump);
    }

    // PlayerDB's upgrade rule: the stored gun moves to the next grade and the current grade's price
    // is charged; too little money is refused with a message whose OK opens that currency's shop tab;
    // a top grade is refused at once, without a message.
    [Theory]
    [InlineData(10041, 50000, 300, 10042, 50000, 290, null, null)]
    [InlineData(10001, 999, 300, 10001, 999, 300, "你的金币不足升级失败", "jinBi")]
    [InlineData(10041, 50000, 9, 10041, 50000, 9, "你的钻石不足升级失败", "zuanShi")]
    [InlineData(10003, 50000, 300, 10001, 50000, 300, "", null)]
    public void UpgradeChargesOrRefuses(int id, int gold, int dia, int storedAfter, int goldAfter, int diaAfter, string message, string shopTab)
    {
        // In the first case 10041 costs 10 diamonds, so 300 becomes 290 and the store holds 10042.
        // 999 gold is one short of 10001's 1000 price, and 9 diamonds is one short of 10. 10003 is
        // refused with an empty message, so no OK is clicked.
        var host = Game.Fresh().Play("wait 0.1");
        PlayerDB.Ins.Gold = gold;
        PlayerDB.Ins.Diamonds = dia;
        bool? ok = null;
        int to = -1;
        PlayerDB.Ins.UpWeap(id, (s, t) => { ok = s; to = t; });
        // The callback runs before UpWeap returns: ok is true only when no message is expected,
        // and a refusal reports a target of 0.
        Assert.Equal(message == null, ok);
        Assert.Equal(message == null ? storedAfter : 0, to);
        if (!string.IsNullOrEmpty(message))
        {
            host.Play("wait 0.1");
            Assert.Contains(message, host.Show());
            host.Play("click ok", "wait 0.1");
            Assert.True(Shown("ViewManager/shopView"));
            Assert.True(Shown("ViewManager/shopView/" + shopTab));
        }
        Game.Restart();
        // After the restart the store holds the expected id, and balances have moved only when the
        // upgrade succeeded.
        Assert.NotNull(Stored(storedAfter));
        Assert.Equal(goldAfter, PlayerDB.Ins.Gold);
        Assert.Equal(diaAfter, PlayerDB.Ins.Diamonds);
    }
}
