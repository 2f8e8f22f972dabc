/// <summary>Config row of Resources/Config/json/item: one item.</summary>
public class item
{
    public int ID;
    public string name;
    public int supplementHp;
    public int hurtValue;
    public string icon1;
    public string icon2;
    public string icon3;
}
