/*
 * Drives the levels screen opened from the VRUI start screen, checking stars, arrows, story
 * panels, chests and navigation. Open writes the first cleared levels with a per-chapter star
 * count, sets the newest level, runs optional extra profile setup, then clicks through to the
 * screen. Lv builds the path of chapter c, level g. Saved state (story, chest bits, gold, items)
 * is checked after Game.Restart.
 */
using System;
using Play;
using UnityEngine;
using Xunit;

// J8 levels (breakthrough with BoxItemGet and JQNav) and J11's PSNavgate, played from the start screen.
public class LevelTests
{
    const string BT = "ViewManager/breakthrough/";
    static string Lv(int c, int g) { return BT + "info/zj" + c + "/guanka/" + c + "-" + g + "/"; }

    // A fresh profile with the first `cleared` levels won with the given stars (per chapter), then
    // the main menu's levels button.
    static Host Open(int cleared, Func<int, int> stars, Action more = null)
    {
        Game.NewProfile();
        for (int i = 0; i < cleared; i++)
            PlayerDB.Ins.WritePassInfo(new PassInfo { gkindex = i, tjResult = (1 << stars(i / 9 + 1)) - 1 });
        // The newest index is capped at 26, the last index among 27 levels.
        PlayerDB.Ins.passMaxGuankaIndex = Math.Min(cleared, 26);
        // The extra setup runs before the host starts, so the screen is built from it.
        if (more != null) more();
        return new Host().Start("VRUI").Play("click start", "click levels", "wait 0.2");
    }

    static bool Shown(string path) { var go = Host.Find(path); return go != null && go.activeInHierarchy; }

    [Fact]
    public void J8_ChaptersStarsArrowsAndTheNewestLevelsStoryPlaysOnce()
    {
        var host = Open(1, c => 2);
        var screen = host.Show("ViewManager/breakthrough");
        Assert.Contains("title \"第一章 废弃街区\"", screen);
        Assert.Contains("title \"第三章 病毒中心\"", screen);
        Assert.Equal("star\n  1 <starWhite>\n  2 <starWhite>\n  3 <starBlack>\n", host.Show(Lv(1, 1) + "guanka/star").Replace("\r", ""));
        // Only cleared level 1 has an arrow; level 2 is the newest and selected, and level 3 and
        // chapter 2 stay hidden.
        Assert.True(Shown(Lv(1, 1) + "jiantou") && Shown(Lv(1, 2)) && !Shown(Lv(1, 2) + "jiantou") && !Shown(Lv(1, 3)) && !Shown(Lv(2, 1)));
        Assert.True(Shown(Lv(1, 2) + "guanka/xuanzhong"));

        // Level 2's story: typed out, a click finishes the line, the next click (or OK) moves on.
        var right = host.Show(BT + "juQing/right");
        Assert.Contains("name \"新兵\"", right);
        Assert.DoesNotContain("听，有狗叫声……", right);
        // The first click completes the typed line; the next click or OK moves to the following
        // line.
        host.Play("click " + BT + "juQing/right");
        Assert.Contains("content \"听，有狗叫声……\"", host.Show(BT + "juQing"));
        host.Play("click " + BT + "juQing/right", "button OK");
        Assert.Contains("content \"是僵尸犬，它们跑得很快，别让它们靠近！\"", host.Show(BT + "juQing/left"));
        host.Play("button OK", "wait 0.1");
        Assert.False(Shown(BT + "juQing"));
        Game.Restart();
        // Bit 1 records that the story of level index 1 has been seen.
        Assert.Equal(1 << 1, PlayerDB.Ins.jqState);

        host.Play("click back", "click levels", "wait 0.2");
        // Reopening the screen does not replay that story.
        Assert.False(Shown(BT + "juQing"));
    }

    [Fact]
    public void HoverSelectsALevelAndStartLoadsIt()
    {
        var host = Open(2, c => 3);
        host.Play("hover " + Lv(1, 1) + "guanka on");
        Assert.True(Shown(Lv(1, 1) + "guanka/xuanzhong"));
        host.Play("click " + BT + "start");
        Assert.Equal("loading", Engine.ActiveScene);
        Assert.Equal("Level1", PlayerDB.Ins.LoadLevelName);
    }

    [Theory]
    [InlineData("blood", "shopView")]
    [InlineData("zhu", "gunView")]
    public void ItemAndWeaponButtonsOpenShopAndArsenal(string button, string view)
    {
        var host = Open(2, c => 3);
        host.Play("click " + BT + button);
        Assert.True(Shown("ViewManager/" + view));
        Assert.False(Shown("ViewManager/breakthrough"));
    }

