/*
 * A flamethrower built on WeapAdv. While fire is held it loops its sound, shakes the model, grows
 * the fire and smoke particles and applies area damage at intervals; on release it fades them back
 * down. The enter flag marks the first frame of each hold and each release, so the start and stop
 * effects run once per change. Attack(bool) advances volume, particle size and the damage timer on
 * each call, so it is meant to be called every frame.
 */
using UnityEngine;
using DG.Tweening;

public class FlamerWeap:WeapAdv {
    /// <summary>
    /// 火特效
    /// </summary>
    public ParticleSystem fireParticle;
    /// <summary>
    /// 烟特效
    /// </summary>
    public ParticleSystem smokeParticle;

    protected AnimationState fireAnim;
    protected float startTime;
    protected float waitFire;
    /// <summary>
    /// True while not firing; cleared on the first firing frame and set again on the first idle
    /// frame.
    /// </summary>
    bool enter = true;
    protected override void Init(int id)
    {
        // The clip's AnimationState is cached so its playback speed can be switched between firing
        // and stopping.
        fireAnim = anim["Fire"];
        weapdata = new WeapData(id);
    }

    protected override void ResetState()
    {
        base.ResetState();
        startTime = Time.time;
        enter = true;
    }

    protected override void Attack(bool attack)
    {
        if (attack && readyComplete)
        {
            if (enter)
            {
                // A small negative speed plays the Fire clip slowly backwards while the flame is
                // held.
                fireAnim.speed = -0.05f;
                anim.Play("Fire");
                soundfx.clip = fireSnd;
                soundfx.loop = true;
                soundfx.volume = 1f;
                soundfx.Play();
                transform.DOGoto(0, false);
                // Running tweens on the transform are killed before the looping shake starts, so
                // shakes do not stack.
                transform.DOKill();
                transform.DOShakePosition(0.1f, 0.01f, 90, 90, false).SetLoops(-1, LoopType.Yoyo);
                WeapUtil.PlayParticle(fireParticle, true, 2);
                WeapUtil.PlayParticle(smokeParticle, true, 2);
                enter = false;
            }

            // velocity is a new local on every call, so SmoothDamp keeps no speed between frames.
            float velocity = 0;
            soundfx.volume = Mathf.SmoothDamp(soundfx.volume, 1, ref velocity, Time.deltaTime * 50);
            if (soundfx.volume < 0.3)
            {
                soundfx.Stop();
            }
            // Damage starts only after the fire particles grow past size 5, which gives a short
            // ramp-up before the first hit.
            if (fireParticle.startSize > 5f)
            {
                if (waitFire <= 0)
                {
                    anim.Play("Fire");
                    WeapUtil.AttackCheckRange(13f, weapdata.data.attackRange, 6, AttackTarget, 256);
                    // waitFire counts down by frame time, so hits repeat every fireAnimSpeed
                    // seconds while the flame stays large.
                    waitFire = fireAnimSpeed;
                }
                waitFire -= Time.deltaTime;
            }
            WeapUtil.ParticleSmooth(fireParticle, 10, 10);
            WeapUtil.ParticleSmooth(smokeParticle, 5.2f, 10);
        }
        else
        {
            if (!enter)
            {
                enter = true;
                fireAnim.speed = 1;
                anim.Play("Fire");
                transform.DOGoto(0, false);
            }

            // Clearing the timer lets the next hold hit as soon as the flame is large enough
            // again.
            waitFire = 0;
            float velocity = 0;
            soundfx.loop = false;
            soundfx.volume = Mathf.SmoothDamp(soundfx.volume, 0, ref velocity, Time.deltaTime);
            WeapUtil.ParticleSmooth(fireParticle, 0, 5);
            WeapUtil.ParticleSmooth(smokeParticle, 0, 5);
        }
        // Once the weapon is ready this runs on every call, firing or not, with the time it was
        // readied and the configured time value.
        if (readyComplete)
            WeapUtil.CheckTime(startTime, weapdata.data.time);
    }

    private void AttackTarget(RaycastHit hit)
    {
        int damage;
        DamageType type;
        // Each hit rolls its own damage and crit, so targets caught in one sweep can take
        // different amounts.
        weapdata.Damage(out damage, out type);
        WeapUtil.AppyAttack(hit, damage, AttackType.shoot, type);
        WeapUtil.ApplyFireEffect(hit);
    }

}
