/// <summary>Config row of Resources/Config/json/dialogue: one line of a level's story.</summary>
public class dialogue
{
    public int passID;
    public int appear;
    public string role;
    public string content;
    public string effigy;
}
