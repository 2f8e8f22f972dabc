/*
 * Runs a monster through its life by handing damage, death and movement to strategy objects given
 * to Create, with attacks going to a new ZomAttack. Create must run before Init. Init loads stats
 * from the monster table, refills HP, resets the flags, caches components in Ready and then shows
 * the object. Each frame, Update moves the monster once initComplete is set and runs a throttled
 * view check. Each physics step, FixedUpdate starts an attack when the player is in range and
 * otherwise allows movement again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseMonster : MonoBehaviour
{
    [System.NonSerialized]
    public Animation anim;
    [System.NonSerialized]
    public CharacterController character;
    [System.NonSerialized]
    public int currentHP;
    [System.NonSerialized]
    public bool move;
    [System.NonSerialized]
    public bool moveAnim;
    [System.NonSerialized]
    public bool attackState;
    [System.NonSerialized]
    public bool dieState;
    [System.NonSerialized]
    public float dieTime = 3;
    public float attackRange = 3;
    protected bool initComplete;
    [System.NonSerialized]
    public AudioSource audiofx;
    public List<AudioClip> normalSnd;
    public List<AudioClip> attackSnd;
    public List<AudioClip> dieSnd;
    public List<AudioClip> beattackSnd;
    public MonsterValue data;
    protected IzomDamage damage;
    protected IzomDie die;
    protected IzomMove iMove;
    protected IzomAttack iAttack;

    private float time;
    /// <summary>
    /// Turns the colliders back on and stores the strategies; Damage, Die and Update call through
    /// these fields, so they are null until Create runs.
    /// </summary>
    public virtual void Create(IzomDamage damage, IzomDie die, IzomMove move)
    {
        MonsterUtil.TurnOnOffColider(transform, true);
        this.damage = damage;
        this.die = die;
        iMove = move;
        iAttack = new ZomAttack();

    }
    /// <summary>
    /// init monster
    /// </summary>
    /// <param name="monsterID"></param>
    /// <param name="batchid"></param>
    public void Init(int monsterID, int batchid)
    {
        // HP starts at the table maximum for this monster and batch; Ready reads data.type, so
        // data must be set before it.
        data = new MonsterValue(monsterID, batchid);
        currentHP = data.maxHP;
        // Resum sets initComplete, so Update starts moving the monster on the next frame; the
        // object is activated last, once the components and flags are ready.
        Resum();
        Ready();
        gameObject.SetActive(true);
    }

    public void Resum()
    {
        initComplete = true;
        move = false;
        moveAnim = false;
        dieState = false;
        attackState = false;
    }

    public virtual void Ready()
    {
        anim = GetComponent<Animation>();
        character = GetComponent<CharacterController>();
        audiofx = GetComponent<AudioSource>();
        move = true;
        // Types 2 and 4 also raise the boss warning and send the starting HP and maximum to the
        // boss bar.
        if (data.type == 2 || data.type == 4)
        {
            InputEvent.Ins.BossCaution();
            InputEvent.Ins.BossHpChangeExqute(currentHP, data.maxHP);
        }
    }

    public void Die(Transform attackPos, Vector3 attackDir)
    {
        // Once dieState is set, the death strategy is not run again.
        if (!dieState)
        {
            die.Die(this, attackPos, attackDir);
        }
    }

    public bool Damage(Transform attackPos, Vector3 attackDir, int damage)
    {
        return this.damage.Damage(this, attackPos, attackDir, damage);
    }

    public virtual void Update()
    {
        if (initComplete)
        {
            iMove.Move(this);
        }
        CheckField();
    }

    public void FixedUpdate()
    {
        if (AttackCheck())
        {
            Attack();
        }
        else
        {
            move = true;
        }
    }

    public virtual void Attack()
    {
        // An attack starts only while attackState is false; the strategy returns a duration in
        // seconds, and AttackDelay calls AttackComplete after that wait.
        if (!attackState)
        {
            move = false;
            float time = iAttack.Attack(this);
            StartCoroutine(AttackDelay(time));
        }
    }

    IEnumerator AttackDelay(float time)
    {
        yield return new WaitForSeconds(time);
        iAttack.AttackComplete(this);
    }

    public virtual bool AttackCheck()
    {
        // Squared distances avoid a square root: with attackRange 3, a squared distance of up to 9
        // (3 units) counts as in range.
        float distance = Vector3.SqrMagnitude(transform.position - PlayerControl.Ins.transform.position);
        return distance <= attackRange * attackRange;
    }

    public void CheckField()
    {
        time += Time.deltaTime;
        if (time < 0.7f)
            return;
        time = 0;
        Vector3 diff = transform.position - PlayerControl.Ins.transform.position; //敌人与玩家连线
        // The angle is measured between the direction from the player to the monster and the
        // player's facing. When it is larger than the eye camera's vertical field of view in
        // degrees, the monster is reported through InViewExqute.
        float angel = Vector3.Angle(diff, PlayerControl.Ins.transform.forward); //敌人与玩家正前方夹角　
        if (angel > PlayerControl.Ins.eyeCamera.fieldOfView)
        {
            InputEvent.Ins.InViewExqute(this.gameObject);
        }
    }

    protected void AttackComplete()
    {
        iAttack.AttackComplete(this);
    }
}
