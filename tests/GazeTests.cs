/*
 * Plays the gaze menu scene: aiming at a model and clicking it opens its panel under UIEnable/UI,
 * and the tests read labels, star sprites and active states from there. Open builds a fresh
 * profile, sets the newest level index, writes one PassInfo per given result and then gazes at the
 * chosen menu. Purchases, upgrades and chest claims are checked again after Game.Restart, which
 * reads the profile back.
 */
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

// The gaze menu scene (J12-J16) played through the host, then the rules its menus rest on.
public class GazeTests
{
    /// <summary>
    /// Level + n points at level n's entry in the level list, and Box + stars + "/" + bit points at
    /// a chapter chest.
    /// </summary>
    const string UI = "UIEnable/UI/", Levels = UI + "Pass/levels/", Level = Levels + "guanka/level", Box = Levels + "zhangjieBox/box";

    static bool On(string path) { var g = Host.Find(path); return g != null && g.activeInHierarchy; }
    static string Text(string path) { return Host.Find(path).GetComponent<UILabel>().text; }
    /// <summary>
    /// Returns the sprite name of star n on a level, "starWhite" when lit and "starBlack" when not.
    /// </summary>
    static string Star(int level, int n) { return Host.Find(Level + level + "/guanka/star/" + n).GetComponent<UI2DSprite>().sprite2D.name; }

    // A fresh profile with the newest level and level results given, the menu opened by gaze.
    static Host Open(string menu, int passMax = 0, params int[] results)
    {
        var host = Game.Fresh(Scenes.GazeMenu);
        PlayerDB.Ins.passMaxGuankaIndex = passMax;
        // results[i] is the result of the level at index i; its low three bits are that level's
        // stars.
        for (int i = 0; i < results.Length; i++) PlayerDB.Ins.WritePassInfo(new PassInfo { gkindex = i, tjResult = results[i] });
        return host.Play("aim " + menu, "click " + menu);
    }

    [Fact]
    public void J12_ClickingAModelOpensItsMenuAndTurningAwayClosesIt()
    {
        // The event list is cleared first so that the startup event found here comes from this
        // run.
        Umeng.Analytics.Events.Clear();
        var host = Open("Pass");
        Assert.Contains(Umeng.Analytics.Events, e => e.StartsWith("StartWithAppKeyAndChannelId"));
        Assert.True(On(UI + "Pass"));
        host.Play("aim EndlessClick");            // 30 degrees: the Pass menu allows about 32
        Assert.True(On(UI + "Pass"));
        host.Play("aim Item", "click Item");
        Assert.False(On(UI + "Pass"));
        Assert.True(On(UI + "Item"));
        host.Play("aim ChangeView");              // 30 degrees: other menus allow about 27
        Assert.False(On(UI + "Item"));
    }

    [Fact]
    public void J13_LevelMenuShowsProgressAndBeginsTheChosenLevel()
    {
        // passMax 2 with results 7 (three stars) and 3 (two stars), so level 3 is the newest level
        // and is selected.
        var host = Open("Pass", 2, 7, 3);
        Assert.Equal("第一章 废弃街区", Text(Levels + "zhangjie"));
        Assert.Equal("第三章 病毒中心", Text(UI + "Pass/chapter3"));
        Assert.Equal(new[] { "starWhite", "starWhite", "starBlack" }, new[] { 1, 2, 3 }.Select(n => Star(2, n)));
        Assert.True(On(Level + "1/jiantou") && On(Level + "2/jiantou") && !On(Level + "3/jiantou"));
        Assert.True(On(Level + "3/guanka/xuanzhong") && !On(Level + "1/guanka/xuanzhong") && !On(Level + "2/guanka/xuanzhong"));
        // Level 4 is beyond the newest level, so its lock shows instead of its entry.
        Assert.True(On(Level + "4/lock") && !On(Level + "4/guanka"));
        Assert.Equal("第3关", Text(UI + "Pass/des/name"));
        Assert.Equal("150秒内通关", Text(UI + "Pass/des/goal1"));

        host.Play("click " + Level + "2/guanka");
        Assert.Equal("第2关", Text(UI + "Pass/des/name"));
        Assert.False(On(Level + "3/guanka/xuanzhong"));
        host.Play("click GameBegin");
        Assert.Equal(GameMode.Pass, PlayerDB.Ins.selectedMode);
        // The index is zero-based: level 2 is index 1 and loads "Level2" through the loading
        // scene.
        Assert.Equal(1, PlayerDB.Ins.currentGuankaIndex);
        Assert.Equal("Level2", PlayerDB.Ins.LoadLevelName);
        Assert.Equal("loading", Engine.ActiveScene);
    }

