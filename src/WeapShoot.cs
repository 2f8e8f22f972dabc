/*
 * A magazine gun fired shot by shot. Each AttackStart spends one ammo, flashes the muzzle,
 * raycasts with growing spread, ejects a shell and emits a tracer. AttackEnd reloads once the
 * magazine is empty, and releasing fire resets the spread.
 */
using UnityEngine;

public class WeapShoot : WeapAdv
{

	#region  池

	public Transform shellEjectPos;
	public ShellSet shellset;

	public AudioClip reloadSnd;



	public Transform muzzleFlash;
    [System.NonSerialized]
    public ParticleEmitter tracer;
    public Light muzzleLight;

	float accuracy;
	Color muzzleColor = Color.white;

	float increse = 0.005f;


	#endregion

	protected override void Init(int id)
	{
		weapdata = new WeapData(id);
		fireAnimSpeed = weapdata.data.attackSpeed;

		tracer = PlayerControl.Ins.GetComponent<WeapEffect>().Tracer.GetComponent<ParticleEmitter>();
	}


    


	protected override void ReadyEnd()
	{
		// Refills only an empty magazine, so partly used ammo is kept when the weapon is readied
		// again.
		if (weapdata.CurrentAmmo <= 0)
		{
            
            
			weapdata.CurrentAmmo = weapdata.data.cartridge;
            
		}
	}

	protected override float ReloadStart()
	{
		float time = WeapUtil.PlayAnim(anim, "Reload", ReloadSpeed);
		otherfx.PlayOneShot(reloadSnd);
		return time;
	}

	protected override void ReloadEnd()
	{
		weapdata.CurrentAmmo = weapdata.data.cartridge;
	}

	protected override void Attack(bool attack)
	{

		if (attack && readyComplete)
		{
			Attack();
		}
		else {
			// Spread resets whenever attack is released or ready has not completed.
			accuracy = 0;
		}

        WeapUtil.MuzzleFadeOut(muzzleFlash, ref muzzleColor, 6.5f, muzzleLight);
	}

	//开火动作
	protected override float AttackStart()
	{
        
		float time = WeapUtil.PlayAnim(anim, "Fire", fireAnimSpeed);
		otherfx.volume = 1f;

        otherfx.pitch = 1f;
        

		// The volume argument is 0.3 divided by the 1 just set, so 0.3.
		Voice.PlayOneShot(otherfx, fireSnd, 0.3f / otherfx.volume, voiceType.forward);
		weapdata.CurrentAmmo--;

		WeapUtil.Muzzle(muzzleFlash, ref muzzleColor, muzzleLight);
		// Spread grows by 0.005 per shot up to 0.04, so the eighth consecutive shot reaches the
		// cap.
		accuracy = Mathf.Clamp(accuracy + increse, 0, 0.04f);
		WeapUtil.AttackCheck(accuracy, 5000, AttackTarget, NoTarget,1,1<<8|1<<9);

        StartCoroutine(WeapUtil.SpawnShell(shellEjectPos, shellset));

		return time;
	}

	protected override void AttackEnd()
	{
		if (weapdata.CurrentAmmo <= 0)
		{
			Reload();
		}

	}

	public void AttackTarget(RaycastHit hit)
	{
		var tracerDir = hit.point - muzzleFlash.position;
		tracer.transform.position = muzzleFlash.position + muzzleFlash.forward * 0.5f;
		tracer.transform.rotation = Quaternion.FromToRotation(Vector3.forward, tracerDir);
		tracer.Emit();

		

        EffectManager.Ins.DifferentEffect(hit);

        EffectManager.Ins.DifferentSound(hit, weapdata.data.ID);

		DamageType type;
		int damage;

		weapdata.Damage(out damage, out type);


		WeapUtil.AppyAttack(hit, damage, AttackType.shoot, type);
		// Damage is applied through both AppyAttack and AppyDamage, after the hit effect and sound
		// chosen by EffectManager.
		WeapUtil.AppyDamage(hit.transform.gameObject, damage, type, AttackType.shoot);
        

	}

	public void NoTarget()
	{
		var tracerDir = PlayerControl.Ins.eyeTran.position + PlayerControl.Ins.eyeTran.transform.forward * 5000f - muzzleFlash.position;
		tracer.transform.position = muzzleFlash.position + muzzleFlash.forward * 0.5f;
		tracer.transform.rotation = Quaternion.FromToRotation(Vector3.forward, tracerDir);
		tracer.Emit();
	}

}
