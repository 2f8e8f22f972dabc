using System;
using System.Collections.Generic;
using UnityEngine;

namespace Play
{
    // The scenes Unity would load, built from the project's classes and shipped prefabs.
    // Roots are built inactive and woken together at the end, as a loaded scene wakes.
    public static partial class Scenes
    {
        public const string GazeMenu = "GazeMenu";
        static readonly List<GameObject> building = new List<GameObject>();

        public static void Build(string name)
        {
            bool built = false;
            if (name == "VRUI") { Menu(); built = true; }
            else if (name == "loading") { Loading(); built = true; }
            else if (name == GazeMenu) { Gaze(); built = true; }
            else Battle(name, ref built);
            if (!built) throw new ArgumentException("no scene " + name);
            var roots = building.ToArray();
            building.Clear();
            foreach (var r in roots) r.SetActive(true);
        }

        // The level maps, VR and AR (BattleScenes.cs) and the gaze menu (GazeScene.cs).
        static partial void Battle(string name, ref bool built);
        static partial void Gaze();

        // A scene object: a root (woken with the scene) or a child of parent.
        public static GameObject Obj(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent == null) { go.SetActive(false); building.Add(go); }
            else { go.transform.SetParent(parent, false); }
            return go;
        }

        public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

        // An instance of a shipped prefab, placed in the scene under parent and named as given.
        public static GameObject Prefab(string path, Transform parent, string name = null)
        {
            var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path), parent);
            go.name = name ?? go.name.Replace("(Clone)", "");
            return go;
        }

        // The player's rig as the menu scenes hold it: eye camera, eyeTran and tipuiNode, no weapons.
        public static PlayerControl Rig()
        {
            var player = Obj("Player");
            var eye = Obj("eye", player.transform);
            var cam = Add<Camera>(eye);
            eye.tag = "MainCamera";
            var tip = Obj("tipuiNode", eye.transform);
            tip.transform.localPosition = new Vector3(0, 0, 3);
            var pc = Add<PlayerControl>(player);
            pc.eyeCamera = cam;
            pc.eyeTran = eye.transform;
            pc.tipuiNode = tip.transform;
            pc.weapNode = Obj("weapNode", eye.transform).transform;
            pc.audioPlay = new List<AudioSource> { Add<AudioSource>(player), Add<AudioSource>(player), Add<AudioSource>(player) };
            return pc;
        }

        public static ViewManager Views(string initView, params string[] views)
        {
            var vm = Obj("ViewManager");
            Add<AudioSource>(vm);
            Add<AudioSource>(vm);
            var m = Add<ViewManager>(vm);
            m.initViewName = initView;
            foreach (var v in views) Prefab("View/" + v, vm.transform, v);
            return m;
        }

        static void Menu()
        {
            Rig();
            // InputEvent turns the stick into presses before the views' Navigate reads them in the same frame.
            var game = Obj("Game");
            Add<InputEvent>(game);
            Views("startView", "startView", "mainView", "breakthrough", "shopView", "gunView", "gunShop", "gunUpgrades", "wuJin");
            Add<DataBind>(game);
            Add<MemPool>(game);
            Add<XinShouYinDao>(game);
            Add<UmengManager>(Obj("Umeng"));
        }

        static void Loading()
        {
            var root = Obj("loading");
            var slider = Add<UISlider>(Obj("progress", root.transform));
            Add<Loading>(root).sceneProgress = slider;
        }
    }
}