    [Fact]
    public void J14_ItemMenuBuysWithGold()
    {
        const string note = UI + "Item/notation/";
        var host = Open("Item");
        Assert.Equal(new[] { "1", "5", "1", "5" }, new[] { 1, 2, 3, 4 }.Select(i => Text(UI + "Item/slot" + i + "/cheng")));
        host.Play("click " + UI + "Item/slot4");
        // Slot 4 sells 5 grenades for 1400 gold, so buying leaves 50000 − 1400 = 48600.
        Assert.Equal("1400", Text(note + "BuyBtn"));
        Assert.Equal("0", Text(note + "icon/num"));
        Assert.StartsWith("一种杀伤力巨大", Text(note + "icon/description"));
        host.Play("click BuyBtn");
        Assert.Equal("5", Text(note + "icon/num"));
        Assert.Equal("48600", Text(note + "GoldNum"));
        Game.Restart();
        Assert.Equal(5, PlayerDB.Ins.GetItem(Def.shoulei));
        Assert.Equal(48600, PlayerDB.Ins.Gold);
    }

    [Fact]
    public void J15_WeaponMenuBuysUpgradesAndEquipsAndTheTableShowsIt()
    {
        const string note = UI + "Fu/weapnote/";
        var host = Open("Fu");
        Assert.Equal("武士刀", Text(note + "name"));
        Assert.Equal(new[] { "60", "80", "15", "17" }, new[] { "damage", "nextDamage", "crit", "nextCrit" }.Select(l => Text(note + l)));
        Assert.True(On(note + "equiping"));
        Assert.True(On("Table/武士刀") && !On("Table/匕首"));
        host.Play("click " + UI + "Fu/slot2");
        Assert.Equal("匕首", Text(note + "name"));
        // The dagger first costs 4000 to buy; after the purchase the price label shows its first
        // upgrade, 1000.
        Assert.Equal("4000", Text(note + "upgrade/price"));
        host.Play("click " + note + "upgrade");
        Assert.Equal("1000", Text(note + "upgrade/price"));
        host.Play("click " + note + "equip");
        Assert.True(On(note + "equiping"));
        Assert.True(On("Table/匕首") && !On("Table/武士刀"));
        host.Play("click " + note + "upgrade");
        Assert.Equal("lv.2", Text(note + "level"));
        Assert.Equal("2000", Text(note + "upgrade/price"));
        Game.Restart();
        var store = PlayerDB.Ins.GetweapSotreList();
        // After buying, equipping and upgrading, the entry with weapID 10082 is equipped and the
        // one with 10021 is not.
        Assert.True(store.Single(s => s.weapID == 10082).eqump);
        Assert.False(store.Single(s => s.weapID == 10021).eqump);
        // 50000 − 4000 to buy − 1000 for the upgrade.
        Assert.Equal(50000 - 4000 - 1000, PlayerDB.Ins.Gold);
    }

    [Fact]
    public void J16_EndlessClickStartsEndlessAndChangeViewSlidesPanels()
    {
        var host = Game.Fresh(Scenes.GazeMenu);
        host.Play("click ChangeView/mainView/gun");
        Assert.True(On("ChangeView/gunView") && !On("ChangeView/mainView"));
        // The new panel starts at y −1 and slides to 0 within a second.
        Assert.Equal(-1f, Host.Find("ChangeView/gunView").transform.localPosition.y, 1);
        host.Play("wait 1");
        Assert.Equal(0f, Host.Find("ChangeView/gunView").transform.localPosition.y, 3);
        host.Play("click ChangeView/gunView/upgrades");
        Assert.True(On("ChangeView/gunUpgrades") && !On("ChangeView/gunView"));
        host.Play("click ChangeView/gunUpgrades/back", "click ChangeView/gunView/back", "click ChangeView/mainView/wuJin");
        Assert.True(On("ChangeView/zhanDouView") && !On("ChangeView/mainView"));
        host.Play("click ChangeView/zhanDouView/back");
        Assert.True(On("ChangeView/mainView") && !On("ChangeView/zhanDouView"));

        // EndlessClick selects endless mode with the VR pattern and goes through the loading
        // scene.
        host.Play("aim EndlessClick", "click EndlessClick");
        Assert.Equal(GameMode.Endless, PlayerDB.Ins.selectedMode);
        Assert.Equal(PatternType.VR, PlayerDB.Ins.SelectedPattern);
        Assert.Equal("VR", PlayerDB.Ins.LoadLevelName);
        Assert.Equal("loading", Engine.ActiveScene);
    }

