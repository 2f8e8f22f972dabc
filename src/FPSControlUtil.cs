/*
 * Collects shared combat enums: damage, weapon and attack kinds, body parts, voice direction, and
 * pooled object identifiers. It also defines interfaces that split monster behaviour into move,
 * take damage, die and attack. Every interface method receives the BaseMonster, so one
 * implementation can serve many monsters.
 */
using UnityEngine;

/// <summary>
/// 受击类型
/// 一般情况下是一般的射击、子弹
/// </summary>
public enum DamageType {
    general,
    Crit,
}

/// <summary>
/// 枪械类型
/// </summary>
public enum WeapType {
    shoot,
    knife,
    heavy
}

/// <summary>
/// 攻击类型
/// </summary>
public enum AttackType {
    knife,
    shoot,
    fire,
    explosion
}

public enum BodyPos {
    LHand,
    RHand,
    Body,
    Head
}

public enum voiceType {
    back,
    forward
}

/// <summary>
/// 游戏代码中用到的特效都放在这里
/// (对象池所需要的)
/// </summary>
public enum PoolObject {
    blood01,//血-小
    blood02,//血-大
    dimian01,
    shellcase,
    sniper_flare,
    sniper_flare_small,
    /// <summary>
    /// The pool keys cover whole monster prefabs and their ragdoll counterparts as well as effects.
    /// </summary>
    zom,
    zomfly,
    HUD,
    zomRagDoll,
    zomflyRagDoll,
    addHP,
    dieEffect,
    blood,
    zomfatRagDoll,
    zomdogRagDoll,
    knife_Light,
    fire03,
    feijiangshi,
    feijiangshiRagDoll,
    dieFlyEffect,
    FeiChong,
    ghostpg
}

/// <summary>
/// 怪物移动接口
/// </summary>
public interface IzomMove {

    /// <summary>
    /// Move and StopMove come as a pair, starting and halting movement for the given monster.
    /// </summary>
    void Move(BaseMonster monster);
    void StopMove(BaseMonster monster);

}
/// <summary>
/// 怪物被打的接口
/// </summary>
public interface IzomDamage {
    /// <summary>
    /// 怪物被打
    /// 受击部位比较重要，除了正常的伤害数值外还需要知道攻击位置和攻击方向
    /// </summary>
    /// <returns><c>true</c>, 如果打死., <c>false</c> 正常受击.</returns>
    /// <param name="monster">Monster.</param>
    /// <param name="attackPos">Attack position.</param>
    /// <param name="attackDir">Attack dir.</param>
    /// <param name="damage">Damage.</param>
    bool Damage(BaseMonster monster, Transform attackPos, Vector3 attackDir, int damage);

}
/// <summary>
/// 怪物死的反馈
/// 这里只需ZOM的3D实例对象，播放什么动画和动作由继承类自己做
/// </summary>
public interface IzomDie {
    /// <summary>
    /// Die takes the same attack position and direction as Damage, so the death reaction can match
    /// the killing hit.
    /// </summary>
    void Die(BaseMonster monster, Transform attackPos, Vector3 attackDir);
}

/// <summary>
/// 游戏攻击对象类
/// </summary>
public interface IzomAttack {
    float Attack(BaseMonster monster);
    /// <summary>
    /// AttackComplete follows Attack for the same monster.
    /// </summary>
    void AttackComplete(BaseMonster monster);
}
