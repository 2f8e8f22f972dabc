/*
 * Calls the game's shared parts directly, the way menu and gameplay code would: config tables, the
 * saved profile, ColorARCore marker sampling, NetServer against a local ConfigServer, resource and
 * XML helpers, analytics events and small scene components. Each test sets up with Game.Fresh or
 * Game.NewProfile and builds what it needs from new GameObjects. Time moves forward through
 * host.Play waits or the Until polling loop. Persistence is checked by calling Game.Restart and
 * reading PlayerDB again, while the network test waits on real-time replies and the host log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ARServer;
using Play;
using UnityEngine;
using Xunit;

// J27-J33: the parts other code calls (Config, PlayerDB, ColorARCore, NetServer, UIUtil/XMLTookit,
// Umeng analytics, the small components), called as that code would, in the host's scenes.
public class PartsTests
{
    /// <summary>
    /// Target type for the XMLTookit tests; its public fields match the name and size elements of
    /// the test XML.
    /// </summary>
    public class Marker
    {
        public string name;
        public int size;
    }

    // Runs frames until done (network answers come in real time), at most 10 s.
    static void Until(Host host, Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        // Each pass runs one host frame and sleeps 5 ms so real-time replies can arrive; if the 10
        // s cap is hit, the final assert reports the host log.
        while (!done() && clock.Elapsed.TotalSeconds < 10) { host.Frame(); Thread.Sleep(5); }
        Assert.True(done(), "timed out; log:\n" + host.Log);
    }

    /// <summary>
    /// Builds a one-pair query in the form ConfigServer.PathFor takes, so Q("id", "1") stands for
    /// id=1.
    /// </summary>
    static KeyValuePair<string, string>[] Q(string name, string value)
    {
        return new[] { new KeyValuePair<string, string>(name, value) };
    }

    [Fact]
    public void J27_Config_reads_the_shipped_tables()
    {
        Game.NewProfile();
        // The dictionary and list forms of the gun table must have the same size, and GetInfo must
        // return the very instance held in the dictionary.
        var guns = Config.GetTableByDic<gun>();
        Assert.Equal(guns.Count, Config.GetTable<gun>().Count);
        Assert.Equal("武士刀", Config.GetInfo<gun>("10021").name);
        Assert.Same(guns["10021"], Config.GetInfo<gun>("10021"));
        Assert.Equal(27, Config.GetTable<pass>().Count);
        Assert.Equal("Level1", Config.GetInfo<pass>("1").map);
        Assert.Equal(3, Config.GetTable<chapter>().Count);
    }

    [Theory]
    [InlineData("0")]
    [InlineData("")]
    [InlineData("10004")]
    public void Config_unknown_id_gives_null(string id)
    {
        // Empty, zero and absent ids give null instead of throwing; 10004 is not an id in either
        // table.
        Assert.Null(Config.GetInfo<gun>(id));
        Assert.Null(Config.GetInfo<pass>(id));
    }

    [Fact]
    public void J28_profile_is_seeded_on_first_start_and_read_back_on_the_next()
    {
        // Clicking start on a fresh profile seeds it with 300 diamonds, 50000 gold and six guns in
        // this order.
        var host = Game.Fresh().Play("click start");
        var db = PlayerDB.Ins;
        Assert.Equal(300, db.Diamonds);
        Assert.Equal(50000, db.Gold);
        Assert.Equal(new[] { 10021, 10001, 10101, 10121, 10161, 10041 }, db.GetweapSotreList().Select(g => g.weapID));
        Assert.Contains("num \"6\"", host.Show("ViewManager/mainView/gunShop"));

        // The flags are asserted straight after the calls with no frames run, so each callback
        // must fire before its call returns.
        bool upgraded = false, paid = false;
        db.UpWeap(10001, (ok, id) => upgraded = ok && id == 10002);   // the pistol's upgrade costs 1000 gold
        db.EquipWeap(10161);                                          // the rifle replaces it as type 1
        db.AddItem(Def.hpID, 2);
        db.CastDiamonds(20, ok => paid = ok);
        Assert.True(upgraded && paid);

        // A new host on VRUI reads the saved profile back: 50000-1000 = 49000 gold and 300-20 =
        // 280 diamonds, and 10002 now sits in 10001's place in the list.
        Game.Restart();
        host = new Host().Start("VRUI").Play("click start");
        db = PlayerDB.Ins;
        Assert.Equal(49000, db.Gold);
        Assert.Equal(280, db.Diamonds);
        Assert.Equal(2, db.GetItem(Def.hpID));
        Assert.Equal(new[] { 10021, 10002, 10101, 10121, 10161, 10041 }, db.GetweapSotreList().Select(g => g.weapID));
        // Equipping 10161 unequipped the upgraded 10002, which leaves one equipped gun per type.
        Assert.Equal(new[] { 10021, 10101, 10161 }, db.GetweapSotreList().Where(g => g.eqump).Select(g => g.weapID));
        Assert.Contains("num \"2\"", host.Show("ViewManager/mainView/power/blood"));
    }

    [Fact]
    public void J29_ColorARCore_waits_for_the_marker_in_view_then_samples_it()
    {
        var host = Game.Fresh();
        var eye = Camera.main;
        var ar = ColorARCore.Ins;
        ar.SetVideoCamera(eye);
        ar.SetMarkerSize(new Vector2(4, 2));
        ar.interval = 0.5f;
        // Maps a point one unit below the eye at camera-space (x, z) into world space; a negative
        // z is behind the camera.
        Func<float, float, Vector3> at = (x, z) => eye.transform.TransformPoint(new Vector3(x, -1, z));
        ar.SetTextureArea(at(-2, -4), at(2, -4), at(2, -2), at(-2, -2));   // behind the head
        Texture2D got = null;
        // The callback fires only once all four corners are in view; until then got stays null
        // however long the test waits.
        ar.ExcuteAsync(t => got = t);
        host.Play("wait 1");
        Assert.Null(got);
        ar.SetTextureArea(at(-0.5f, 1.5f), at(0.5f, 1.5f), at(0.5f, 3.5f), at(-0.5f, 3.5f));   // near corners below the bottom edge
        host.Play("wait 0.3");
        Assert.Null(got);

        ar.SetTextureArea(at(-2, 4), at(2, 4), at(2, 6), at(-2, 6));       // turned into view
        host.Play("wait 0.3");
        Assert.NotNull(got);
        // With a marker size of 4x2, the sample delivered here is 8 by 4 pixels.
        Assert.Equal(8, got.width);
        Assert.Equal(4, got.height);
        // Sampling must leave the camera's targetTexture cleared afterwards.
        Assert.Null(eye.targetTexture);
    }

    [Theory]
    [InlineData(0f, 0f, true)]
    [InlineData(0f, -10f, false)]    // a corner behind the camera
    [InlineData(-30f, -10f, false)]  // a corner left of the view
    [InlineData(0.5f, -4f, false)]   // a corner above the top edge, though below the screen's width
    public void ColorARCore_needs_all_four_corners_in_view(float dx, float dy, bool inView)
    {
        Game.Fresh();
        var cam = new GameObject("cam").AddComponent<Camera>();
        var ar = ColorARCore.Ins;
        ar.SetVideoCamera(cam);
        // The first three corners form a 2x2 square five units ahead, and only the fourth corner
        // is shifted, by dx in x and dy in z.
        ar.SetTextureArea(new Vector3(-1, -1, 5), new Vector3(1, -1, 5), new Vector3(1, 1, 5), new Vector3(-1 + dx, 1, 5 + dy));
        Assert.Equal(inView, ar.CheckPosition());
    }

    [Fact]
    public void ColorARCore_samples_the_marker_grid_row_by_row()
    {
        Game.Fresh();
        // A camera 10 units up and pitched 90 degrees down sees the ground with +x to the right of
        // its frame and +z at the top.
        var cam = new GameObject("arCam").AddComponent<Camera>();   // looking down on the marker
        cam.transform.position = new Vector3(0, 10, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        cam.targetTexture = new RenderTexture(64, 64, 0);           // screen points in a 64x64 frame
        // The filmed frame: red bottom-left, green bottom-right, blue top-left, white top-right.
        var frame = new Texture2D(64, 64, TextureFormat.RGB24, false);
        for (int y = 0; y < 64; y++)
            for (int x = 0; x < 64; x++)
                frame.SetPixel(x, y, y < 32 ? (x < 32 ? Color.red : Color.green) : (x < 32 ? Color.blue : Color.white));
        var ar = ColorARCore.Ins;
        ar.SetVideoCamera(cam);
        ar.SetMarkerSize(new Vector2(4, 4));
        // Ground rows with negative z project into the lower half of the frame and columns with
        // negative x into the left half. For example, row 3, column 0 reads expect[(3/2)*4+0] =
        // expect[4], which is blue.
        var grid = ar.ExtractTexture(frame, new Vector3(-1.5f, 0, -1.5f));   // 4x4 points on the ground round the centre
        Assert.Equal(4, grid.width);
        var expect = new[] { Color.red, Color.red, Color.green, Color.green, Color.blue, Color.blue, Color.white, Color.white };
        for (int row = 0; row < 4; row++)
            for (int col = 0; col < 4; col++)
                Assert.Equal(expect[(row / 2) * 4 + col], grid.GetPixel(col, row));
    }

    [Fact]
    public void J30_NetServer_fetches_from_the_AR_server_stand_in_at_the_set_address()
    {
        // A GUID folder per run keeps each run's served files apart from those of earlier runs.
        var folder = Path.Combine(Path.GetTempPath(), "parts-ar", Guid.NewGuid().ToString("N"));
        var requests = new List<string>();
        using (var server = new ConfigServer(0, folder))
        {
            // Request lines are added under a lock because the server can log from another thread
            // while the test reads the list.
            server.Log = line => { lock (requests) requests.Add(line); };
            Directory.CreateDirectory(Path.Combine(folder, NetInterface.GetARConfig));
            // Plants the reply for GetARConfig with id=1 at the path the server serves it from.
            File.WriteAllText(server.PathFor(NetInterface.GetARConfig, Q("id", "1")), "{\"marker\":\"zombie\"}");
            var host = Game.Fresh();
            // The webAddr preference points NetServer at this local server.
            PlayerPrefs.SetString("webAddr", server.Address);
            var net = NetServer.Ins;
            string text = null, posted = null, file = null, sent = null;
            byte[] bytes = null;
            AssetBundle bundle = null;
            net.GetTextFromNet(NetInterface.GetARConfig, NetServer.GetNetParam(new { id = 1 }), t => text = t);
            var model = new byte[] { 1, 2, 3, 250 };
            net.GetTextFromNet(NetInterface.Getmodel, NetServer.GetNetParam(new { name = "zom", data = model }, NetServer.Method.post), t => posted = t);
            net.GetTextFromNet(NetInterface.GetARConfig, NetServer.GetNetParam(new { data = model }), t => sent = t);   // bytes go in a form even for get
            Until(host, () => text != null && posted != null && sent != null);
            Assert.Equal("{\"marker\":\"zombie\"}", text);
            // The byte field sent with the get request was stored by the server under GetARConfig
            // as "_".
            Assert.Equal(model, File.ReadAllBytes(Path.Combine(folder, NetInterface.GetARConfig, "_")));

            var query = NetServer.GetNetParam(new { name = "zom" });
            // These fetches expect the model bytes posted earlier under the name zom.
            net.GetByteFromNet(NetInterface.Getmodel, query, b => bytes = b);
            net.GetFileFromNet(NetInterface.Getmodel, "zom.bytes", query, p => file = p);
            net.GetAssetFromNet(NetInterface.Getmodel, query, a => bundle = a);
            // A failing fetch with no error callback only logs Error: 404. Its success callback
            // must not run, which the final NotNull on text confirms.
            net.GetTextFromNet(NetInterface.GetMarker, query, t => text = null);
            var errors = new List<string>();   // a failed fetch reaches the error callback and nothing else
            net.GetTextFromNet(NetInterface.GetMarker, query, t => text = null, errors.Add);
            net.GetByteFromNet(NetInterface.GetMarker, query, b => errors.Add("bytes"), errors.Add);
            net.GetFileFromNet(NetInterface.GetMarker, "zom.bytes", query, p => errors.Add("file"), errors.Add);
            net.GetAssetFromNet(NetInterface.GetMarker, query, a => errors.Add("bundle"), errors.Add);
            Until(host, () => bytes != null && file != null && bundle != null && host.Log.Contains("Error: 404") && errors.Count == 4);
            Assert.All(errors, e => Assert.StartsWith("404", e));
            // The failed file fetch must not create a GetMarker folder under persistentDataPath.
            Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, NetInterface.GetMarker)));
            Assert.Equal(model, bytes);
            Assert.Equal(model, File.ReadAllBytes(file));
            // Downloaded files go under persistentDataPath in a lowercase getmodel folder, using
            // the file name that was asked for.
            Assert.Equal(Path.Combine(Application.persistentDataPath, "getmodel", "zom.bytes"), Path.GetFullPath(file));
            Assert.Equal(model, bundle.bytes);
            Assert.NotNull(text);
            // Each server log line gives the method, the path with its query, an arrow and the
            // status.
            Assert.Contains("GET /getmarker?name=zom -> 404 (", string.Join("\n", requests));
        }
    }

    [Fact]
    public void J31_UIUtil_and_XMLTookit()
    {
        var host = Game.Fresh();
        var root = GameObject.Find("ViewManager").transform;
        // A prefab loaded by resource path is parented to root at the local origin and keeps its
        // startView component.
        var view = UIUtil.AddChildFromRes("View/startView", root);
        Assert.Same(root, view.transform.parent);
        Assert.Equal(Vector3.zero, view.transform.localPosition);
        Assert.NotNull(view.GetComponent<startView>());
        // A missing resource gives null and logs its path instead of throwing.
        Assert.Null(UIUtil.AddChildFromRes("View/none", root));
        Assert.Contains("路径下面不存在这个物体：View/none", host.Log);
        Assert.Equal("body", UIUtil.GetAudioClipFromRes("FPSVoice/hitSound/body").name);
        Assert.Null(UIUtil.GetAudioClipFromRes("music/UIswitch/none"));

        // Capturing must reset both the camera's target texture and the active render texture to
        // null.
        var shot = UIUtil.CaptureCamera(Camera.main, new Rect(0, 0, 64, 32));
        Assert.Equal(64, shot.width);
        Assert.Equal(32, shot.height);
        Assert.Null(Camera.main.targetTexture);
        Assert.Null(RenderTexture.active);

        var xml = "<?xml version=\"1.0\"?><Marker><name>zombie</name><size>4</size></Marker>";
        var path = Path.Combine(Application.persistentDataPath, "marker.xml");
        File.WriteAllText(path, xml);
        // Both the file and the string entry points deserialize into Marker.
        Assert.Equal(4, XMLTookit.Serialization<Marker>(path).size);
        Assert.Equal("zombie", XMLTookit.SerializationFromXML<Marker>(xml).name);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void XMLTookit_refuses_a_DTD(bool fromFile)
    {
        Game.NewProfile();
        var xml = "<?xml version=\"1.0\"?><!DOCTYPE Marker [<!ENTITY e \"zombie\">]><Marker><name>&e;</name></Marker>";
        var path = Path.Combine(Application.persistentDataPath, "dtd.xml");
        File.WriteAllText(path, xml);
        Exception e = Record.Exception(() => { if (fromFile) XMLTookit.Serialization<Marker>(path); else XMLTookit.SerializationFromXML<Marker>(xml); });
        while (e != null && !(e is System.Xml.XmlException)) e = e.InnerException;
        Assert.NotNull(e);
        Assert.Contains("DTD", e.Message);
    }

    [Fact]
    public void J32_analytics_reports_resume_pause_quit_and_Example_levels()
    {
        // The event list is static, so it is cleared first to keep events from earlier tests out
        // of the exact order checked below.
        Umeng.Analytics.Events.Clear();
        var host = Game.Fresh();
        // Pausing and then resuming adds onPause and onResume after the startup onResume.
        Engine.Broadcast("OnApplicationPause", true);
        Engine.Broadcast("OnApplicationPause", false);
        new GameObject("Example").AddComponent<Example>();
        // A script runs with its output discarded; its gui steps press Example's level buttons,
        // and the run ends with onKillProcess.
        host.Run(new StringReader("wait 0.1\ngui StartLevel\ngui FinishLevel\n"), TextWriter.Null);
        var events = Umeng.Analytics.Events.Select(e => e.Split(' ')[0]).ToArray();
        Assert.Equal(new[] { "onResume", "onPause", "onResume", "StartWithAppKeyAndChannelId", "SetLogEnabled", "StartLevel", "FinishLevel", "onKillProcess" }, events);
        Assert.Contains("StartWithAppKeyAndChannelId app key App Store", Umeng.Analytics.Events);
        Assert.Contains("Umeng: StartLevel your level name", host.Log);
        Assert.Contains("Umeng: FinishLevel your level name", host.Log);
    }

    [Fact]
    public void J33_small_components()
    {
        var host = Game.Fresh();
        var eye = Camera.main;
        var shaker = new GameObject("shaker").AddComponent<CameraShake>();
        var coder = new GameObject("coder").AddComponent<GunCode>();
        var role = new GameObject("role");
        role.transform.position = eye.transform.position + new Vector3(0, 0, 5);
        var test = new GameObject("test").AddComponent<Test>();
        test.roleItem = role;
        test.mainCamera = eye;
        // The shake leaves the camera rotated for a moment; after the one-second wait it is back
        // at identity.
        host.Play("gui shake", "wait 0.3");
        Assert.NotEqual(Quaternion.identity, shaker.transform.localRotation);
        Input.JoystickNames = new[] { "Gamepad", "" };
        host.Play("wait 1", "key W", "button OK");
        Assert.Equal(Quaternion.identity, shaker.transform.localRotation);
        Assert.Contains("Error: W        119", host.Log);
        Assert.Contains("********************ok******************", host.Log);
        // With role five units straight ahead, Test reports it in view, in front and at an angle
        // of 270.0.
        Assert.Contains("GUI label: 视野状态：是\n前后状态：前\n位置角度：270.0", host.Show());

        var view = new GameObject("viewport").AddComponent<UIViewport>();
        var topLeft = new GameObject("tl").transform;
        var bottomRight = new GameObject("br").transform;
        // The corners sit symmetrically at ±1, five units ahead, so the viewport rect is centred
        // on (0.5, 0.5).
        topLeft.position = eye.transform.TransformPoint(new Vector3(-1, 1, 5));
        bottomRight.position = eye.transform.TransformPoint(new Vector3(1, -1, 5));
        view.topLeft = topLeft;
        view.bottomRight = bottomRight;
        view.fullSize = 2;
        host.Play("wait 0.1");
        var rect = view.GetComponent<Camera>().rect;
        Assert.Equal(0.5f, rect.x + rect.width / 2, 3);
        Assert.Equal(0.5f, rect.y + rect.height / 2, 3);
        Assert.True(rect.width > 0 && rect.height > 0);
        // orthographicSize equals fullSize times the rect height, which is 2 * height here.
        Assert.Equal(2 * rect.height, view.GetComponent<Camera>().orthographicSize, 3);
        // Hiding one corner object disables the viewport camera.
        topLeft.gameObject.SetActive(false);
        host.Play("wait 0.1");
        Assert.False(view.GetComponent<Camera>().enabled);

        var follower = new GameObject("hud").AddComponent<UIFollowTarget>();
        follower.gameCamera = eye;
        follower.uiCamera = new GameObject("uiCam").AddComponent<Camera>();
        // setPos places the HUD object from the role's position; with this layout it lands at (0,
        // 0, 1.8).
        follower.setPos(role.transform);
        Assert.Equal(0f, Vector3.Distance(new Vector3(0, 0, 1.8f), follower.transform.position), 3);

        var gun = new GameObject("gun");
        var shell = new GameObject("shell");
        shell.AddComponent<Rigidbody>();
        var eject = shell.AddComponent<ShellEjection>();
        eject.playerObj = new GameObject("player");
        eject.gunObj = gun;
        eject.lerpShell = new GameObject("shellModel").transform;
        // Init parents the shell to the gun at once. By 0.1 s it spins, by 0.6 s it is detached,
        // and by 2.1 s both the shell and lerpShell are destroyed.
        eject.Init(1, 1, 2);
        Assert.Same(gun.transform, shell.transform.parent);
        host.Play("wait 0.1");
        Assert.NotEqual(Vector3.zero, shell.GetComponent<Rigidbody>().angularVelocity);
        host.Play("wait 0.5");
        Assert.Null(shell.transform.parent);
        host.Play("wait 1.5");
        // Unity's bool conversion gives false for a destroyed object, so these asserts check
        // destruction.
        Assert.False(shell);
        Assert.False(eject.lerpShell);

        int hp = 0, grenade = 0, ended = 0;
        float cd = 0;
        // The hp and shoulei handlers pack their two ints as c*100+m, so (3, 10) gives 310 and (1,
        // 5) gives 105; weapCD divides, giving 2.5/10 = 0.25.
        DataBind.Ins.hpCD += (c, m) => hp = c * 100 + m;
        DataBind.Ins.shouleiCD += (c, m) => grenade = c * 100 + m;
        DataBind.Ins.weapCD += (c, m) => cd = c / m;
        DataBind.Ins.weapCDEnd += () => ended++;
        DataBind.Ins.hpCDExqute(3, 10);
        DataBind.Ins.shouleiCDExqute(1, 5);
        DataBind.Ins.weapCDExqute(2.5f, 10f);
        DataBind.Ins.weapCDEndExqute();
        Assert.Equal(new[] { 310, 105, 1 }, new[] { hp, grenade, ended });
        Assert.Equal(0.25f, cd);
    }

    [Fact]
    public void MemPool_reuses_collected_objects_and_destroys_on_time()
    {
        var host = Game.Fresh();
        var pool = MemPool.ins;
        var shell = pool.CreateEnemy(Vector3.one, Quaternion.identity, MemPool.PoolType.shellcase);
        // Each pooled object carries a DBField that names its pool type.
        Assert.Equal("shellcase", shell.GetComponent<DBField>().type);
        Assert.True(shell.activeSelf);
        // Collect deactivates the object, and the next create of that type hands back the same
        // instance, active again.
        pool.Collect(shell);
        Assert.False(shell.activeSelf);
        Assert.Same(shell, pool.CreateEnemy(MemPool.PoolType.shellcase));
        Assert.True(shell.activeSelf);
        var blood = pool.Create("blood", Vector3.zero, Quaternion.identity, Vector3.one);
        pool.Collect(blood);
        Assert.Same(blood, pool.Create("blood", Vector3.one, Quaternion.identity, Vector3.one));
        Assert.True(blood.activeSelf);
        // While the collected object is back in use, another request builds a new one.
        var other = pool.CreateEnemy(MemPool.PoolType.shellcase);
        Assert.NotSame(shell, other);

        // CollectAndDestory destroys after its delay, so the object is alive at 0.9 s and gone by
        // 1.1 s.
        pool.CollectAndDestory(other, 1f);
        host.Play("wait 0.9");
        Assert.True(other);
        host.Play("wait 0.2");
        Assert.False(other);
        // An unknown pool name gives null and logs the name.
        Assert.Null(pool.Create("nothing", Vector3.zero, Quaternion.identity, Vector3.one));
        Assert.Contains("对象池中没有这个物体：nothing", host.Log);
    }
}
