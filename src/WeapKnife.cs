/*
 * A melee weapon: each attack plays one of two swing clips, emits a light particle, plays the
 * swing sound and runs a 5-unit knife check on layers 8 and 9, and AttackEnd stops the particles.
 */
using UnityEngine;

public class WeapKnife : WeapAdv 
{
    public ParticleSystem knifeLight;
	protected override void Init(int id)
	{
		weapdata = new WeapData(id);
    }

    protected override float AttackStart()
	{
		// The integer Random.Range excludes its maximum, so this picks 1 or 2; Fire2 plays at
		// speed 1.5.
		int fireAnimIndex = Random.Range(1, 3);
		
		fireAnimSpeed = fireAnimIndex == 1 ? 1f : 1.5f;
        knifeLight.Emit(1);
		float time = WeapUtil.PlayAnim(anim, "Fire" + fireAnimIndex, fireAnimSpeed);
		otherfx.volume = 1f;
		Voice.PlayOneShot(otherfx, fireSnd, 3f / otherfx.volume, voiceType.forward);


        WeapUtil.AttackCheckKnife(5f,AttackTartget,NoTarget,1<<8|1<<9);
		return time;
	}

    protected override void AttackEnd()
    {
        Debug.LogError("关闭刀光");
        knifeLight.Clear();
        knifeLight.Stop();
    }

	


	public void AttackTartget(RaycastHit hit)
	{
		int damage;
		DamageType type;
		weapdata.Damage(out damage, out type);

		WeapUtil.AppyAttackEffect(hit, weapdata.data);
		WeapUtil.AppyAttack(hit, damage, AttackType.shoot, type);
		WeapUtil.AppyDamage(hit.transform.gameObject, damage, type, AttackType.knife);
	}

	public void NoTarget()
	{

	}


}
