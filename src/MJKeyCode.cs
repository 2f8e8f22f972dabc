/// <summary>
/// 头显/手柄按键码
/// </summary>
public enum MJKeyCode {
    /// <summary>
    /// Values are explicit and not sequential; None is the zero default.
    /// </summary>
    None = 0,
    OK = 66,
    C = 4,
    MENU = 82,
    UP = 19,
    DOWN = 20,
    LEFT = 21,
    RIGHT = 22,
    CENTER = 23,
}
