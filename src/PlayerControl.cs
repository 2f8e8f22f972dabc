/*
 * Owns the player's health, item cooldowns, death, revival and time scale. Awake publishes the
 * singleton and fills HP. The Start coroutine waits 0.1 s, requests weapon 0, waits again and
 * announces initialisation, and only then subscribes to the grenade and heal inputs. Healing
 * reuses ApplyDamage with a negative value, and Update re-enables each item itemCD seconds after
 * it is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class PlayerControl : MonoBehaviour
{
    public const int HPMax = 1500;
    public Transform weapNode;
    [NonSerialized]
    public Transform uiNode;//ui根节点
    public Transform tipuiNode;//战斗界面
    [NonSerialized]
    public int HP;
    public GameObject dieBody;
    public AudioClip dieClip;
    public Camera eyeCamera;
    public Transform eyeTran;
    public List<AudioSource> audioPlay;
    public float itemCD=5;
    public bool playerInitComplete = false;
    public Weap currentWeap;
    bool allowChangeWeap = true;
    float initTime = 0.1f;
    bool canCure = true;

    bool canShoulei = true;
    

    /// <summary>
    /// The three audio properties index audioPlay directly, so it needs at least three sources in
    /// this order.
    /// </summary>
    public AudioSource Firefx
    {
        get { return audioPlay[0]; }
    }

    public AudioSource Otherfx
    {
        get
        { return audioPlay[1]; }
    }

    public AudioSource BgFx
    {
        get
        { return audioPlay[2]; }
    }

    public static PlayerControl Ins { get; private set; }
    Crosshair _crosshair;
    public Crosshair Crosshair
    {
        get
        {
            return _crosshair;
        }
        private set
        {
            _crosshair = value;
        }
    }

    public void SetCrosshair(Crosshair crosshair)
    {
        Crosshair = crosshair;
    }

    public bool AllowChangeWeap
    {
        get
        {
            return allowChangeWeap;
        }

        set
        {
            allowChangeWeap = value;
        }
    }

    float timerScale;
    public float TimerScale
    {
        get
        {
            return timerScale;
        }
        private set
        {
            timerScale = value;
            // Time.timeScale is global, so Pause and Recovery affect every component. The item
            // cooldowns in Update also freeze while paused, because they use scaled time.
            Time.timeScale = timerScale;
        }
    }

    void Awake()
    {
        HP = HPMax;
        Time.timeScale = 1;
        Ins = this;
    }

    void AddSensor()
    {
    }

    IEnumerator Start()
    {
        uiNode = ViewManager.Ins.viewRoot;

        yield return new WaitForSeconds(initTime);

        InputEvent.Ins.ChangeWeapExqute(0);
        yield return new WaitForSeconds(initTime);
        InputEvent.Ins.PlayerInitCompleteExqute();
        playerInitComplete = true;
        InputEvent.Ins.ThrowShouLei += ThrowShouLei;
        InputEvent.Ins.Cure += AddHP;
    }

    public bool Right
    { get; internal set; }

    public bool Left
    { get; internal set; }


    void Update()
    {
        if (!canCure)
        {
            time_cure += Time.deltaTime;
            if (time_cure > itemCD)
            {
                canCure = true;
                time_cure = 0;
            }
        }

        if (!canShoulei)
        {
            time_Shoulei += Time.deltaTime;
            if (time_Shoulei > itemCD)
            {
                canShoulei = true;
                time_Shoulei = 0;
            }
        }
    }
    float time_cure;
    public void AddHP()//回血
    {
        item it=Config.GetInfo<item>(Def.hpID + string.Empty);
        int addHp = it.supplementHp;
        int hpPackCount = PlayerDB.Ins.GetItem(Def.hpID);
        if (hpPackCount <= 0 || !canCure)
        {
            return;
        }
        // The cap is HPMax times Increase. At or above the cap, the method only clamps HP and
        // returns, without using a pack or starting the cooldown.
        if (HP>=HPMax*PlayerDB.Ins.Increase)
        {
            HP = HP + addHp > (int)(HPMax * PlayerDB.Ins.Increase) ? (int)(HPMax * PlayerDB.Ins.Increase) : HP + addHp;
            return;
        }
        else
        {
            InputEvent.Ins.ComputeCDExqute("cure");
            canCure = false;
            GameObject light = MemPool.ins.Create("addHP", new Vector3(0, 0, 6), Quaternion.Euler(new Vector3(-90, 0, 0)), Vector3.one, this.transform);
            MemPool.ins.CollectAndDestory(light, 3.5f);
            // A negative amount heals through ApplyDamage, limited to the room under the cap: with
            // a cap of 1500, HP at 1400 and supplementHp of 300, it heals 100. ApplyDamage ignores
            // the call if HP is already 0.
            ApplyDamage(-Mathf.Min(addHp, (int)(HPMax * PlayerDB.Ins.Increase) - HP), null);
        }
        PlayerDB.Ins.AddItem(Def.hpID, -1);
        ZombieDeadManager.Ins.tjjudge.UsedAddHp++;
    }

    float time_Shoulei;
    public void ThrowShouLei()
    {
        int grenadeCount = PlayerDB.Ins.GetItem(Def.shoulei);
        if (!canShoulei||grenadeCount<=0)
        {
            return;
        }
        InputEvent.Ins.ComputeCDExqute("shoulei");
        canShoulei = false;
        PlayerDB.Ins.AddItem(Def.shoulei,-1);
        Grenade grenade= Grenade.Create();
        grenade.Throw();
        ZombieDeadManager.Ins.tjjudge.UsedShouLie++;
    }
    public void ApplyDamage(int value, GameObject enemy)
    {
        if (HP <= 0)
            return;
        HP -= value;
        // Measured against the base HPMax, so after a revival raises the cap the rate can exceed
        // 100: HP of 1800 gives 120.
        ZombieDeadManager.Ins.tjjudge.HpRate = HP/(float)HPMax*100;

        float shakeRoll = UnityEngine.Random.value;
        // About one hit in ten shakes the camera when shaking is enabled, and the callback resets
        // the rotation the shake disturbed.
        if (shakeRoll < 0.1f&&PlayerDB.Ins.shake)
        {
            eyeCamera.transform.DOShakeRotation(0.5f, 8, 10, 90).OnComplete(()=> { eyeCamera.transform.localRotation = Quaternion.identity;});
        }

        // Listeners get the signed HP change: negative for damage and positive for healing.
        InputEvent.Ins.DamageExqute(-value);
        // A fatal hit needs a non-null enemy, because Die reads its position.
        if (HP <= 0)
        {
            Die(enemy);
        }
    }

    GameObject corpse;
    public void ReLivePlayer(int hp)
    {
        this.gameObject.SetActive(true);
        // Each revival multiplies Increase by 1.2, so the cap compounds: starting from an Increase
        // of 1, it goes 1500, 1800, 2160.
        PlayerDB.Ins.Increase *= 1.2f;
        HP=(int)(HPMax * PlayerDB.Ins.Increase);
        GetComponent<WeapControl>().currentWeap.Ready();
        Destroy(corpse);
    }

    public void Die(GameObject enemy)
    {
        // PlayClipAtPoint uses its own temporary source, so the sound keeps playing after this
        // object is deactivated below.
        AudioSource.PlayClipAtPoint(dieClip, transform.position);
        this.GetComponent<WeapControl>().currentWeap.Hide();
        this.gameObject.SetActive(false);
        StopAllCoroutines();
        corpse = Instantiate(dieBody, transform.position, transform.rotation);
        Vector3 rot = (transform.position - enemy.transform.position).normalized;
        corpse.GetComponent<Rigidbody>().AddRelativeTorque(rot);
        InputEvent.Ins.DieExqute();
    }

    public void Pause()
    {
        TimerScale = 0;
    }

    public void Recovery()
    {
        TimerScale = 1;
    }

    public void GameOver() {
        // Time scale carries over scene loads, so it is reset here in case the game was paused.
        Time.timeScale = 1;
        if (PlayerDB.Ins.selectedMode == GameMode.Endless)
        {
            PlayerDB.LoadScene("VRUI","wuJin");
        }
        else
        {
            PlayerDB.LoadScene("VRUI", "breakthrough");
        }
    }
}
