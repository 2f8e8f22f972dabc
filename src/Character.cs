/*
 * Base enemy behaviour. Create gives the enemy its ids and a MonsterValue. Update passes the
 * distance to the player to the Animator. BeAttack handles each hit by bone name: a head hit kills
 * at once, and a left-leg hit replaces the body with a "lurenjia" copy that keeps the current
 * health. Any other hit plays a reaction, shows damage and lowers health. Death calls the
 * overridable Die, counts the kill, records the boss time and destroys the object. BeCheckAsTarget
 * and DestroyBlood show and hide an NGUI health bar.
 */
using System;
using System.Collections;
using UnityEngine;

public class Character : MonoBehaviour
{
    [NonSerialized]
    public Animator anim;
    public MonsterValue monsterdata;
    [NonSerialized]
    public string monstercode;
    public Transform txtPos;
    public float startTime;
    Camera uiCamera;
    public GameObject go;
    int monsterid;
    int batchid;

    void Start()
    {
        anim = GetComponentInChildren<Animator>();
        Init();
        uiCamera = PlayerControl.Ins.eyeCamera;
    }

    public virtual void Init()
    { }

    /// <summary>
    /// Init reads monsterdata, so this must set it before calling Init. Start calls Init again
    /// later. Two ids of 3 and 12 give a monstercode of "3|12". The start time is also written to
    /// the shared boss timer, and a boss (types 2 and 4) raises the boss warning.
    /// </summary>
    public void Create(int monsterid, int batchid)
    {
        this.monsterid = monsterid;
        this.batchid = batchid;
        monstercode = batchid + "|" + monsterid;
        monsterdata = new MonsterValue(monsterid, batchid);
        monster mstData = Config.GetInfo<monster>(monsterid.ToString());
        GetComponent<NavMeshAgent>().enabled = true;
        ZombieDeadManager.Ins.tjjudge.bossStartTime = startTime = Time.time;
        if (mstData.type == 2 || mstData.type == 4)
        {
            InputEvent.Ins.BossCaution();
            InputEvent.Ins.BossHpChangeExqute((int)monsterdata.currentHp, monsterdata.maxHP);
        }

        Init();
    }

    public float distance;
    void Update()
    {
        distance = Vector3.Distance(PlayerControl.Ins.transform.position, transform.position);
        // The Animator gets this distance every frame as its "distance" parameter.
        anim.SetFloat("distance", distance);
    }

    GameObject blood;
    bool dieComplte;
    protected AttackArgs attackargs;

    public void BeAttack(AttackArgs args)
    {
        // The hit is stored first so that Die overrides can read its type, direction, point and
        // bone.
        attackargs = args;

        #region HitPos
        bool alive = true;
        // A head hit skips Damage and goes straight to the death branch below.
        if (args.posName == "Bip001 Head")
        {
            alive = false;
        }
        else if (args.posName == "Bip001 L Thigh" || args.posName == "Bip001 L Calf")
        {
            GameObject luren = MemPool.ins.CreateMonster("lurenjia");
            GameObject go = Instantiate(luren);
            MonsterUtil.CopyBone(transform.GetChild(0), go);
            go.transform.position = transform.position;
            CharacterSystem cs = go.GetComponent<CharacterSystem>();
            // The replacement gets the same ids and this enemy's current health. alive stays
            // true, so this object is removed without the death branch or a kill count.
            cs.Create(monsterid, batchid);
            cs.monsterdata.currentHp = monsterdata.currentHp;

            Destroy(blood);
            Destroy(gameObject);
        }
        else
        {
            anim.Play("beattack");
            MonsterUtil.DamageText(this, args.damageValue, args.damageType);

            // When Damage returns false, the death branch below runs.
            alive = monsterdata.Damage(args.damageValue);
            StartCoroutine(BloodSlider());
        }
        #endregion


        if (!alive)
        {
            // This flag keeps a second hit from running the death again before Destroy takes
            // effect at the end of the frame. SetActive(false) hides the enemy until then.
            if (!dieComplte)
            {
                Destroy(blood);
                Die();

                MonsterUtil.MonsterCount(monsterdata);

                // For these three types, the time since Create is recorded as the boss kill time.
                if (monsterdata.type == 2 || monsterdata.type == 4 || monsterdata.type == 5)
                {
                    ZombieDeadManager.Ins.tjjudge.BossDieTime = Time.time - startTime;
                }

                dieComplte = true;
                gameObject.SetActive(false);
                Destroy(gameObject);
            }
        }
    }

    public void BeCheckAsTarget()
    {
        // The eye camera gives the viewport position of a point 0.5 above txtPos. The UI camera
        // maps it back at depth 1.8, so the bar follows the enemy on screen.
        Vector3 point = PlayerControl.Ins.eyeCamera.WorldToViewportPoint(txtPos.position + new Vector3(0, 0.5f, 0));
        if (!uiCamera)
        {
            uiCamera = PlayerControl.Ins.uiNode.GetComponentInChildren<Camera>();
        }
        Vector3 p = uiCamera.ViewportToWorldPoint(new Vector3(point.x, point.y, 1.8f));

        if (blood == null)
        {
            blood = GameObject.Instantiate(go);
        }
        else
        {
            blood.SetActive(true);
        }
        blood.transform.parent = PlayerControl.Ins.tipuiNode;
        blood.transform.position = Vector3.zero;
        blood.transform.localScale = Vector3.one;
        blood.transform.position = p;
        // The bar fills to the health fraction: 30 of 120 gives 0.25.
        blood.GetComponent<UISlider>().value = monsterdata.currentHp / monsterdata.maxHP;
        blood.GetComponentInChildren<UILabel>().text = monsterdata.Name;
        blood.transform.localRotation = Quaternion.identity;
    }

    public void DestroyBlood()
    {
        if (blood)
        {
            blood.SetActive(false);
        }
    }

    IEnumerator BloodSlider()
    {
        float value = monsterdata.currentHp / monsterdata.maxHP;
        float currentVelocity = 0;
        if (blood)
        {
            UISlider slider = blood.GetComponent<UISlider>();
            // The bar only eases downward and stops within 0.01 of the target. If health rose, the
            // loop never runs.
            while (slider.value - value > 0.01f)
            {
                slider.value = Mathf.SmoothDamp(slider.value, value, ref currentVelocity, 0.08f);
                yield return new WaitForEndOfFrame();
            }
        }
    }

    float time;
    public void CheckField()
    {
        // time restarts after each check, so the check runs once every 0.7 s.
        time += Time.deltaTime;
        if (time < 0.7f)
        {
            return;
        }
        time = 0;

        Vector3 s = transform.position - PlayerControl.Ins.transform.position;
        float angle = Vector3.Angle(s, PlayerControl.Ins.transform.forward);
        // The angle from the player's forward is compared with the full field of view. With a
        // fieldOfView of 60, an enemy 70 degrees off is reported.
        if (angle > PlayerControl.Ins.eyeCamera.fieldOfView)
        {
            InputEvent.Ins.InViewExqute(gameObject);
        }
    }

    public virtual void Die()
    {

    }
}
