/*
 * Game and display modes use explicit values starting at one, so zero matches no member.
 */
using UnityEngine;

/// <summary>
/// 游戏模式
/// </summary>
public enum GameMode {
    Pass = 1,
    //挑战
    Endless = 2,
    //无尽
}

/// <summary>
/// 显示模式
/// </summary>
public enum PatternType {
    VR = 1,
    AR = 2,
}
