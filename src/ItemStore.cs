/// <summary>
/// A plain data pair: an item id and a count.
/// </summary>
public class ItemStore
{
    public int id;
    public int num;
}
