/*
 * Builds the battle scenes: a level map named by any pass row, or the endless VR and AR scenes.
 * Any other name returns with built left false, so Scenes.Build reports it as an unknown scene.
 * Each battle scene gets the weapon-carrying player rig and the shared Game, EffectManager, Spawn
 * and Floor objects. Level maps then add an EnemySpawn with GuankaManager, while VR and AR add an
 * EnemyCreat.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Play
{
    // The battle scenes: each level map of pass.map, and the endless scenes VR and AR.
    public static partial class Scenes
    {
        static partial void Battle(string name, ref bool built)
        {
            bool level = false;
            // The loop does not stop at a match; any row whose map equals name marks the scene as
            // a level.
            foreach (var p in Config.GetTable<pass>()) if (p.map == name) level = true;
            if (!level && name != "VR" && name != "AR") return;
            BattleRig();
            BattleObjects();
            if (level)
            {
                var spawn = Obj("EnemySpawn");
                Add<EnemySpawn>(spawn);
                Add<GuankaManager>(spawn);
            }
            else
            {
                var creat = Add<EnemyCreat>(Obj("EnemyCreat"));
                if (name == "VR")
                    for (int i = 0; i < 4; i++)
                    {
                        // VR places four spawn points under EnemyCreat on a circle of radius 20
                        // round the origin, a quarter turn apart: i=0 gives (0, 0, 20) and i=1
                        // gives angle π/2 and (20, 0, 0).
                        float a = i * Mathf.PI / 2;
                        Obj("point" + i, creat.transform).transform.position = new Vector3(20 * Mathf.Sin(a), 0, 20 * Mathf.Cos(a));
                    }
                else
                {
                    var ar = Obj("AR");
                    // AR's ARTest is given the UITexture on its camera child.
                    Add<ARTest>(ar).uitex = Add<UITexture>(Obj("camera", ar.transform));
                }
            }
            built = true;
        }

        // The player for battle: the menu rig plus weapons, their tracer, body and fallen body.
        static PlayerControl BattleRig()
        {
            var pc = Rig();
            var player = pc.gameObject;
            // The menu rig's eye is raised to 1.6 units above the player's origin.
            pc.eyeTran.localPosition = new Vector3(0, 1.6f, 0);
            Add<WeapControl>(player);
            var tracer = Obj("Tracer", player.transform);
            Add<ParticleEmitter>(tracer);
            Add<WeapEffect>(player).Tracer = tracer;
            Add<CharacterController>(player).radius = 0.3f;
            // The fallen body is built with its Rigidbody but left inactive, and is only handed to
            // PlayerControl as dieBody.
            var body = Obj("dieBody", player.transform);
            Add<Rigidbody>(body);
            body.SetActive(false);
            pc.dieBody = body;
            Add<Look>(player);
            return pc;
        }

        static void BattleObjects()
        {
            // No view prefabs are passed, so the ViewManager gets only its two AudioSources and an
            // empty initial view name.
            Views("");
            var game = Obj("Game");
            Add<InputEvent>(game);
            Add<DataBind>(game);
            Add<MemPool>(game);
            Add<ZombieDeadManager>(game);
            Add<PlayerDie>(game);
            Add<zhanDouViewXinShouYinDao>(game);
            var fx = Obj("EffectManager");
            Add<EffectManager>(fx).audSound = Add<AudioSource>(fx);
            var spawn = Obj("Spawn");
            var sound = Add<ZombieSound>(spawn);
            sound.ac = new AudioClip[2];
            sound.bgm = new AudioClip[1];
            var floor = Obj("Floor");
            // The floor is a 400 by 400 box, one unit thick, on the layer named floor; its centre
            // at y = -0.5 puts its top face at y = 0.
            floor.layer = LayerMask.NameToLayer("floor");
            floor.transform.position = new Vector3(0, -0.5f, 0);
            Add<BoxCollider>(floor).size = new Vector3(400, 1, 400);
        }
    }
}
