/*
 * Spawns a grenade in front of the player's eye, launches it with a physics force and, after a
 * fixed delay, damages and pushes everything within a sphere before showing an explosion effect.
 * Create loads and activates the prefab, and Throw must then be called to position and launch it.
 * The Fire coroutine calls CheckTarget once startFireTime has passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class Grenade:MonoBehaviour
{
    public List<ParticleSystem> particle;

    public float startFireTime = 1;
    public float explosionForce=30;
    public float explosionRadis=3;
    private int id = Def.shoulei;

    public void Throw()
    {
        // Placed 1.6 units along the eye transform's local X axis.
        transform.position = PlayerControl.Ins.eyeTran.TransformPoint(new Vector3(1.6f, 0, 0));
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.AddForce(PlayerControl.Ins.eyeTran.TransformDirection(Vector3.forward).normalized * 1000);
        StartCoroutine("Fire");
    }

    IEnumerator Fire()
    {
        yield return new WaitForSeconds(startFireTime);

        CheckTarget();
    }

    public void CheckTarget()
    {
        item wup = Config.GetInfo<item>(id + string.Empty);
        // The search radius is fixed at 6, while explosionRadis only limits the falloff of the
        // physics push further down.
        Collider[] tgts = Physics.OverlapSphere(transform.position, 6);

        foreach (Collider c in tgts)
        {
            Vector3 dir = c.transform.position - transform.position;
            AttackArgs fd = new AttackArgs 
            {
                damageValue=wup.hurtValue,
                attackDir=dir,
                attackType=AttackType.explosion,
                attackPoint=c.transform.position,
                src=c.transform,
                damageType=DamageType.general,
                posName=string.Empty
            };
            // Each collider is hit two ways: a BeAttack message sent to it and its parents, and a
            // direct call on any BeAttack component on the same transform.
            c.SendMessageUpwards("BeAttack", fd, SendMessageOptions.DontRequireReceiver);
            BeAttack ba=c.transform.GetComponent<BeAttack>();
            if (ba)
            {
                ba.Attack(dir.normalized,wup.hurtValue,AttackType.shoot);
            }

            Rigidbody rb = c.GetComponent<Rigidbody>();
            if (rb)
            {
                rb.AddExplosionForce(explosionForce, transform.position, explosionRadis);
            }

            int effectIndex = UnityEngine.Random.Range(0, particle.Count);

            gameObject.SetActive(false);
            Invoke("Collect",0.5f);
        }

        int value=0;
        // particle[1] is used when nothing was found, or only a collider sharing this object's
        // name; otherwise particle[0] is used, so the list needs at least two entries.
        if (tgts.Length == 0 || (tgts.Length==1&&tgts[0].name== name))
        {
            value = 1;
        }

        ParticleSystem par = Instantiate(particle[value]);
        par.transform.position = transform.position;
        WeapUtil.PlayAllParticle(par.gameObject, play: true);
        Destroy(par.gameObject, 3);
    }

    private void Collect()
    {
        Destroy(gameObject);
    }

    public static GameObject AddLei()
    {
        return FPSUtil.LoadObj("Items/shoulei");
    }

    public static Grenade Create()
    {
        GameObject node=AddLei();
        node.SetActive(true);
        return node.GetComponent<Grenade>();
    }
}
