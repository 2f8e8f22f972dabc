/// <summary>
/// 资源类型
/// </summary>
public enum ResType {
    /// <summary>
    /// gunIcon is the category weapItem uses to load gun sprites.
    /// </summary>
    gunIcon,
    equipIcon,
    dropIcon,
    person
}
