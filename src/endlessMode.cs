/// <summary>Config row of Resources/Config/json/endlessMode: one wave of an endless pattern.</summary>
public class endlessMode
{
    public int ID;
    public int type;
    public int grade;
    public int maxTime;
    public int mixTime;
    public int group;
    public string monsterID;
    public int specialMonster;
    public string specialMonsterID;
    public string drop;
}
