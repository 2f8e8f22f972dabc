/*
 * Plays endless, level and pause scenes through a scripted Host and checks HP, items, score,
 * diamonds and on-screen labels after each step. Endless builds a fresh profile with a fixed
 * random seed and optional heal packs or grenades, selects endless mode and a pattern, then starts
 * the scene named after that pattern. Do splits multi-line commands so each line reaches the host
 * on its own. Values that should outlive a run are asserted again after Game.Restart. State shared
 * between tests, such as a config row or the static Voice flags, is put back in finally blocks.
 */
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

// J18 and J21-J25 (endless battle, healing, grenade, death/revive/failure, pause, endless result),
// then PlayerControl's heal, grenade and revive rules.
public class EndlessTests
{
    /// <summary>
    /// Each string presses the horizontal axis and then releases it to 0, so one Do call gives
    /// exactly one press; Left spends a heal pack (J21) and Right throws a grenade (J22).
    /// </summary>
    const string Left = "axis Horizontal -1\naxis Horizontal 0", Right = "axis Horizontal 1\naxis Horizontal 0";

    // An endless scene entered as wuJin enters it: endless mode and the chosen pattern set.
    static Host Endless(PatternType pattern, int heals = 0, int grenades = 0)
    {
        Game.NewProfile();
        // The fixed seed keeps spawns, drops and damage repeatable, so the exact scores and HP
        // ranges below hold.
        Random.InitState(18);
        // Items are added only for positive counts; a count of 0 leaves the fresh profile with
        // none.
        if (heals > 0) PlayerDB.Ins.AddItem(Def.hpID, heals);
        if (grenades > 0) PlayerDB.Ins.AddItem(Def.shoulei, grenades);
        PlayerDB.Ins.selectedMode = GameMode.Endless;
        PlayerDB.Ins.SelectedPattern = pattern;
        // The scene name is the enum member's name, so PatternType.VR starts the scene "VR".
        return new Host().Start(pattern.ToString());
    }

    static Host Do(Host host, params string[] commands)
    {
        // A command may hold several lines joined by '\n', as Left and Right do; the host is
        // returned for chaining.
        foreach (var c in commands) foreach (var line in c.Split('\n')) host.Do(line);
        return host;
    }

