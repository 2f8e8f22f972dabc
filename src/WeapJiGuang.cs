/*
 * A continuous-fire weapon driven by a held attack flag. The first held frame starts a looping
 * sound, plays Fire forward and shows lightSys. Each fireRate seconds of holding spends one ammo
 * on a straight ray check against layers 8 and 9. Releasing fire, or running out of ammo, stops
 * the sound and plays Fire backwards.
 */
using UnityEngine;

public class WeapJiGuang : WeapAdv 
{

	AnimationState animState;
	public GameObject lightSys;
	public float fireRate = 1; //攻击速度

	float fireRatesub;

	protected override void Init(int id)
	{
		animState = anim["Fire"];
		fireRate = weapdata.data.attackSpeed;
	}

	void Start()
	{
	}

	protected override void ReadyEnd()
	{
        
		if (weapdata.CurrentAmmo <= 0)
		{
			
			weapdata.CurrentAmmo = weapdata.data.cartridge;
		}
	}

	bool enter = true;


	protected override void Attack(bool attack)
	{

		if (ReadyState || ReloadState)
		{
			return;
		}

		if (attack)
		{
 
            
			if (enter)
			{
				otherfx.clip = fireSnd;
				otherfx.loop = true;
				Voice.Play(otherfx, voiceType.forward);

				animState.speed = 1;
				anim.Rewind("Fire");
				anim.Play("Fire");
 
				enter = false;

				lightSys.gameObject.SetActive(true);

                
                
			}

			// fireRatesub starts at 0, so the first tick fires at once; with fireRate 0.5 the next
			// shot follows after 0.5 s of held time.
			if (fireRatesub <= 0)
			{
				fireRatesub = fireRate;
				weapdata.CurrentAmmo--;

				WeapUtil.AttackCheck(0, 5000, AttackTarget, NoTarget, 1, 1 << 8 | 1 << 9);

				if (weapdata.CurrentAmmo <= 0)
				{
					Reload();
					StopAttack();
				}
			}

			fireRatesub -= Time.deltaTime;

		}
		else
		{
			StopAttack();
		}
	}


	protected override void ReloadEnd()
	{
		weapdata.CurrentAmmo = weapdata.data.cartridge;
	}

	void StopAttack()
	{
		otherfx.loop = false;
		otherfx.Stop();
		enter = true;
		lightSys.SetActive(false);

		// During ready or reload the reverse play is skipped, so those animations are not
		// overridden.
		if (ReadyState || ReloadState)
		{
			return;
		}

		animState.speed = -1.5f;
		anim.Play("Fire");
	}

	void AttackTarget(RaycastHit hit)
	{
		int damage;
		DamageType type;
		weapdata.Damage(out damage, out type);
		WeapUtil.AppyAttack(hit, damage, AttackType.shoot, type);

	}

	void NoTarget()
	{
	}



}
