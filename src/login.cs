/// <summary>Config row of Resources/Config/json/login: the reward of one sign-in day.</summary>
public class login
{
    public int type;
    public string goodsID;
}