    // WeapNote: an owned gun shows its owned grade and is priced from its expend, an unowned one from
    // the shop; prices of any currency but gold count 115 gold each; crit values come from the grade
    // and the next one (row ID+1 of the same name).
    [Theory]
    [InlineData("Zhu", 1, 10002, "lv.2", "2000", "12", "14")]
    [InlineData("Zhu", 2, 0, "lv.1", "1150", "5", "7")]
    [InlineData("Fu", 2, 0, "lv.1", "4000", "10", "12")]
    [InlineData("Zhong", 3, 0, "lv.1", "46000", "10", "12")]
    public void WeapNote_OwnedGradeNextGradeAndPrice(string menu, int slot, int owned, string level, string price, string crit, string nextCrit)
    {
        var host = Game.Fresh(Scenes.GazeMenu);
        // Replaces the store entry that has the same gun name with the given grade's row ID, so
        // 10002 shows lv.2.
        if (owned > 0) PlayerDB.Ins.GetweapSotreList().Find(s => s.gun.name == Config.GetInfo<gun>(owned + "").name).weapID = owned;
        host.Play("aim " + menu, "click " + menu, "click " + UI + menu + "/slot" + slot);
        string note = UI + menu + "/weapnote/";
        Assert.Equal(level, Text(note + "level"));
        Assert.Equal(price, Text(note + "upgrade/price"));
        Assert.Equal(crit, Text(note + "crit"));
        Assert.Equal(nextCrit, Text(note + "nextCrit"));
        // The number of stars shown equals the digit at the end of the level text.
        Assert.Equal(level.Last() - '0', Enumerable.Range(1, 3).Count(n => On(note + "stars/" + n)));
    }

    [Fact]
    public void WeapNote_TooLittleMoneyTopGradeAndFailedUpgrade()
    {
        const string note = UI + "Zhu/weapnote/";
        var host = Game.Fresh(Scenes.GazeMenu);
        var db = PlayerDB.Ins;
        // 10003 is the top grade, so upgrading does nothing and the current and next damage and
        // crit are equal.
        db.GetweapSotreList().Find(s => s.weapID == 10001).weapID = 10003;
        db.Diamonds = 5;
        db.Gold = 1100;
        host.Play("aim Zhu", "click Zhu", "click " + note + "upgrade");             // top grade: nothing to do
        Assert.Equal("lv.3", Text(note + "level"));
        Assert.Equal(new[] { "50", "50", "14", "14" }, new[] { "damage", "nextDamage", "crit", "nextCrit" }.Select(l => Text(note + l)));
        host.Play("click " + UI + "Zhu/slot2", "click " + note + "upgrade");       // smg: 1150 shown, 10 diamonds asked
        // The 1100 gold owned is less than the 1150 shown, so the price turns red.
        Assert.Equal(Color.red, Host.Find(note + "upgrade/price").GetComponent<UILabel>().color);
        // 2000 gold covers the 1150 shown, but the real cost is 10 diamonds and only 5 are owned,
        // so the message box refuses.
        db.Gold = 2000;
        host.Play("click " + note + "upgrade");
        Assert.Equal("你的钻石不足升级失败", Text("ViewManager/MessageBox(Clone)/tip"));
        Assert.Equal("lv.1", Text(note + "level"));
        Game.Restart();
        Assert.Contains(PlayerDB.Ins.GetweapSotreList(), s => s.weapID == 10041);
        // The failed upgrade changes neither gold nor diamonds.
        Assert.Equal(new[] { 2000, 5 }, new[] { PlayerDB.Ins.Gold, PlayerDB.Ins.Diamonds });
    }

    // Levels up to the newest one open, in its chapter and the earlier ones; all else shows locks.
    // A level lights as many stars, in order, as its result has of its three low bits.
    [Theory]
    [InlineData("chapter1", 1, true, "starWhite,starWhite,starWhite")]
    [InlineData("chapter2", 1, true, "starWhite,starWhite,starBlack")]
    [InlineData("chapter2", 2, true, "starBlack,starBlack,starBlack")]
    [InlineData("chapter2", 3, false, "")]
    public void GuankaMenu_LocksAndStars(string chapter, int level, bool open, string stars)
    {
        // Levels 1–9 have result 7 and level 10 has result 5 (binary 101, two stars); level 11 is
        // the newest and has no result, and level 12 is locked.
        var host = Open("Pass", 10, 7, 7, 7, 7, 7, 7, 7, 7, 7, 5);
        host.Play("click " + chapter);
        Assert.Equal(open, On(Level + level + "/guanka"));
        Assert.Equal(!open, On(Level + level + "/lock"));
        if (open) Assert.Equal(stars, string.Join(",", new[] { 1, 2, 3 }.Select(n => Star(level, n))));
    }

