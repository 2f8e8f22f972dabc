/// <summary>
/// Shared public static item IDs and UI sprite names; they are mutable fields, not constants.
/// </summary>
public static class Def
{
    public static int hpID = 10000002;
    public static int shoulei = 10000005;
    public static int jinbi = 10000003;
    public static int zuanshi = 10000004;
	public static string jinbi1 = "UI.v1-shangd-jinBi1";
	public static string jinbi2 = "UI.v1-shangd-jinBi3";
	public static string zuanshi1 = "UI.v1-shangd-zuanShi2";
	public static string zuanshi2 = "UI.v1-shangd-zuanShi3";
}
