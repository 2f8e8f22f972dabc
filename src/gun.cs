/// <summary>Config row of Resources/Config/json/gun: one grade of one weapon.</summary>
public class gun
{
    public int ID;
    /// <summary>
    /// The gaze scene keeps one weapon model per distinct name, so rows sharing a name share one
    /// model.
    /// </summary>
    public string name;
    public int type;
    public int grade;
    public int star;
    public string fileName;
    public string desc;
    public int attack;
    public int crit;
    public int cartridge;
    public float attackSpeed;
    public float stabilization;
    public float time;
    public float cd;
    public float attackRange;
    public string expend;
}