    // A level chest gives its own level's pack once and leaves the other chests, whatever level was
    // played last.
    [Fact]
    public void GuankaMenu_LevelChestIsClaimedOnceForItsOwnLevel()
    {
        var host = Game.Fresh(Scenes.GazeMenu);
        var db = PlayerDB.Ins;
        // Both levels are cleared with one star, BoxState 0b11 marks both level chests, and
        // currentGuankaIndex points at level 2.
        db.WritePassInfo(new PassInfo { gkindex = 0, tjResult = 1 });
        db.WritePassInfo(new PassInfo { gkindex = 1, tjResult = 1 });
        db.passMaxGuankaIndex = 2;
        db.BoxState = 0b11;
        db.currentGuankaIndex = 1;
        host.Play("aim Pass", "click Pass");
        Assert.True(On(Level + "1/baoXiang") && !On(Level + "1/guanka"));
        host.Play("click " + Level + "1/baoXiang", "wait 1");
        Assert.True(On(Level + "1/guanka") && !On(Level + "1/baoXiang"));
        // Claiming level 1's chest clears only bit 0 and gives 100 gold and one heal pack.
        Assert.Equal(0b10, db.BoxState);
        Assert.Equal(50100, db.Gold);
        Assert.Equal(1, db.GetItem(Def.hpID));
        host.Play("click " + Level + "2/baoXiang", "wait 1");
        Assert.Equal(0, db.BoxState);
        // Level 2's chest clears bit 1 and adds another 100 gold, a heal pack and a grenade.
        Assert.Equal(new[] { 50200, 2, 1 }, new[] { db.Gold, db.GetItem(Def.hpID), db.GetItem(Def.shoulei) });
    }

    // Chapter chests are named chapter*2 (18 stars) and chapter*2+1 (27 stars): each gives its own
    // chapter's pack once; a chest not earned or already claimed pops a tip that goes by itself.
    [Fact]
    public void GuankaMenu_ChapterChestsGiveTheirOwnPackOnce()
    {
        // Eighteen three-star levels fill chapters 1 and 2 with 27 stars each; chapter 3 has none.
        var host = Open("Pass", 18, Enumerable.Repeat(7, 18).ToArray());
        var db = PlayerDB.Ins;
        // Chest 5 is chapter 3's 27-star chest, not yet earned, so only the tip appears, and it is
        // gone within 2.5 s.
        host.Play("click " + Box + "27/5");
        Assert.Equal("未达到宝箱开启条件", Text(Levels + "tanChu(Clone)"));
        host.Play("wait 2.5");
        Assert.False(On(Levels + "tanChu(Clone)"));
        host.Play("click chapter2");
        Assert.True(On(Box + "18/2/light") && On(Box + "27/3/light"));
        host.Play("click " + Box + "18/2", "wait 1", "click " + Box + "27/3", "wait 1");
        // Chapter 2's chests give 800 gold and 3 heal packs, then 30 diamonds and 3 grenades, on
        // top of 50000 gold and 300 diamonds.
        Assert.Equal(new[] { 50800, 3, 330, 3 }, new[] { db.Gold, db.GetItem(Def.hpID), db.Diamonds, db.GetItem(Def.shoulei) });
        // Bits 2 and 3 are chapter 2's two chests.
        Assert.Equal(0b1100, db.zjState);

        Game.Restart();
        // Chapter 1's chests were never claimed, so they are still lit after a restart.
        host = new Host().Start(Scenes.GazeMenu).Play("aim Pass", "click Pass", "click chapter1");
        Assert.True(On(Box + "18/0/light") && On(Box + "27/1/light"));
        host.Play("click chapter2");
        Assert.False(On(Box + "18"));
        Assert.False(On(Box + "27/3/light"));
        // Clicking a claimed chest only shows the tip and leaves diamonds at 330.
        host.Play("click " + Box + "27/3", "wait 1");
        Assert.True(On(Levels + "tanChu(Clone)"));
        Assert.Equal(330, PlayerDB.Ins.Diamonds);
    }
}
