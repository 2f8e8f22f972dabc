/*
 * Tests that drive the game through a Host, which replays text commands such as click, wait, aim,
 * button, hold, release and axis, and then read back scene objects, HUD labels and the PlayerDB
 * profile. The helpers Level, Do, Hud, Label and Weapon enter a level scene, feed it commands and
 * read the held weapon or a HUD label. Scenarios that play start from Game.NewProfile or
 * Game.Fresh and seed UnityEngine.Random, so that random damage and drops fall in the asserted
 * ranges. Other tests call tjJudge, MonsterValue, MonsterUtil and WeapData directly. One test
 * edits a shared config row and restores it in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Play;
using UnityEngine;
using Xunit;

// J17, J19, J20, J26 and the battle rules they rest on.
public class BattleTests
{
    /// <summary>
    /// Each constant is a press and a release of the Vertical axis as two command lines, with -1
    /// for Up and 1 for Down; Do splits on the newline, so either can be passed as a single
    /// command.
    /// </summary>
    const string Up = "axis Vertical -1\naxis Vertical 0", Down = "axis Vertical 1\naxis Vertical 0";

    // A level scene entered as the menu enters it: pass mode and the level's index set.
    static Host Level(int index)
    {
        Game.NewProfile();
        // The seed is set after the profile reset, so a level entered this way draws the same
        // random sequence on every run.
        UnityEngine.Random.InitState(7);
        PlayerDB.Ins.selectedMode = GameMode.Pass;
        PlayerDB.Ins.currentGuankaIndex = index;
        // The pass row is looked up by a one-based string: index + 1 + "" adds first and then
        // concatenates, so index 8 reads row "9".
        return new Host().Start(Config.GetInfo<pass>(index + 1 + "").map);
    }

    static Host Do(Host host, params string[] commands)
    {
        // A command may hold several lines, and each is sent to host.Do in order; returning the
        // host lets calls chain and lets Do wrap Level(...) directly.
        foreach (var c in commands) foreach (var line in c.Split('\n')) host.Do(line);
        return host;
    }

    // An active object of the battle HUD by its path under zhanDouView.
    static GameObject Hud(string path)
    {
        // Gives null both when the path is missing and when the object is inactive in the
        // hierarchy, so Assert.Null covers hidden HUD parts; Label dereferences the result and
        // throws for a hidden label.
        var t = Host.Find("zhanDouView").transform.Find(path);
        return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
    }
    static string Label(string path) { return Hud(path).GetComponent<UILabel>().text; }
    /// <summary>
    /// Joins the names of the active children of weapNode with commas, so one held weapon gives its
    /// bare name and none gives an empty string.
    /// </summary>
    static string Weapon() { return string.Join(",", PlayerControl.Ins.weapNode.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)); }

    [Fact]
    public void J17_LevelFromBreakthroughToSettlementAndBack()
    {
        UnityEngine.Random.InitState(17);
        // Plays from a fresh menu into the first level through the breakthrough start, pressing OK
        // through three dialogs on the way.
        var host = Game.Fresh().Play("click start", "wait 1", "click levels", "wait 1",
            "button OK", "wait 1", "button OK", "wait 1", "button OK", "wait 1", "click ViewManager/breakthrough/start", "wait 3");
        var hud = host.Show("zhanDouView");
        // The pattern accepts any limit from 110 to 119 seconds in the goal text.
        Assert.Matches("goal1 \"11[0-9]秒内通关\"", hud);
        Assert.Contains("goal3 \"使用治疗包不超过0个\"", hud);
        Assert.Equal("手枪", Weapon());
        Assert.NotNull(Host.Find("zombie"));
        // Each headshot kill adds 10, so the score reads 10 after the first and 20 after the
        // second.
        host.Play("aim Bip001 Head", "button OK", "wait 2");
        Assert.Contains("score \"10\"", host.Show("zhanDouView"));
        host.Play("aim Bip001 Head", "button OK", "wait 5");
        var result = host.Show("jieSuan");
        Assert.Contains("score \"20\"", result);
        // Three "succeed" entries mean all three goals were met, which matches tjResult 7 (bits
        // 1|2|4) checked after the restart.
        Assert.Equal(3, Regex.Matches(result, "succeed").Count);
        Assert.Contains("[39FA02]使用手雷不超过0个", result);
        int gold = int.Parse(Host.Find("ViewManager/jieSuan/gold").GetComponent<UILabel>().text);
        // The profile gold is later checked as 50000 plus this amount, so the level's gold must be
        // credited exactly once.
        Assert.InRange(gold, 20, 40);
        host.Play("click finish", "wait 3");
        Assert.Contains("start \"开始\"", host.Show("breakthrough"));
        Assert.True(ViewManager.Ins.bVoice.isPlaying && ViewManager.Ins.bVoice.clip.name == "UIbgm");
        // The checks below read PlayerDB.Ins, so they pass only if the level's results outlive
        // Game.Restart.
        Game.Restart();
        Assert.Equal(1, PlayerDB.Ins.passMaxGuankaIndex);
        Assert.Equal(7, PlayerDB.Ins.PassInfo.Single(p => p.gkindex == 0).tjResult);
        Assert.NotEqual(0, PlayerDB.Ins.BoxState & 1);
        Assert.Equal(50000 + gold, PlayerDB.Ins.Gold);
    }

    [Fact]
    public void J19_ShootingKnifeAndBoneHits()
    {
        var host = Do(Level(0), "wait 3", "aim Bip001 Spine", "button OK", "wait 0.1");
        Assert.Matches("HUD \"(2[7-9]|[3-6][0-9])\"", host.Show("tipuiNode"));
        // The magazine holds 12, so one shot leaves 11.
        Assert.Equal("11", Label("ammo"));
        // A spine hit alone does not kill, so no score yet.
        Assert.Equal(0, ZombieDeadManager.Ins.CurrentScore);
        // A left-leg hit turns the zombie into the crawler, which keeps its health.
        Do(host, "wait 0.4", "aim Bip001 L Calf", "button OK", "wait 0.2");
        Assert.Null(Host.Find("zombie"));
        var crawler = Host.Find("lurenjia(Clone)").GetComponent<Character>();
        // The crawler keeps the zombie's remaining health, here 1 to 33.
        Assert.InRange(crawler.monsterdata.currentHp, 1, 33);
        Do(host, "wait 0.4", "aim lurenjia(Clone)/model/Bip001 Head", "button OK", "wait 0.5");
        Assert.Null(Host.Find("lurenjia(Clone)"));
        Assert.Equal(10, ZombieDeadManager.Ins.CurrentScore);
        Assert.InRange(ZombieDeadManager.Ins.CurrentGold, 0, 20);
        Assert.NotNull(Host.Find("dieEffect(Clone)"));
        // DOWN reloads; an empty magazine reloads by itself.
        Assert.Equal("9", Label("ammo"));
        Do(host, Down, "wait 1.2");
        Assert.Equal("12", Label("ammo"));
        Do(host, "aim Floor");
        // Twelve shots 0.35 s apart empty the magazine, and after 1.2 s the reload has refilled it
        // to 12 without DOWN.
        for (int i = 0; i < 12; i++) Do(host, "button OK", "wait 0.35");
        Assert.NotNull(Host.Find("sniper_flare_small(Clone)"));
        Do(host, "wait 1.2");
        Assert.Equal("12", Label("ammo"));
        // The knife reaches a zombie within 5 m; a head hit kills.
        Do(host, Up, "wait 0.5");
        Assert.Equal("武士刀", Weapon());
        // The next line polls in 0.1 s steps until the zombie walks within 3 m, inside the knife's
        // 5 m reach.
        var zombie = Host.Find("zombie");
        while (Vector3.Distance(zombie.transform.position, PlayerControl.Ins.transform.position) > 3) host.Wait(0.1f);
        Do(host, "aim Bip001 Head", "button OK", "wait 0.5");
        // The crawler kill counted 10 and one death, and the knife kill adds the second of each.
        Assert.Equal(20, ZombieDeadManager.Ins.CurrentScore);
        Assert.Equal(2, ZombieDeadManager.Ins.sumDeadCount);
        // An attack that takes no time ends at once.
        bool? attacking = null;
        // attacking starts as null, so Assert.False fails both when the event is never raised and
        // when it reports true.
        InputEvent.Ins.Attack += s => attacking = s;
        new GameObject("bare").AddComponent<Weap>().Attack();
        Assert.False(attacking);
        // A range attack reaches what lies within its radius, at most attackNum of it.
        var eye = PlayerControl.Ins.eyeTran;
        foreach (var x in new[] { 0f, 0.6f, 2.2f })
        {
            var box = new GameObject("box" + x).AddComponent<BoxCollider>();
            box.gameObject.layer = 8;
            // Boxes on layer 8 stand 8 m ahead of the eye, offset sideways by 0, 0.6 and 2.2 m;
            // with radius 1 only the first two lie inside.
            box.transform.position = eye.position + eye.forward * 8 + eye.right * x;
        }
        var hits = new List<string>();
        // The mask 256 is 1 << 8, which selects layer 8; range 13 reaches the boxes at 8 m, and
        // attackNum 6 leaves room for both.
        WeapUtil.AttackCheckRange(13f, 1f, 6, h => hits.Add(h.transform.name), 256);
        // Only names starting with "box" are compared, because other colliders in range may be
        // reported too.
        Assert.Equal(new[] { "box0", "box0.6" }, hits.Where(n => n.StartsWith("box")).OrderBy(n => n));
        hits.Clear();
        // With attackNum 1 exactly one hit of any kind is reported.
        WeapUtil.AttackCheckRange(13f, 1f, 1, h => hits.Add(h.transform.name), 256);
        Assert.Single(hits);
    }

    [Theory]
    [InlineData(10101, true)]
    [InlineData(10121, true)]
    [InlineData(10141, false)]
    public void J19_HeavyWeaponsFireWhileHeld(int gunId, bool timed)
    {
        Game.NewProfile();
        // The gun is added to the store list only when missing, so EquipWeap always finds it.
        if (!PlayerDB.Ins.GetweapSotreList().Exists(g => g.weapID == gunId)) PlayerDB.Ins.GetweapSotreList().Add(new GunStore { weapID = gunId });
        PlayerDB.Ins.EquipWeap(gunId);
        PlayerDB.Ins.selectedMode = GameMode.Pass;
        var host = Do(new Host().Start("Level1"), "wait 3", Up, Up, "wait 0.5", "aim Bip001 Head", "hold OK", "wait 2", "release OK");
        Assert.InRange(ZombieDeadManager.Ins.sumDeadCount, 1, 2); // the next wave's zombie may fall too
        Assert.Equal(Config.GetInfo<gun>(gunId + "").name, Weapon());
        Do(host, "wait 3");
        // Timed guns (10101 and 10121) are back to the pistol after 3 more seconds, while 10141 is
        // still held.
        Assert.Equal(timed ? "手枪" : Config.GetInfo<gun>(gunId + "").name, Weapon());
    }

    [Fact]
    public void J20_SwitchingWeapons()
    {
        var host = Do(Level(0), "wait 1", "button OK", "wait 0.5");
        Assert.Equal("手枪", Weapon());
        // The one shot fired at the start leaves 11.
        Assert.Equal("11", Label("weapons/fu/ammo"));
        Do(host, Up, "wait 0.5");
        Assert.Equal("武士刀", Weapon());
        var shown = host.Show("weapons");
        Assert.Contains("zhu <d_zhu>", shown);
        Assert.Contains("fu <a_fu_dim>", shown);
        // The magazine keeps its count across a switch; DOWN does nothing for the knife.
        Do(host, Down, "click fu", "wait 0.5");
        Assert.Equal("手枪", Weapon());
        Assert.Contains("fu <b_fu>", host.Show("weapons"));
        Assert.Equal("11", Label("ammo"));
        Do(host, "click zhu", "wait 0.5", Up, "wait 0.5");
        Assert.Equal("火焰喷射器", Weapon());
        Assert.NotNull(Hud("crosshair/heavy"));
        // After 0.5 s of the five-second flamer the label reads 00:04 or less.
        Assert.Matches("00:0[0-4]", Label("weapons/heavy/ammo"));
        // The flamer's five seconds end, it goes back to weapon 0 and cools down for ten.
        Do(host, "wait 5");
        Assert.Equal("手枪", Weapon());
        Assert.NotNull(Hud("crosshair/normal"));
        Assert.NotNull(Host.Find("heavyCd"));
        Assert.Equal("00:00.00", Label("weapons/heavy/ammo"));
        // Meanwhile the heavy button leaves the pistol in hand.
        Do(host, "click heavy", "wait 0.5");
        Assert.Equal("手枪", Weapon());
        Assert.NotNull(Hud("crosshair/normal"));
        // Ten more seconds outlast the cooldown, so heavyCd is gone and heavy selects the flamer
        // again.
        Do(host, "click fu", "wait 10");
        Assert.Null(Host.Find("heavyCd"));
        Do(host, "click heavy", "wait 0.5");
        Assert.Equal("火焰喷射器", Weapon());
    }

    [Fact]
    public void J26_TheBossRaisesTheWarningHpBarAndCountdown()
    {
        // Endless VR from the menu: wave 2 ends with zombieBoss, whose HP bar falls with a hit.
        UnityEngine.Random.InitState(26);
        var host = Game.Fresh().Play("click start", "click endless", "wait 1", "click 1", "wait 0.5");
        Assert.Null(Host.Find("bossHp"));
        // Four headshot kills in this order clear the way to wave 2's boss.
        foreach (var name in new[] { "zombie", "zombie", "zombieDog", "zombieFly" })
            host.Play("aim " + name + "/model/Bip001 Head", "button OK", "wait 0.5");
        var bar = Host.Find("bossHp").GetComponent<UISlider>();
        // The bar starts full at 1, and one spine hit leaves it between 0.5 and 0.99.
        Assert.Equal(1f, bar.value);
        host.Play("aim zombieBoss/model/Bip001 Spine", "button OK", "wait 0.5");
        Assert.InRange(bar.value, 0.5f, 0.99f);

        // Level 9: the boss goal waits for the boss, then counts down.
        host = Do(Level(8), "wait 1");
        Assert.Equal("60秒内击杀僵尸王", Label("goals/goal1"));
        Do(host, "aim Bip001 Head", "button OK", "wait 2.5");
        Assert.NotNull(Host.Find("zombieBoss"));
        // Counted from 60 once the boss is up, about 2.5 s later the text reads 55 to 59.
        Assert.Matches("^5[5-9]秒内击杀僵尸王$", Label("goals/goal1"));
    }

    // star kinds: 1 time, 2 not that gun, 3 only that gun, 4 no grenade, 5 no heal, 6 no heavy, 7 no gun type,
    // 8 no knife type, 10 heavy <= v, 11 boss time <= v, 12 headshots >= v, 13/14 grenades/heals <= v, 15/16 >= v, 17 HP% >= v
    [Theory]
    [InlineData(0, "t=100", 7)]
    [InlineData(0, "t=130", 6)]
    [InlineData(0, "g=1 h=1", 1)]
    [InlineData(1, "w=10001", 7)]
    [InlineData(1, "w=10001 w=10041 hp=40", 1)]
    [InlineData(2, "w=10021 heavy=1", 1)]
    [InlineData(3, "w=10081 g=2", 1)]
    [InlineData(4, "head=1 h=1", 7)]
    [InlineData(4, "h=2", 1)]
    [InlineData(5, "heavy=1 g=1", 7)]
    [InlineData(5, "heavy=2", 1)]
    [InlineData(6, "w=10001 h=1", 5)]
    [InlineData(8, "t=200 boss=70", 6)]
    public void TjJudge_GoalKindsSetStarBits(int level, string acts, int bits)
    {
        // Level is called for its effects, a fresh profile and the level's state; the returned
        // host is not used.
        Level(level);
        var tj = new tjJudge(level);
        // Each token is key=value; unknown keys are skipped, and w may repeat, with each adding
        // one used weapon.
        foreach (var a in acts.Split(' '))
        {
            var kv = a.Split('=');
            int v = int.Parse(kv[1]);
            switch (kv[0])
            {
                case "t": tj.CompleteTime = v; break;
                case "g": tj.UsedShouLie = v; break;
                case "h": tj.UsedAddHp = v; break;
                case "heavy": tj.HeavyUseTimes = v; break;
                case "w": tj.AddUseWeap(v); break;
                case "head": tj.HitHeadCount = v; break;
                case "hp": tj.HpRate = v; break;
                case "boss": tj.BossDieTime = v; break;
            }
        }
        tj.GetResult();
        // In level 0, t=100 gives 7 but t=130 gives 6 (binary 110), so bit 0 is the time goal,
        // with its limit between 100 and 130.
        Assert.Equal(bits, tj.tjResult);
        Assert.Equal(tj.GetTJState(), tj.ShowResult());
        // The star count is the number of set bits among the low three, so 5 (101) gives two stars
        // and the state true, false, true.
        Assert.Equal(Enumerable.Range(0, 3).Count(i => (bits & 1 << i) != 0), tj.GetStarNum());
        Assert.Equal(Enumerable.Range(0, 3).Select(i => (bits & 1 << i) != 0), tj.GetTJState());
    }

    [Theory]
    [InlineData(GameMode.Pass, 1001, 1, 60, 20, 10, 20, 0, 0)]
    [InlineData(GameMode.Endless, 1001, 2, 80, 25, 0, 0, 1, 2)]
    [InlineData(GameMode.Endless, 1005, 1, 300, 60, 5, 10, 0, 0)]
    public void MonsterValue_HpAttackAndDropFromTheRows(GameMode mode, int id, int batch, int hp, int attack, int g0, int g1, int d0, int d1)
    {
        Level(0);
        PlayerDB.Ins.selectedMode = mode;
        var m = new MonsterValue(id, batch);
        Assert.Equal(hp, m.maxHP);
        Assert.Equal(hp, m.currentHp);
        Assert.Equal(attack, m.attack);
        int dropped = 0;
        // Draws that drop nothing are skipped, but more than 270 of the 300 must drop something,
        // so fewer than 30 may be empty; the endless 1001 row drops only d[1], 1 to 2.
        for (int i = 0; i < 300; i++)
        {
            var d = m.Drop;
            if (d[0] + d[1] == 0) continue;
            dropped++;
            Assert.InRange(d[0], g0, g1);
            Assert.InRange(d[1], d0, d1);
        }
        Assert.True(dropped > 270);
        int bossHp = -1;
        InputEvent.Ins.BossHpChange += (v, max) => bossHp = v;
        // Damage returns true while health remains: hp - 1 leaves 1, and the last point returns
        // false.
        Assert.True(m.Damage(hp - 1));
        Assert.False(m.Damage(1));
        // BossHpChange reports only for type 2, ending at 0; for other types bossHp keeps its -1
        // sentinel.
        Assert.Equal(m.type == 2 ? 0 : -1, bossHp);
    }

    [Fact]
    public void Settlement_ShowsAndCreditsEachDropOnce()
    {
        // Level 4: a zombie, then a fat zombie that drops a health pack; a grenade is dropped too.
        var host = Level(3).Play("wait 3");
        // The grenade is counted straight into ZombieDeadManager as a drop.
        ZombieDeadManager.Ins.ItemCount(new ItemStore { id = Def.shoulei, num = 1 });
        // Up to 30 rounds of a shot and 1 s of wait, stopping once two are dead.
        for (int i = 0; i < 30 && ZombieDeadManager.Ins.sumDeadCount < 2; i++) host.Play("aim Bip001 Head", "button OK", "wait 1");
        host.Play("wait 3");
        // The two "num "1"" entries are the health pack and the grenade.
        Assert.Equal(2, Regex.Matches(host.Show("ViewManager/jieSuan/drops/drop2"), "num \"1\"").Count);
        Game.Restart();
        // After the restart each item is 1, not 2, so each drop was credited once.
        Assert.Equal(1, PlayerDB.Ins.GetItem(Def.hpID));
        Assert.Equal(1, PlayerDB.Ins.GetItem(Def.shoulei));
    }

    [Fact]
    public void MonsterValue_ItemDrops()
    {
        Level(0);
        // A monster with no item drops gives null, not an empty list.
        Assert.Null(new MonsterValue(1001, 1).itemDrop);
        var boss = new MonsterValue(1005, 1).itemDrop;
        // Boss drops come in this order: the grenade, then the health pack, one of each.
        Assert.Equal(new[] { Def.shoulei, Def.hpID }, boss.Select(s => s.id));
        Assert.All(boss, s => Assert.Equal(1, s.num));
    }

    [Theory]
    [InlineData(1, 2)]
    [InlineData(6, 3)]
    [InlineData(8, 3)]
    public void MonsterUtil_CountsEveryGroupsWaves(int passId, int total)
    {
        Assert.Equal(total, MonsterUtil.GetMonsterNum(passId));
    }

    [Fact]
    public void EnemySpawn_NextGroupWaitsForTheWaveToDieOrTimeOut()
    {
        // Level 2: a zombie group, then a dog group; maxTime 30 s for the first wave.
        var host = Level(1).Play("wait 3");
        Assert.NotNull(Host.Find("zombie"));
        Assert.Null(Host.Find("zombieDog"));
        // At 28 s into the level the first wave's 30 s maxTime has not run out, so no dog yet.
        host.Play("wait 25");
        Assert.Null(Host.Find("zombieDog"));
        host.Play("wait 4");
        // At 32 s the dog group has come while the zombie still lives, so a timeout alone brings
        // the next group.
        Assert.NotNull(Host.Find("zombieDog"));
        Assert.NotNull(Host.Find("zombie"));
        // Level 1: two waves of one zombie; a kill brings the next wave at once.
        host = Level(0).Play("wait 3", "aim Bip001 Head", "button OK", "wait 0.6");
        Assert.NotNull(Host.Find("zombie"));
        Assert.Equal(1, ZombieDeadManager.Ins.sumDeadCount);
        // Three waves: a wave killed after 20 s leaves the next wave its own 25 s.
        var row = Config.GetInfo<pass>("1");
        // The last field of monsterID is the wave count here: 1001_1_2 gives level 1's two waves
        // and 1001_1_3 gives three.
        row.monsterID = "1001_1_3";
        try
        {
            // The first wave dies at about 23 s and the second spawns at once; 5.6 s later a
            // single Character root means the third wave still waits on the second wave's own 25
            // s.
            host = Level(0).Play("wait 23", "aim Bip001 Head", "button OK", "wait 0.6", "wait 5");
            Assert.Single(Engine.Roots(), r => r.GetComponent<Character>());
        }
        finally { row.monsterID = "1001_1_2"; }
    }

    [Theory]
    [InlineData(10001)]
    [InlineData(10061)]
    [InlineData(10101)]
    public void WeapData_DamageSpreadsATenthEitherWayAndCritsDouble(int id)
    {
        var w = new WeapData(id);
        // Damage spreads from round(a * 0.9) to round(a * 1.1): attack 20 gives 18 to 22, and a
        // crit doubles that to 36 to 44.
        int a = w.data.attack, low = Mathf.RoundToInt(a * 0.9f), top = Mathf.RoundToInt(a * 1.1f), crits = 0, n = 2000, below = 0;
        for (int i = 0; i < n; i++)
        {
            int d;
            DamageType t;
            w.Damage(out d, out t);
            if (t == DamageType.Crit) { crits++; Assert.InRange(d, 2 * low, 2 * top); }
            else { Assert.InRange(d, low, top); if (d < a) below++; }
        }
        // At least one ordinary hit below the attack shows the spread goes both ways.
        Assert.True(below > 0);
        // Expected crits are n * crit / 100: crit 5 expects 100 and accepts 60 to 141.
        float expect = n * w.data.crit / 100f;
        Assert.InRange(crits, expect * 0.6f, expect * 1.4f + 1);
    }
}
