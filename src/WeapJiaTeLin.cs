/*
 * A spin-up weapon: while attack is held after ready, the Fire animation speed eases toward 1.5
 * and the looping sound fades up. Shots begin only once the speed reaches 1. On release, speed and
 * volume ease back toward zero. Each shot raycasts with spread taken from stabilization and sends
 * the shared tracer toward the hit, or toward a far point on a miss.
 */
using UnityEngine;

public class WeapJiaTeLin : FlamerWeap 
{

	public Transform muzzleFlash;
	public Color muzzleColor = Color.white;

    public Light muzzleLight;



	float rotSpeed = 0.6f;
	float fireAnimSpeedMax = 1.5f;


	float fireWait = 15f;
	float fireStopSpeed = 1f;

	float fireStop = 15;


    Color muzzleFlashColor = Color.clear;

    public ParticleEmitter tracer;

	float waitTime;

	bool fireEnter;

	float attackWait;

	float volume;

	protected override void Init(int id)
	{
		weapdata = new WeapData(id);

		// Fetches the same WeapEffect tracer emitter that WeapShoot uses.
		tracer = PlayerControl.Ins.GetComponent<WeapEffect>().Tracer.GetComponent<ParticleEmitter>();
	}

	bool startEnter;

	protected override void Attack(bool attack)
	{

		if (attack && readyComplete)
		{

			if (startEnter == false)
			{
				startEnter = true;
				// Starts from the volume left by the last spin-down, so a quick re-press continues
				// at that level.
				soundfx.volume = volume;
				soundfx.clip = fireSnd;
				soundfx.loop = true;
				soundfx.Play();
			}


            


			float damp = 0;
			soundfx.volume = Mathf.SmoothDamp(soundfx.volume, 1f, ref damp, Time.deltaTime * 2f);

			var anistate = anim["Fire"];


			float animSpeed = Mathf.Lerp(anistate.speed, fireAnimSpeedMax, Time.deltaTime * rotSpeed);
			anistate.speed = animSpeed;


			if (waitTime <= 0)
			{
				anim.Rewind("Fire");
				anim.CrossFade("Fire", 0.35f);
				waitTime = 1;
			}


			// Whenever waitTime runs out, the Fire clip is restarted with a cross-fade. It drains
			// at 15 times the speed per second, so at speed 1.5 the clip restarts about every
			// 0.044 s.
			waitTime -= Time.deltaTime * fireWait * animSpeed;
			fireEnter = true;



			// No shots while spinning up; the speed eases toward 1.5 at rate deltaTime × 0.6, so
			// crossing 1 takes a noticeable hold.
			if (anistate.speed >= 1)
			{

				if (attackWait <= 0)
				{

					WeapUtil.Muzzle(muzzleFlash, ref muzzleColor, muzzleLight);


					float inaccuracy = weapdata.data.stabilization * 0.01f;
					WeapUtil.AttackCheck(inaccuracy, 5000, AttackTarget, NoTarget, 1, 1 << 8 | 1 << 9);

					// The shot interval in seconds is the fireAnimSpeed field inherited from
					// WeapAdv.
					attackWait = fireAnimSpeed;
				}

				attackWait -= Time.deltaTime;
			}
		}
		else
		{

			if (fireEnter)
			{
				var anistate = anim["Fire"];

				float animSpeed = Mathf.Lerp(anistate.speed, 0, Time.deltaTime * fireStopSpeed);

				anistate.speed = animSpeed;

				if (waitTime <= 0)
				{
					anim.Rewind("Fire");
					anim.CrossFade("Fire", 0.35f);
					waitTime = 1;
				}

				float damp = 0;
				volume = Mathf.SmoothDamp(soundfx.volume, 0f, ref damp, Time.deltaTime);
				soundfx.volume = volume;


				waitTime -= Time.deltaTime * fireStop * animSpeed;
			}


			// Reset on release, so the next press restarts the loop sound and shoots as soon as
			// the speed is back at 1.
			startEnter = false;
			soundfx.loop = false;
			attackWait = 0;



		}

        WeapUtil.MuzzleFadeOut(muzzleFlash, ref muzzleColor, 6.5f, muzzleLight);


		if (readyComplete)
		{
			WeapUtil.CheckTime(startTime, weapdata.data.time);
		}
	}



	public void AttackTarget(RaycastHit hit)
	{

		var tracerDir = hit.point - muzzleFlash.position;
		tracer.transform.position = muzzleFlash.position + muzzleFlash.forward * 0.5f;
		tracer.transform.rotation = Quaternion.FromToRotation(Vector3.forward, tracerDir);
		tracer.Emit();
        

		DamageType type;
		int damage;

		weapdata.Damage(out damage, out type);


		WeapUtil.AppyAttack(hit, damage, AttackType.shoot, type);
		// Damage goes through both AppyAttack and AppyDamage, then ApplyFlare with the weapon
		// data.
		WeapUtil.AppyDamage(hit.transform.gameObject, damage, type, AttackType.shoot);

		WeapUtil.ApplyFlare(hit, weapdata.data);
	}

	public void NoTarget()
	{
		// With no hit, the tracer aims at the point 5000 units ahead of the eye.
		var tracerDir = PlayerControl.Ins.eyeTran.position + PlayerControl.Ins.eyeTran.transform.forward * 5000f - muzzleFlash.position;
		tracer.transform.position = muzzleFlash.position + muzzleFlash.forward * 0.5f;
		tracer.transform.rotation = Quaternion.FromToRotation(Vector3.forward, tracerDir);
		tracer.Emit();
	}
}
