/*
 * Keeps the screen awake and, on click, starts endless mode in pattern 1 by loading the scene
 * named after that pattern.
 */
using UnityEngine;

public class EndlessClick : MonoBehaviour
{
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Update()
    {

    }

    void OnClick()
    {
        PlayerDB.Ins.selectedMode = GameMode.Endless;
        PlayerDB.Ins.SelectedPattern = PatternType.VR;

        PlayerDB.LoadScene(PatternType.VR.ToString(), null);
    }
}