    /// <summary>
    /// Gathers every Character below every scene root, in root and hierarchy order; later tests
    /// rely on that order when they index [0] and [1].
    /// </summary>
    static Character[] Monsters() { return Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Character>()).ToArray(); }
    // An object by "name/path below it", the name being the first active object so named.
    static GameObject Get(string path)
    {
        // Splitting with a count of 2 keeps everything after the first slash as one relative path
        // for transform.Find; with no slash, the named object itself is returned.
        var parts = path.Split(new[] { '/' }, 2);
        var go = Host.Find(parts[0]);
        // A missing root or a missing child both give null, so Shown reports false instead of
        // throwing.
        var t = go != null && parts.Length > 1 ? go.transform.Find(parts[1]) : go != null ? go.transform : null;
        return t != null ? t.gameObject : null;
    }
    static string Label(string path) { return Get(path).GetComponent<UILabel>().text; }
    static bool Shown(string path) { var go = Get(path); return go != null && go.activeInHierarchy; }
    static int Hp { get { return PlayerControl.Ins.HP; } }

    [Fact]
    public void J18_EndlessVrAndArFromTheMenuWavesAndQuit()
    {
        // "click 1" picks the first pattern in the endless menu, the VR scene.
        var host = Game.Fresh().Play("click start", "click endless", "wait 1", "click 1", "wait 0.5");
        // Each smoke effect must sit exactly on one of EnemyCreat's child spawn points.
        var spawns = Host.Find("EnemyCreat").transform.Cast<Transform>().Select(t => t.position).ToList();
        var smoke = Engine.Roots().Where(r => r.name == "yan(Clone)").Select(r => r.transform.position).ToList();
        Assert.Equal(2, smoke.Count);
        Assert.All(smoke, p => Assert.Contains(p, spawns));
        Assert.Equal(new[] { "zombie", "zombie" }, Monsters().Select(m => m.name));
        Assert.Equal("1", Label("zhanDouView/wave"));
        // Two headshots clear wave 1; a score of 20 after two zombies means 10 points each.
        host.Play("aim zombie/model/Bip001 Head", "button OK", "wait 0.5", "aim zombie/model/Bip001 Head", "button OK", "wait 0.5");
        Assert.Equal("2", Label("zhanDouView/wave"));
        Assert.Equal("20", Label("zhanDouView/score"));
        Assert.Equal(new[] { "zombieDog", "zombieFly" }, Monsters().Select(m => m.name).OrderBy(n => n));

        // C asks; cancel plays on, OK goes back to the main menu.
        host.Play("button C", "wait 0.1");
        Assert.Equal("是否退出游戏", Label("tip"));
        // The quit prompt freezes the game by setting timeScale to 0 until it is answered.
        Assert.Equal(0, Time.timeScale);
        host.Play("click cancedouble", "wait 0.5");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("okcance"));
        host.Play("button C", "wait 0.1", "click okdouble", "wait 1");
        Assert.Contains("endless \"无尽模式\"", host.Show("mainView"));

        // AR: the camera streams into the scene's texture and monsters come on a ring round the player.
        host.Play("click endless", "wait 1", "click 2", "wait 0.5");
        var tex = Get("AR/camera").GetComponent<UITexture>().mainTexture as WebCamTexture;
        Assert.True(tex != null && tex.isPlaying);
        var player = PlayerControl.Ins.transform.position;
        Assert.Equal(2, Monsters().Length);
        foreach (var m in Monsters())
        {
            // The allowed band is the 25–45 m ring widened by 7.1 m on each side, and monsters
            // stand at the player's height.
            Assert.InRange(Vector3.Distance(m.transform.position, player), 25f - 7.1f, 45f + 7.1f);
            Assert.Equal(player.y, m.transform.position.y);
        }
        Assert.Equal("1", Label("zhanDouView/wave"));
        host.Play("button C", "wait 0.1", "click okdouble", "wait 1");
        // Leaving the AR scene must stop the webcam stream it started.
        Assert.False(tex.isPlaying);
        Assert.NotNull(Host.Find("mainView"));

        // Three waves: a wave killed after 20 s leaves the next wave its own 25 s.
        var row = Config.GetInfo<endlessMode>("1");
        // The config row is edited in place and is shared by later tests, so the finally block
        // restores its old value.
        row.monsterID = "1001_1_3";
        try
        {
            // The first wave is killed at about 22 s; after another 5.6 s the test expects exactly
            // one monster.
            Do(Endless(PatternType.VR), "wait 22", "aim zombie/model/Bip001 Head", "button OK", "wait 0.6", "wait 5");
            Assert.Single(Monsters());
        }
        finally { row.monsterID = "1001_2_1"; }
    }

    [Fact]
    public void J21_HealingByLeftAndTheHealButton()
    {
        // After 20 s the player has taken damage but is still alive, and HP is at most 1200, so a
        // 300-point pack fits below the cap.
        var host = Endless(PatternType.VR, heals: 2).Play("wait 20");
        int hp = Hp;
        Assert.InRange(hp, 1, 1200);
        Do(host, Left);
        Assert.Equal(hp + 300, Hp);
        // The counter falls from 2 to 1, and the cooldown mark appears on the heal button.
        Assert.Equal("1", Label("zhanDouView/heal/num"));
        Assert.True(Shown("zhanDouView/heal/CD"));
        // The cooldown refuses a second pack.
        hp = Hp;
        Do(host, Left);
        Assert.Equal(hp, Hp);
        Assert.Equal(1, PlayerDB.Ins.GetItem(Def.hpID));
        // Waiting 5.2 s passes the 5 s cooldown, so the mark is hidden again.
        host.Play("wait 5.2");
        Assert.False(Shown("zhanDouView/heal/CD"));
        // Within a pack of the maximum, the pack fills HP up to it and no further.
        Assert.InRange(Hp, 1201, 1499);
        host.Play("click heal");
        Assert.Equal(PlayerControl.HPMax, Hp);
        Assert.Equal("0", Label("zhanDouView/heal/num"));
        // After a restart the spent packs stay spent.
        Game.Restart();
        Assert.Equal(0, PlayerDB.Ins.GetItem(Def.hpID));
    }

    [Fact]
    public void J22_GrenadeByRightAndTheGrenadeButton()
    {
        // Thrown at a zombie 14 m ahead, far beyond the blast's 6 m round the player.
        var host = Do(Endless(PatternType.VR, grenades: 2), "wait 4", "aim zombie/model/Bip001 Head", Right);
        Assert.Equal("1", Label("zhanDouView/grenade/num"));
        Assert.True(Shown("zhanDouView/grenade/CD"));
        Assert.Equal(1, PlayerDB.Ins.GetItem(Def.shoulei));
        Assert.Equal(2, Monsters().Length);
        // The grenade is still in flight at 0.9 s and has exploded by 1.1 s, so the kill falls
        // between the two checks.
        host.Play("wait 0.9");
        Assert.Equal(2, Monsters().Length);
        host.Play("wait 0.2");
        // It flew, fell to the floor and blew up there, killing the zombie it was thrown at.
        Assert.Equal("10", Label("zhanDouView/score"));
        Assert.Single(Monsters());
        var blast = Host.Find("baozha(Clone)").transform.position;
        // The blast lands 10–13 m from the player, well beyond its own 6 m reach, and at floor
        // height (y = 0, to 2 decimal places).
        Assert.InRange(Vector3.Distance(blast, PlayerControl.Ins.transform.position), 10f, 13f);
        Assert.Equal(0f, blast.y, 2);
        host.Play("wait 0.5");
        // The thrown grenade object is gone within 0.5 s of the blast.
        Assert.DoesNotContain(Engine.Roots(), r => r.name == "shoulei(Clone)");
        // Still cooling down: RIGHT throws nothing.
        Do(host, Right);
        Assert.Equal(1, PlayerDB.Ins.GetItem(Def.shoulei));
        // After the 5 s cooldown the on-screen grenade button throws the last one.
        host.Play("wait 5", "click grenade");
        Assert.Equal("0", Label("zhanDouView/grenade/num"));
        Assert.NotNull(Host.Find("shoulei(Clone)"));
        Game.Restart();
        Assert.Equal(0, PlayerDB.Ins.GetItem(Def.shoulei));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void J23_LevelDamageDeathReviveAndFailure(bool stronger)
    {
        Game.NewProfile();
        Random.InitState(23);
        // Level mode at index 0 loads the scene "Level1".
        PlayerDB.Ins.selectedMode = GameMode.Pass;
        PlayerDB.Ins.currentGuankaIndex = 0;
        var host = new Host().Start("Level1").Play("wait 12");
        Assert.InRange(Hp, 1, PlayerControl.HPMax - 1);
        // The HP bar's fill follows HP, so any damage leaves it below 1.
        Assert.True(Get("zhanDouView/hp").GetComponent<UI2DSprite>().fillAmount < 1);
        host.Play("wait 60");
        Assert.Equal(0, Hp);
        Assert.False(PlayerControl.Ins.gameObject.activeSelf);
        Assert.Contains(Engine.Roots(), r => r.name == "dieBody(Clone)");
        // The first revive costs 20 diamonds.
        Assert.Equal("20", Label("DieView/box/relive/zuanShi"));
        host.Play("click relive");
        // A revive restores HP to 1800, which is 1500 raised by a fifth.
        Assert.Equal(1800, Hp);
        // 300 starting diamonds minus the 20 paid leaves 280.
        Assert.Equal(280, PlayerDB.Ins.Diamonds);
        Assert.True(Shown("zhanDouView"));
        Assert.DoesNotContain(Engine.Roots(), r => r.name == "dieBody(Clone)");
        host.Play("wait 60");
        // The second death doubles the price to 40.
        Assert.Equal("40", Label("DieView/box/relive/zuanShi"));
        host.Play("click exit", "wait 0.5");
        Assert.Contains("Stronger \"变强\"", host.Show("fail"));
        if (stronger)
        {
            host.Play("click Stronger", "wait 1");
            Assert.NotNull(Host.Find("ViewManager/gunShop"));
        }
        else
        {
            // Without a click the fail view stays up for at least 2 s, and by 3.5 s the
            // breakthrough view has replaced it.
            host.Play("wait 2");
            Assert.True(Shown("fail"));
            host.Play("wait 1.5");
            Assert.NotNull(Host.Find("ViewManager/breakthrough"));
        }
        Game.Restart();
        // Diamonds spent on the revive stay spent after a restart.
        Assert.Equal(280, PlayerDB.Ins.Diamonds);
    }

    [Fact]
    public void J24_PauseSwitchesResumeAndMenu()
    {
        try
        {
            var host = Endless(PatternType.VR).Play("wait 3");
            // Counts the delegates on two InputEvent events before pausing; the same count after
            // resuming shows that pause and resume neither add nor drop handlers.
            int handlers = InputEvent.Ins.AmmoNum.GetInvocationList().Length + InputEvent.Ins.InView.GetInvocationList().Length;
            host.Play("click pause");
            Assert.Equal(0, Time.timeScale);
            var pausedPos = Monsters()[0].transform.position;
            host.Play("wait 1");
            // With timeScale at 0, a monster does not move during a 1 s wait.
            Assert.Equal(pausedPos, Monsters()[0].transform.position);
            // Each click toggles one setting; jinZhi is the off mark that appears beside each
            // switched-off setting.
            host.Play("click shengYin", "click zhenDong", "click yinYue");
            Assert.Equal("PauseView\n  shengYin \"声音\"\n    jinZhi <>\n  zhenDong \"震动\"\n    jinZhi <>\n  yinYue \"音乐\"\n    jinZhi <>\n  resume \"继续\"\n  menu \"返回菜单\"\n",
                host.Show("PauseView").Replace("\r", ""));
            Assert.False(Voice.back || Voice.forward || PlayerDB.Ins.shake);
            host.Play("click shengYin", "click zhenDong", "click yinYue");
            Assert.True(Voice.back && Voice.forward && PlayerDB.Ins.shake);
            Assert.False(Shown("shengYin/jinZhi") || Shown("zhenDong/jinZhi") || Shown("yinYue/jinZhi"));
            host.Play("click resume", "wait 1");
            Assert.Equal(1, Time.timeScale);
            Assert.NotEqual(pausedPos, Monsters()[0].transform.position);
            Assert.True(Shown("zhanDouView") && !Shown("PauseView"));
            Assert.Equal(handlers, InputEvent.Ins.AmmoNum.GetInvocationList().Length + InputEvent.Ins.InView.GetInvocationList().Length);
            // a monster out of sight on the left raises the left arrow
            var m = Monsters()[0].gameObject;
            // Puts the monster 8 m to the player's left, out of view, before the visibility check
            // runs directly.
            m.transform.position = PlayerControl.Ins.transform.position - PlayerControl.Ins.transform.right * 8;
            InputEvent.Ins.InViewExqute(m);
            Assert.True(Shown("zhanDouView/leftArrow") && !Shown("zhanDouView/rightArrow"));
            host.Play("click pause", "click menu", "wait 1");
            // Leaving through the pause menu must set timeScale back to 1, or the wuJin menu would
            // stay frozen.
            Assert.Equal(1, Time.timeScale);
            Assert.Contains("1 \"VR模式\"", host.Show("wuJin"));
        }
        finally { Voice.back = Voice.forward = true; }
    }

    [Fact]
    public void J25_EndlessResultCreditsTheRunAndReturnsToWuJin()
    {
        // Two zombies, the dog and the boss are killed for 135 points; the flyer is left alive.
        var host = Endless(PatternType.VR).Play("wait 3",
            "aim zombie/model/Bip001 Head", "button OK", "wait 0.5", "aim zombie/model/Bip001 Head", "button OK", "wait 3",
            "aim zombieDog/model/Bip001 Head", "button OK", "wait 10", "aim zombieBoss/model/Bip001 Head", "button OK", "wait 0.5");
        var dead = ZombieDeadManager.Ins;
        Assert.Equal(135, dead.CurrentScore);
        // Gold and diamond drops are random within ranges, so the exact amounts are captured here.
        int gold = dead.CurrentGold, dia = dead.CurrentDia;
        Assert.InRange(gold, 5, 20);
        Assert.InRange(dia, 2, 4);
        // The flyer is left to finish the player.
        host.Play("wait 60", "click exit", "wait 0.1");
        Assert.Equal("135", Label("FightResult/score"));
        Assert.Equal(gold + "", Label("FightResult/gold"));
        Assert.Equal("2", Label("FightResult/waveNum"));
        Assert.True(Shown("FightResult/items/1") && !Shown("FightResult/items/0"));
        Assert.All(Get("FightResult/items/1").GetComponentsInChildren<UILabel>(), l => Assert.Equal("1", l.text));
        // Gold is credited when the result shows: 50000 at the start plus the run's gold.
        Assert.Equal(50000 + gold, PlayerDB.Ins.Gold);
        host.Play("click ok", "wait 1");
        Assert.Contains("2 \"AR模式\"", host.Show("wuJin"));
        Game.Restart();
        Assert.Equal(50000 + gold, PlayerDB.Ins.Gold);
        // The run's diamonds, one heal pack and one grenade are still in the profile after a
        // restart.
        Assert.Equal(300 + dia, PlayerDB.Ins.Diamonds);
        Assert.Equal(1, PlayerDB.Ins.GetItem(Def.hpID));
        Assert.Equal(1, PlayerDB.Ins.GetItem(Def.shoulei));
    }

    // PlayerControl.AddHP: a pack is spent only when there is one and HP is below the maximum.
    [Theory]
    [InlineData(0, 1000, 1000, 0)]
    [InlineData(2, PlayerControl.HPMax, PlayerControl.HPMax, 2)]
    [InlineData(2, 1000, 1300, 1)]
    public void HealNeedsAPackAndLostHp(int packs, int hp, int hpAfter, int packsAfter)
    {
        Endless(PatternType.VR, heals: packs).Play("wait 0.5");
        PlayerControl.Ins.HP = hp;
        PlayerControl.Ins.AddHP();
        Assert.Equal(hpAfter, Hp);
        Assert.Equal(packsAfter, PlayerDB.Ins.GetItem(Def.hpID));
        // UsedAddHp counts only the packs actually spent.
        Assert.Equal(packs - packsAfter, ZombieDeadManager.Ins.tjjudge.UsedAddHp);
    }

    // PlayerControl.ThrowShouLei needs a grenade; Grenade.CheckTarget hurts what lies within 6 m and
    // shows particle[1] when it finds nothing but itself.
    [Fact]
    public void GrenadeNeedsOneAndHurtsOnlyWithinReach()
    {
        var host = Endless(PatternType.VR).Play("wait 0.5");
        // With no grenades, the throw creates nothing and UsedShouLei stays 0.
        PlayerControl.Ins.ThrowShouLei();
        Assert.DoesNotContain(Engine.Roots(), r => r.name == "shoulei(Clone)");
        Assert.Equal(0, ZombieDeadManager.Ins.tjjudge.UsedShouLie);

        var alone = Grenade.Create();
        // At 50 m height nothing else is within 6 m, so only the smoke effect (yanwu) appears and
        // there is no blast (baozha).
        alone.transform.position = new Vector3(0, 50, 0);
        alone.CheckTarget();
        Assert.NotNull(Host.Find("yanwu(Clone)"));
        Assert.Null(Host.Find("baozha(Clone)"));

        var near = Monsters()[0];
        var far = Monsters()[1];
        var g = Grenade.Create();
        // The grenade is placed 5.5 m from the near monster on the side away from the far one, so
        // the near monster is inside 6 m and the far one is more than 5.5 m away.
        g.transform.position = near.transform.position + (near.transform.position - far.transform.position).normalized * 5.5f;
        g.CheckTarget();
        host.Play("wait 0.1");
        // A destroyed Unity object compares equal to null, so the near monster converts to false.
        Assert.False(near);
        Assert.Equal(far.monsterdata.maxHP, far.monsterdata.currentHp);
        Assert.Equal(10, ZombieDeadManager.Ins.CurrentScore);
        Assert.NotNull(Host.Find("baozha(Clone)"));
    }

    // DieView: each paid revive doubles the price (20, 40, 80) and raises the HP cap by a fifth;
    // too few diamonds says so, refunds and leaves the player dead.
    [Fact]
    public void ReviveCostsDoubleEachTimeAndNeedsTheDiamonds()
    {
        var host = Endless(PatternType.VR).Play("wait 0.5");
        PlayerDB.Ins.Diamonds = 139;
        var enemy = Monsters()[0].gameObject;
        // Each step is {diamonds after, HP after}: 139−20 = 119 with 1800 HP; 119−40 = 79 with
        // 1800×1.2 = 2160 HP; the 80 price is more than 79, so diamonds stay 79 and the player
        // stays dead.
        foreach (var step in new[] { new[] { 119, 1800 }, new[] { 79, 2160 }, new[] { 79, 0 } })
        {
            // Damage equal to current HP kills the player exactly.
            PlayerControl.Ins.ApplyDamage(Hp, enemy);
            host.Play("wait 0.2", "click relive");
            Assert.Equal(step[0], PlayerDB.Ins.Diamonds);
            Assert.Equal(step[1], Hp);
            Assert.Equal(step[1] > 0, PlayerControl.Ins.gameObject.activeSelf);
        }
        Assert.Equal("80", Label("DieView/box/relive/zuanShi"));
        Assert.Equal("抱歉！您的钻石不足，购买失败！", Label("tip"));
    }
}
