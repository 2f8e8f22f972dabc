/*
 * Static helpers that weapon code calls for shooting, effects and damage. Hit detection casts from
 * PlayerControl's eye camera or eye transform and hands each result to caller-supplied callbacks,
 * and AttackCheck also reports every ray to the level's hit-rate tracker. Muzzle and MuzzleFadeOut
 * share a muzzle color passed by ref: Muzzle sets a fresh alpha on each shot, and MuzzleFadeOut
 * lowers it frame by frame. Spawned shells, fire and flares come from MemPool, and AppyAttack
 * packs an AttackArgs and sends it up the hit object's hierarchy as BeAttack.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 武器使用Util
/// </summary>
public static class WeapUtil
{
    public static void PlayAllParticle(this GameObject particle, bool play)
    {
        // Collects particle systems on this object and its children, then applies the same play
        // state to each.
        ParticleSystem[] all= particle.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < all.Length; i++)
        {
            PlayParticle(all[i],play);
        }
    }
    /// <summary>
    /// Playing toggles both the GameObject's active state and emission; a negative startSzie keeps
    /// the current start size, while zero or more replaces it.
    /// </summary>
    public static void PlayParticle(ParticleSystem particle, bool play, float startSzie = -1)//-1保持默认值
    {
        if(!particle) 
            return;
        particle.gameObject.SetActive(play);
        particle.enableEmission = play;
        particle.startSize = (startSzie < 0) ? particle.startSize : startSzie;
    }
    public static void ParticleSmooth(ParticleSystem particle, float target, float speed)
    {
        // The system shuts off only when both the target and the current size are at or below
        // zero; otherwise startSize moves one SmoothDamp step toward target, with smoothing time
        // Time.deltaTime * speed, so a larger speed gives a slower approach.
        float currV = particle.startSize;
        if(target <= 0 && currV <= 0)
        {
            particle.enableEmission = false;
            particle.gameObject.SetActive(false);
            return;
        }
        float velocity = 0;
        particle.startSize = Mathf.SmoothDamp(currV, target, ref velocity, Time.deltaTime * speed);
    }
    public static float PlayAnim(Animation anim, string animName, float animSpeed)
    {
        AnimationState currAnim = anim[animName];
        currAnim.speed = animSpeed;
        anim.Rewind(animName); //播放动画用CrossFade，会有点延时，导致AnimationState刚播放的时候权重为0，影响动画效果
        anim.CrossFade(animName, 0.35f, PlayMode.StopAll);
        // Real play time at this speed, e.g. a 1.4 s clip at speed 2 returns 0.7.
        return currAnim.length / animSpeed;
    }

    //换弹时卡弹夹
    public static bool CheckTime(float startTime,float maxTime)
    {
        // Each call refreshes the on-screen countdown from the time elapsed since startTime, with
        // the remainder clamped at zero.
        float time = Time.time - startTime;
        float restTime = Mathf.Max(0, maxTime - time);
        // Adds the remaining seconds to a fixed midnight base so "mm:ss.ff" can format them; 75.5
        // s left shows as 01:15.50.
        System.DateTime dt = System.DateTime.Parse("1970-01-01 00:00:00").AddSeconds(restTime);
        InputEvent.Ins.AmmoNumExqute(dt.ToString("mm:ss.ff"),string.Empty);
        var timeUp = time > maxTime;
        // Once elapsed time exceeds maxTime, this and every later call re-enables weapon
        // switching, raises ChangeWeapExqute(0) and returns true.
        if(timeUp)
        {
            PlayerControl.Ins.AllowChangeWeap = true;
            InputEvent.Ins.ChangeWeapExqute(0);
        }
        return timeUp;

    }
    //抛弹壳
    public static IEnumerator SpawnShell(Transform shellEjectPosition, ShellSet data)
    {
        // This is a coroutine; a delay of zero or less spawns the shell in the same frame.
        if (data.shellEjectDelay > 0)
        {
            yield return new WaitForSeconds(data.shellEjectDelay);
        }
        GameObject shell = MemPool.ins.CreateEnemy(shellEjectPosition.position,shellEjectPosition.transform.rotation,MemPool.PoolType.shellcase, null);
        shell.transform.localScale = data.shellScale;
        // Random spread per axis in the eject point's local space: side 0.7–1.1 × shellSide, up
        // 0.6–1.1 × shellUp, forward 0.4–0.6 × shellForward.
        Vector3 shellEjectDirection = new Vector3(data.shellSide * 0.7f + data.shellSide * 0.4f * Random.value,data.shellUp * 0.6f + data.shellUp * 0.5f * Random.value,data.shellForward * 0.4f + data.shellForward * 0.2f * Random.value);
        Rigidbody shellRigdbody = shell.GetComponent<Rigidbody>();
        if (shellRigdbody)
        {
            // Turned into world space and applied as an impulse scaled by shellForce; a shell with
            // no Rigidbody is placed but not thrown.
            shellRigdbody.AddForce(shellEjectPosition.TransformDirection(shellEjectDirection) * data.shellForce,ForceMode.Impulse);
        }
    }
    //枪口火焰
    public static void Muzzle(Transform muzzleFlash,ref Color muzzleFlashColor,Light light)
    {
        if (light)
        {
            light.enabled = true;
            light.intensity = 8;
        }
        // Alpha is picked per shot in 0.4–0.5, and the caller's color keeps that value for
        // MuzzleFadeOut to lower.
        muzzleFlashColor.a = Random.Range(0.4f,0.5f);
        Renderer render = muzzleFlash.GetComponent<Renderer>();
        // Renderer.material gives this renderer its own material instance, so the tint affects
        // only this flash.
        render.material.SetColor("_TintColor", muzzleFlashColor);
        muzzleFlash.localRotation = Quaternion.AngleAxis(Random.value * 360,Vector3.forward); //让枪口焰在Z轴方向随机转动
        render.enabled = true;
    }
    /// <summary>
    /// Called each frame after Muzzle: the flash alpha drops by muzzleFlashReduction per second,
    /// and the renderer is hidden once alpha is zero or less; the light starts at intensity 8 from
    /// Muzzle, so at the default rate of 6.5 it reaches zero after about 1.23 s.
    /// </summary>
    public static void MuzzleFadeOut(Transform muzzleFlash, ref Color muzzleFlashColor, float muzzleFlashReduction, Light muzzleLight,float muzzleLightReduction = 6.5f)
    {
        if(muzzleFlash && muzzleFlash.GetComponent<Renderer>().enabled)
        {
            if (muzzleFlashColor.a > 0)
            {
                muzzleFlashColor.a -= muzzleFlashReduction * Time.deltaTime;
            }
            else
            {
                muzzleFlash.GetComponent<Renderer>().enabled = false;
            }
        }
        //灯光消失
        if (muzzleLight)
        {
            if (muzzleLight.enabled)
            {
                if (muzzleLight.intensity > 0)
                {
                    muzzleLight.intensity -= muzzleLightReduction * Time.deltaTime;
                }
            }
            else
            {
                muzzleLight.enabled = false;
            }
        }
    }
    /// <summary>
    /// X and y are uniform in [-accuracy, accuracy] against a fixed forward z of 1, so accuracy is
    /// spread per unit of distance and 0 gives the exact camera forward; the vector is not
    /// normalized.
    /// </summary>
    public static Vector3 AttackDirection(float accuracy)
    {
        float x = (1 - 2 * Random.value) * accuracy;
        float y = (1 - 2 * Random.value) * accuracy;
        float z = 1;
        return PlayerControl.Ins.eyeCamera.transform.TransformDirection(new Vector3(x, y, z));
    }
	public static void AttackCheck(float accuracy, float AttackRange, System.Action<RaycastHit> attackTarget, System.Action noTarget, int attackTimes = 1,int layer = 768)
    {
        // A range of 0 means 5000 units.
        AttackRange = (AttackRange == 0) ? 5000 : AttackRange;
        RaycastHit hit;
        // Each of the attackTimes rays gets its own random spread, and every ray, hit or miss,
        // goes to the hit-rate tracker before the callback.
        for(int i = 0; i < attackTimes; i++)
        {
            Vector3 dir = AttackDirection(accuracy);
            bool hitSomething = Physics.Raycast(PlayerControl.Ins.eyeCamera.transform.position, dir, out hit, AttackRange, layer);
            ZombieDeadManager.Ins.tjjudge.HitRate(hit);
            if (hitSomething)
            {
                if(attackTarget != null)attackTarget(hit);
            }
            else
            {
                if(noTarget != null)noTarget();
            }
        }
    }

    public static void AttackCheckRange(float attackRange,float radius,int attackNum, System.Action<RaycastHit> attackTarget, int layer = 256)
    {
        Vector3 capsuleStart = PlayerControl.Ins.eyeTran.position;
        Vector3 capsuleEnd = PlayerControl.Ins.eyeTran.position + PlayerControl.Ins.eyeTran.forward;
        // Sweeps a capsule that runs from the eye to one unit ahead, along eyeTran.forward, for
        // attackRange; at most attackNum hits are passed on, in array order.
        RaycastHit[] all = Physics.CapsuleCastAll(capsuleStart, capsuleEnd, radius,PlayerControl.Ins.eyeTran.forward, attackRange,layer);
        int hitCount = all.Length < attackNum ? all.Length : attackNum;
        for(int i = 0; i < hitCount; i++)
        {
            if (attackTarget != null) attackTarget(all[i]);
        }

    }

    public static void AttackCheckKnife(float attackRange, System.Action<RaycastHit> attackTarget, System.Action noTarget,int layer = 768)
    {
        Vector3 dir = AttackDirection(0);
        RaycastHit hit;
        // A sphere with the player's CharacterController radius is swept along the exact camera
        // forward, so a close target a little off-centre still counts.
        if(Physics.SphereCast(PlayerControl.Ins.eyeCamera.transform.position,PlayerControl.Ins.GetComponent<CharacterController>().radius,dir,out hit,attackRange,layer))
        {
            if (attackTarget != null) attackTarget(hit);
        }
        else
        {
            if (noTarget != null) noTarget();
        }
    }

    /// <summary>
    /// 着火效果--喷火UnNormal
    /// </summary>
    public static void ApplyFireEffect(RaycastHit hit)
    {
        // A target that already has a child named fire03 gets no second fire; the new object is
        // renamed to match this lookup, then given back to MemPool after 4 s.
        Transform existingFire = hit.transform.FindChild("fire03");
        if (existingFire) return;
        GameObject fire = MemPool.ins.Create("fire03", hit.transform.localPosition, hit.transform.localRotation, Vector3.one, hit.transform);
        fire.name = "fire03";

        MemPool.ins.CollectAndDestory(fire, 4f);

    }
    /// <summary>
    /// 闪光灯效果--狙击步枪UnNormal
    /// </summary>
    public static void ApplyFlare(RaycastHit hit,gun gundata)
    {
        GameObject flare = MemPool.ins.Create("sniper_flare", hit.transform.localPosition, hit.transform.localRotation, Vector3.one, hit.transform);
        flare.name = "sniper_flare";
        // The flare is parented to the target and then moved to the exact hit point before its
        // particles play; it is collected after 1 s.
        flare.transform.position = hit.point;
        WeapUtil.PlayAllParticle(flare, true);
        MemPool.ins.CollectAndDestory(flare, 1f);
    }
    /// <summary>
    /// 武器击中敌人的effect特效--喷火UnNormal
    /// </summary>
    /// <param name="hit"></param>
    /// <param name="gundata"></param>
    public static void AppyAttackEffect(RaycastHit hit,gun gundata)
    {
        // Effects are chosen by the current weapon's name: one name gets the knife effect, a
        // second gets none, and all others get a surface effect and a sound by gun ID.
        if(PlayerControl.Ins.currentWeap.name == "武士刀")
        {
            EffectManager.Ins.KnifeEffect(hit);
        }
        else if(PlayerControl.Ins.currentWeap.name != "火焰喷射器")
        {
            EffectManager.Ins.DifferentEffect(hit);
            EffectManager.Ins.DifferentSound(hit, gundata.ID);
        }
        
    }
    /// <summary>
    /// 给目标造成伤害--火箭筒UnNormal
    /// </summary>
    /// <param name="target"></param>
    public static void AppyAttack(RaycastHit hit,int damageVluae,AttackType atype,DamageType damageType)
    {
        AttackArgs attack = new AttackArgs();
        attack.hit = hit;
        attack.attackDir = (hit.point - PlayerControl.Ins.eyeTran.position).normalized;
        // Scaled by PlayerDB.Ins.Increase and truncated, e.g. 25 × 1.3 = 32.5 becomes 32.
        attack.damageValue = (int)(damageVluae * PlayerDB.Ins.Increase);
        attack.posName = hit.transform.name;
        attack.attackType = atype;
        attack.damageType = damageType;
        attack.attackPoint = hit.point;
        attack.src = hit.transform;
        // The hit object or any of its parents may handle BeAttack; having no receiver is not an
        // error.
        hit.transform.SendMessageUpwards("BeAttack", attack,SendMessageOptions.DontRequireReceiver);
    }
    public static void AppyDamage(GameObject target,int damageValue,DamageType damageType,AttackType at)
    {

    }
}
/// <summary>
/// Payload for BeAttack: src and posName come from the hit transform, and attackDir points from the
/// eye to the hit point.
/// </summary>
public class AttackArgs
{
    public Transform src;
    public RaycastHit hit;
    public int damageValue;
    public Vector3 attackDir;
    public string posName;
    public AttackType attackType;
    public DamageType damageType;
    public Vector3 attackPoint;
}

/// <summary>
/// 抛弹壳数据，把数据卸载Prefab上，怕重复，公共出来
/// </summary>
[System.Serializable]
public class ShellSet
{
    /// <summary>
    /// Per-weapon shell ejection settings; the side, up and forward factors scale the random spread
    /// in SpawnShell.
    /// </summary>
    public float shellEjectDelay = 0.01f;//射击后多久抛出弹壳
    public Vector3 shellScale = Vector3.one;
    public float shellForce = 0.2f;//弹壳抛出力度
    public float shellSide = 1;
    public float shellUp = 0.75f;
    public float shellForward = 0.1f;
}
