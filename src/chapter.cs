/// <summary>Config row of Resources/Config/json/chapter: one chapter of nine levels.</summary>
public class chapter
{
    public int ID;
    public string name;
    public string star18Pack;
    public string star27Pack;
}
