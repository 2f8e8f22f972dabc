/// <summary>Config row of Resources/Config/json/pass: one level.</summary>
public class pass
{
    public int ID;
    public string name;
    /// <summary>
    /// Scenes.Battle treats a scene name as a level map when any row's map equals it, so several
    /// levels can share one map.
    /// </summary>
    public string map;
    public string mPoint;
    public string point;
    public string monsterID;
    public int maxTime;
    public int mixTime;
    public int group;
    public int level;
    public string drop;
    public string searchDrop;
    public int star1;
    public int star2;
    public int star3;
    public int star1Value;
    public int star2Value;
    public int star3Value;
    public string star1Desc;
    public string star2Desc;
    public string star3Desc;
    public int type1;
    public int type2;
    public int type3;
}
