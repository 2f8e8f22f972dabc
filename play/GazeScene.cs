/*
 * Builds the gaze menu scene from code: empty GvrMain and MojingMain head objects, the menu rig, a
 * disabled ViewManager, and a UIEnable root holding five clickable model labels with a hidden menu
 * for each. Models stand 6 units out and their menus 3 units out along the same angle, so each
 * menu sits between the player and its model. The weapon table, endless-mode label and view
 * switcher take other angles. PassMenu, ItemMenu, WeapMenu and ChangeView build each menu's
 * children and wire them into the fields of the components that drive them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Play
{
    // The gaze menu scene: the player stands at the middle, the models and their menus round him, a menu
    // in its model's direction (degrees from straight ahead). UIEnable measures the angle to a menu
    // up to 180 degrees the other way too, so the menus stand 36 degrees apart on that half circle;
    // EndlessClick and ChangeView stand 30 degrees from the Pass and Item menus.
    public static partial class Scenes
    {
        static partial void Gaze() { GazeParts.Build(); }

        static class GazeParts
        {
            public static void Build()
            {
                // These two heads are the paths Host.Aim turns: GvrMain/Head and
                // MojingMain/MojingVrHead.
                Obj("Head", Obj("GvrMain").transform);
                Obj("MojingVrHead", Obj("MojingMain").transform);
                Rig();
                // Only message boxes show here: ViewManager lends them its root (Awake) and opens no view.
                Views("").enabled = false;
                var game = Obj("Game");
                Add<InputEvent>(game);
                Add<MemPool>(game);

                var ui = Obj("UIEnable");
                var enable = Add<UIEnable>(ui);
                // Item1 names both the model and its menu, Item2 is the model label's text, and
                // Item3 is the angle in degrees that Place uses for both.
                var models = new[] { ("Pass", "关卡", 0), ("Item", "道具", 72), ("Zhu", "主武器", 144), ("Fu", "副武器", -144), ("Zhong", "重武器", -72) };
                foreach (var m in models) Add<ClickModel>(Place(Label(m.Item1, ui.transform, m.Item2).gameObject, m.Item3, 6));
                var menus = Obj("UI", ui.transform);
                enable.root = menus.transform;
                // Menus start inactive. The Find calls below look them up by these names, so a
                // menu's name must stay equal to its model's.
                foreach (var m in models) Place(Obj(m.Item1, menus.transform), m.Item3, 3).SetActive(false);
                PassMenu(menus.transform.Find("Pass"));
                ItemMenu(menus.transform.Find("Item"));
                // The weapon table stands at -108 degrees, halfway between Fu at -144 and Zhong at
                // -72.
                var table = Place(Obj("Table"), -108, 4);
                // Distinct keeps one child object per weapon name, even when the gun table has
                // several rows with that name.
                Add<WeapModelSelect>(table).gunModels = Config.GetTable<gun>().Select(g => g.name).Distinct()
                    .Select(n => Obj(n, table.transform)).ToList();
                WeapMenu(Add<ZhuMenu>(menus.transform.Find("Zhu").gameObject), 3);
                WeapMenu(Add<FuMenu>(menus.transform.Find("Fu").gameObject), 2);
                WeapMenu(Add<ZhongMenu>(menus.transform.Find("Zhong").gameObject), 3);

                // The parent is null, so this label becomes a scene root rather than a child of
                // UIEnable.
                Add<EndlessClick>(Place(Label("EndlessClick", null, "无尽模式").gameObject, 30, 6));
                ChangeView(Place(Obj("ChangeView"), 102, 4));
            }

            static GameObject Place(GameObject go, float angle, float distance)
            {
                // Rotates a forward offset about the vertical axis: angle 0 with distance 6 gives
                // (0, 0, 6), and angle 90 gives about (6, 0, 0). It sets localPosition, so for a
                // child the offset is relative to its parent.
                go.transform.localPosition = Quaternion.Euler(0, angle, 0) * new Vector3(0, 0, distance);
                return go;
            }

            static UILabel Label(string name, Transform parent, string text = "")
            {
                // With a null parent, Obj makes the label's object an inactive root that wakes
                // with the scene.
                var l = Add<UILabel>(Obj(name, parent));
                l.text = text;
                return l;
            }

            static UI2DSprite Sprite(string name, Transform parent) { return Add<UI2DSprite>(Obj(name, parent)); }

            /// <summary>
            /// Makes one empty-text label per name, in the order given; callers index the returned
            /// list by that order.
            /// </summary>
            static List<UILabel> Labels(Transform parent, params string[] names) { return names.Select(n => Label(n, parent)).ToList(); }

            static void PassMenu(Transform pass)
            {
                var levels = Obj("levels", pass);
                var des = Obj("des", pass);
                var gm = Add<GuankaMenu>(levels);
                gm.description = des;
                gm.starBlack = Resources.Load<Sprite>("UI/starBlack");
                gm.starWhite = Resources.Load<Sprite>("UI/starWhite");
                Label("zhangjie", levels.transform);
                var box = Obj("zhangjieBox", levels.transform);
                // Builds box18 and box27 under zhangjieBox, each holding a chest label named after
                // its star count with a light sprite under it.
                foreach (var n in new[] { "18", "27" })
                    Sprite("light", Label("chest", Obj("box" + n, box.transform).transform, n + "星宝箱").transform);
                var guanka = Obj("guanka", levels.transform);
                // Nine entries, level1 to level9. Each has a button label showing its number,
                // three star sprites, a hidden xuanzhong sprite, and baoXiang, lock and jiantou
                // labels.
                for (int i = 1; i <= 9; i++)
                {
                    var level = Obj("level" + i, guanka.transform);
                    var button = Label("guanka", level.transform, "第" + i + "关").transform;
                    var star = Obj("star", button).transform;
                    foreach (var n in new[] { "1", "2", "3" }) Sprite(n, star);
                    Sprite("xuanzhong", button).gameObject.SetActive(false);
                    Label("baoXiang", level.transform, "宝箱");
                    Label("lock", level.transform, "锁");
                    Label("jiantou", level.transform, "→");
                }
                var d = Add<SetGuankaDes>(des);
                d.guankaname = Label("name", des.transform);
                // The goal labels are passed in goal1, goal2, goal3 order.
                d.tiaojianList = Labels(des.transform, "goal1", "goal2", "goal3");
                Add<GameBegin>(Label("GameBegin", des.transform, "开始游戏").gameObject);
                var menu = Add<PassMenu>(pass.gameObject);
                menu.guanka = levels;
                menu.description = des;
                // Three chapter labels, chapter1 to chapter3, are made directly under the Pass
                // menu. Each SetZhangjie points at the same levels object, and PassMenu keeps the
                // three as zhangjiePre.
                menu.zhangjiePre = new[] { 1, 2, 3 }.Select(i =>
                {
                    var z = Add<SetZhangjie>(Label("chapter" + i, pass).gameObject);
                    z.guanka = levels;
                    return z.gameObject;
                }).ToArray();
            }

            static void ItemMenu(Transform item)
            {
                var menu = Add<ItemMenu>(item.gameObject);
                // Four slots, each with a cheng label and an iconBG holding nameSpr and icon
                // sprites, driven by SetItemData.
                menu.itemPre = new[] { 1, 2, 3, 4 }.Select(i =>
                {
                    var slot = Obj("slot" + i, item);
                    Label("cheng", slot.transform);
                    var bg = Obj("iconBG", slot.transform);
                    Sprite("nameSpr", bg.transform);
                    Sprite("icon", bg.transform);
                    Add<SetItemData>(slot);
                    return slot;
                }).ToArray();
                var note = Obj("notation", item);
                Add<Notation>(note);
                Label("GoldNum", note.transform);
                // The num and description labels are children of the notation's icon sprite, not
                // of the notation itself.
                Labels(Sprite("icon", note.transform).transform, "num", "description");
                Label("BuyBtn", note.transform);
                menu.notation = note;
            }

            static void WeapMenu(MonoBehaviour menu, int slots)
            {
                var t = menu.transform;
                // Slots are numbered from 1, so slots = 3 gives slot1, slot2 and slot3.
                var pre = Enumerable.Range(1, slots).Select(i =>
                {
                    var slot = Obj("slot" + i, t);
                    Labels(slot.transform, "starNum", "name");
                    Sprite("gun", slot.transform);
                    Add<SetWeapData>(slot);
                    return slot;
                }).ToArray();
                var note = Obj("weapnote", t);
                var w = Add<WeapNote>(note);
                var l = Labels(note.transform, "GoldNum", "level", "name", "damage", "nextDamage", "crit", "nextCrit");
                // The indexes follow the name order passed to Labels, from l[0] GoldNum to l[6]
                // nextCrit; reordering one list without the other miswires WeapNote.
                w.GoldNum = l[0]; w.level = l[1]; w.name = l[2]; w.damage = l[3]; w.nextDamage = l[4]; w.crit = l[5]; w.nextCrit = l[6];
                var stars = Obj("stars", note.transform).transform;
                w.stars = new[] { "1", "2", "3" }.Select(n => Sprite(n, stars).gameObject).ToArray();
                w.equip = Label("equip", note.transform, "装备").gameObject;
                w.equiping = Label("equiping", note.transform, "已装备").gameObject;
                w.upgrade = Label("upgrade", note.transform, "购买/升级").gameObject;
                // The price label is a child of the upgrade label.
                w.upPrice = Label("price", w.upgrade.transform);
                // ZhuMenu, FuMenu and ZhongMenu share these two fields but no type.
                menu.GetType().GetField("weapPre").SetValue(menu, pre);
                menu.GetType().GetField("notation").SetValue(menu, note);
            }

            static void ChangeView(GameObject root)
            {
                var cv = Add<ChangeView>(root);
                // Each view is a child of root with a TweenPosition that starts one unit below and
                // runs for half a second; only mainView starts active.
                System.Func<string, bool, TweenPosition> view = (name, shown) =>
                {
                    var go = Obj(name, root.transform);
                    go.SetActive(shown);
                    var tp = Add<TweenPosition>(go);
                    tp.from = new Vector3(0, -1, 0);
                    tp.duration = 0.5f;
                    return tp;
                };
                System.Action<TweenPosition, string, string, string> button = (tp, name, text, method) =>
                    Add<UIButton>(Label(name, tp.transform, text).gameObject).onClick.Add(new EventDelegate(cv, method));
                var main = view("mainView", true);
                var zhanDou = view("zhanDouView", false);
                var gun = view("gunView", false);
                var up = view("gunUpgrades", false);
                button(main, "wuJin", "无尽", "WuJinClick");
                button(main, "gun", "枪械", "Gun");
                button(zhanDou, "back", "返回", "zhanDouViewBack");
                button(gun, "back", "返回", "GunBack");
                button(gun, "upgrades", "升级", "GunUpgrades");
                button(up, "back", "返回", "GunUpgradesBack");
                // Each view's tween array holds only its own TweenPosition.
                cv.mainView = main.gameObject; cv.mainViewTP = new[] { main };
                cv.zhanDouView = zhanDou.gameObject; cv.zhanDouViewTP = new[] { zhanDou };
                cv.gunView = gun.gameObject; cv.gunViewTP = new[] { gun };
                cv.gunUpgrades = up.gameObject; cv.gunUpgradesTP = new[] { up };
            }
        }
    }
}
