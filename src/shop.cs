/// <summary>Config row of Resources/Config/json/shop: one offer of an item or a gun.</summary>
public class shop
{
    public int goodsID;
    public string name;
    public string price;
    public int shopNum;
    public int classes;
    public int type;
    public int quick;
}
