/*
 * Wraps one gun config entry looked up by id and works out per-hit damage; setting CurrentAmmo
 * also sends the new count and the magazine size to InputEvent listeners.
 */
using UnityEngine;


public class WeapData
{
    public WeapData(int id)
    {
        this.data = Config.GetInfo<gun>(id + "");
    }

    public gun data
    {
        get;
        private set;
    }

    int currentAmmo;
    public int CurrentAmmo
    {
        get
        {
            return currentAmmo;
        }
        set
        {
            currentAmmo = value;
            // Listeners are notified on every assignment, even when the value does not change.
            InputEvent.Ins.AmmoNumExqute(currentAmmo + "", data.cartridge + "");
        }
    }

    public int MaxAmmo
    {
        get { return data.cartridge; }
    }

    public void Damage(out int damage, out DamageType type)
    {
        //暴击随机
        double attack = data.attack + data.attack * (Mathf.Lerp(0, 0.2f, Random.value) - 0.1f);
        // crit acts as a percent chance: with crit 25, a roll from 0 to 100 that is at most 25 is
        // a crit.
        bool isCrit = Mathf.Lerp(0, 100, Random.value) <= data.crit;
        type = isCrit ? DamageType.Crit : DamageType.general;
        // A crit doubles the rounded value: 104.4 rounds to 104 and becomes 208.
        damage = Mathf.RoundToInt((float)attack) + (isCrit ? Mathf.RoundToInt((float)attack) : 0);
    }
}