    // Chapter 1 and 3 have 27 stars, chapter 2 only 18: each chest earned gives its own chapter's
    // pack and sets its own bit (chapter*2 + 0 for 18 stars, 1 for 27), once.
    [Theory]
    [InlineData(1, 0, true, 500, 0, 2, 0)]
    [InlineData(1, 1, true, 0, 20, 0, 2)]
    [InlineData(2, 0, true, 800, 0, 3, 0)]
    [InlineData(3, 1, true, 0, 50, 5, 0)]
    [InlineData(2, 1, false, 0, 0, 0, 0)]
    public void ChapterChestsGiveTheirOwnPackOnce(int chapter, int high, bool earned, int gold, int dia, int heal, int gren)
    {
        // Chapter 2 gets two stars per level (18 in total), chapters 1 and 3 three stars (27).
        var host = Open(27, c => c == 2 ? 2 : 3);
        // The bit is (chapter − 1) × 2 + high, so chapter 3's 27-star chest is bit 5.
        int gold0 = PlayerDB.Ins.Gold, dia0 = PlayerDB.Ins.Diamonds, bit = (chapter - 1) * 2 + high;
        string box = BT + "info/zj" + chapter + "/zhangjieBox/" + (high == 1 ? "x27/" : "x18/") + bit;
        Assert.Equal(earned, Shown(box + "/ke"));
        host.Play("click " + box, "wait 0.6");
        if (!earned)
        {
            // An unearned chest shows the tip and no reward popup.
            Assert.Contains("\"未达到宝箱开启条件\"", host.Show("ViewManager/breakthrough"));
            Assert.False(Shown(BT + "boxTanChu"));
        }
        else
        {
            Assert.True(Shown(BT + "boxTanChu"));
            host.Play("button OK", "click back", "click levels", "wait 0.2");
            Assert.False(Shown(box));
        }
        Game.Restart();
        // Only the claimed chest's bit is set, and only its own pack is added.
        Assert.Equal(earned ? 1 << bit : 0, PlayerDB.Ins.zjState);
        Assert.Equal(gold0 + gold, PlayerDB.Ins.Gold);
        Assert.Equal(dia0 + dia, PlayerDB.Ins.Diamonds);
        Assert.Equal(heal, PlayerDB.Ins.GetItem(Def.hpID));
        Assert.Equal(gren, PlayerDB.Ins.GetItem(Def.shoulei));
    }

    // Levels 1 and 2 were first cleared, so both show a chest; opening one gives that level's
    // searchDrop and clears its own bit only.
    [Theory]
    [InlineData(1, "one/daoJu/num", 0)]
    [InlineData(2, "three/daoJu0/num", 1)]
    public void ALevelChestOpensOnceForItsRewards(int level, string slot, int grenades)
    {
        // BoxState 3 marks both level chests before the screen opens.
        var host = Open(3, c => 3, () => PlayerDB.Ins.BoxState = 3);
        int other = 3 - level, gold0 = PlayerDB.Ins.Gold;
        Assert.True(Shown(Lv(1, level) + "baoXiang") && !Shown(Lv(1, level) + "guanka"));
        host.Play("click " + Lv(1, level) + "baoXiang", "wait 0.6");
        var box = host.Show(BT + "boxTanChu");
        Assert.Contains("jinBi \"100\"", box);
        Assert.Contains("num \"1\"", host.Show(BT + "boxTanChu/" + slot));
        host.Play("button OK", "click back", "click levels", "wait 0.2");
        Assert.True(Shown(Lv(1, level) + "guanka") && !Shown(Lv(1, level) + "baoXiang"));
        Assert.True(Shown(Lv(1, other) + "baoXiang"));
        Game.Restart();
        // Only the other level's bit remains, for example 1 << 1 = 2 after level 1's chest.
        Assert.Equal(1 << (other - 1), PlayerDB.Ins.BoxState);
        Assert.Equal(gold0 + 100, PlayerDB.Ins.Gold);
        Assert.Equal(1, PlayerDB.Ins.GetItem(Def.hpID));
        Assert.Equal(grenades, PlayerDB.Ins.GetItem(Def.shoulei));
    }

    // J11 PSNavgate: W/S walk the level list (wrapping), A/D the buttons, OK clicks the pick.
    [Fact]
    public void J11_PSNavgateWalksLevelsAndButtonsAndOkClicks()
    {
        var host = Open(2, c => 1);
        // From the selected newest level, W moves the pick to level 1; two S presses then reach
        // level 2.
        host.Play("key W");
        Assert.True(Shown(Lv(1, 1) + "guanka/xuanzhong") && !Shown(Lv(1, 3) + "guanka/xuanzhong"));
        host.Play("key S", "key S");
        Assert.True(Shown(Lv(1, 2) + "guanka/xuanzhong") && !Shown(Lv(1, 1) + "guanka/xuanzhong"));
        // A, D, A move across the buttons, and OK clicks the pick, loading Level2.
        host.Play("key A", "key D", "key A", "button OK");
        Assert.Equal("loading", Engine.ActiveScene);
        Assert.Equal("Level2", PlayerDB.Ins.LoadLevelName);
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(1, 1)]
    [InlineData(4, 1)]
    [InlineData(5, 2)]
    [InlineData(7, 3)]
    [InlineData(8, 0)]
    [InlineData(15, 3)]
    public void GetStarNumCountsTheThreeLowBits(int code, int stars)
    {
        // Counts set bits in the low three bits: 5 (101) → 2, 8 (1000) → 0, 15 → 3.
        Assert.Equal(stars, FPSUtil.GetStarNum(code));
    }
}
