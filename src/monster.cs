/// <summary>Config row of Resources/Config/json/monster: one kind of monster.</summary>
public class monster
{
    public int ID;
    public string name;
    public int hp;
    public int addHp;
    public int attack;
    public int addAttack;
    public int value;
    public float speed;
    public int type;
    public string dropitems;
    public string image;
}
