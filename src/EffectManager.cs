/*
 * Acts as a singleton that plays hit effects and sounds at raycast hit points, chosen by the hit
 * collider's layer, tag or name. Effects come from MemPool and are started by PlayEffect, which
 * plays the particle systems on the object and its children. Sounds use clips loaded from
 * Resources in Start, so any method that indexes hitClips or wallHitClips needs Start to have run.
 * The gun table loaded in Awake maps a weapon ID to its type for DifferentSound.
 */
using System.Collections.Generic;
using UnityEngine;


public class EffectManager : MonoBehaviour
{
    public GameObject[] pEffect;
    public GameObject floorEffect;
    public AudioSource audSound;
    public AudioClip knife_light;
    private AudioClip[] hitClips;
    private AudioClip[] wallHitClips;
    List<gun> gunTable = new List<gun>();
    public static EffectManager Ins
    {
        get;
        private set;
    }
    void Awake()
    {
        Ins = this;
        gunTable = Config.GetTable<gun>();
    }
    private void Start()
    {
        hitClips = Resources.LoadAll<AudioClip>("FPSVoice/hitSound");
        wallHitClips = Resources.LoadAll<AudioClip>("FPSVoice/colliderSound/colliderQiangmian");
    }
    // Update is called once per frame
    void Update()
    {
    }

    //障碍物击打出来的特效;
    public void BloodEffect(Vector3 vecBlood)
    {
        // The int overload of Random.Range excludes its upper bound, so random is 0 or 1 and each
        // blood pool type is picked half of the time.
        int random = Random.Range(0, 2);
        MemPool.PoolType type = random <= 0 ? MemPool.PoolType.bloodEffect_mon : MemPool.PoolType.bloodEffect_mon1;
        GameObject go = MemPool.ins.CreateEnemy(vecBlood, Quaternion.identity, type, null);
        PlayEffect(go);
    }

    public void PlayEffect(GameObject effect)
    {
        ParticleSystem system = effect.GetComponent<ParticleSystem>();
        if (system)
        {
            system.Play();
        }
        ParticleSystem[] systems = effect.GetComponentsInChildren<ParticleSystem>();
        if (systems != null)
        {
            for (int i = 0; i < systems.Length; i++)
            {
                systems[i].Play();
            }
        }
    }


    //敌人地面的特效;
    public void FloorEffect(Vector3 vecFloor)
    {
        GameObject flare = MemPool.ins.Create("sniper_flare_small", vecFloor, Quaternion.identity, Vector3.one, null);
        flare.transform.position = vecFloor;
        PlayEffect(flare);
        // Uses the first wall-hit clip, so that Resources folder must hold at least one clip.
        Voice.PlayAtPoint(wallHitClips[0], vecFloor, voiceType.forward);
    }

    public void KnifeEffect(RaycastHit hit)
    {
        // The two checks are independent, so a collider named Floor on the enemy layer gets both
        // effects.
        if (hit.collider.name == "Floor")
        {
            KnifeEffectDiMian(hit);
        }
        if (hit.collider.gameObject.layer == LayerMask.NameToLayer("enemy"))
        {
            BloodEffect(hit.point);
            Voice.PlayAtPoint(hitClips[1], hit.point, voiceType.forward);
        }
    }
    /// <summary>
    /// 近战特效
    /// </summary>
    /// <param name="hit"></param>
    public void KnifeEffectDiMian(RaycastHit hit)
    {
        GameObject effectCache = MemPool.ins.Create("knife_Light", hit.point, Quaternion.identity, Vector3.one, null);
        // The knife flash goes back to the pool after half a second.
        MemPool.ins.CollectAndDestory(effectCache, 0.5f);
        AudioSource.PlayClipAtPoint(knife_light, hit.point);
        PlayEffect(effectCache);
    }
    public void DifferentEffect(RaycastHit hit)
    {
        DBField dbField = hit.transform.GetComponent<DBField>();
        if (hit.collider.gameObject.layer == LayerMask.NameToLayer("floor"))
        {
            FloorEffect(hit.point);
        }
        if (hit.collider.gameObject.layer == LayerMask.NameToLayer("enemy"))
        {
            BloodEffect(hit.point);
        }
    }
    public void DifferentSound(RaycastHit hit, int Id)
    {
        // Types 1 and 3 play the first hit clip and type 2 plays the second; any other type plays
        // nothing. If no gun has this ID, Find returns null and reading type throws.
        gun gunInfo = gunTable.Find(i => i.ID == Id);
        int type = gunInfo.type;
        if (hit.collider.tag == "enemy")
        {
            if (type == 1)
            {
                // The volume scale is the reciprocal of the source volume; for example, a volume
                // of 0.5 gives a scale of 2.
                Voice.PlayOneShot(audSound, hitClips[0], 1 / audSound.volume, voiceType.forward);
            }
            if (type == 2)
            {
                Voice.PlayOneShot(audSound, hitClips[1], 1 / audSound.volume, voiceType.forward);
            }
            if (type == 3)
            {
                Voice.PlayOneShot(audSound, hitClips[0], 1 / audSound.volume, voiceType.forward);
            }
        }
    }
}
