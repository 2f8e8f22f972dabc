/// <summary>
/// Holds a weapon id and an equipped flag; the gun property looks up the config entry by the id as
/// a string each time it is read.
/// </summary>
public class GunStore
{
    /// <summary>
    /// 装备状态
    /// </summary>
    public bool eqump;

    public gun gun
    {
        get
        {
            return Config.GetInfo<gun>(weapID + string.Empty);
        }
    }

    public int weapID;
}
