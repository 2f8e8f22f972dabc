/*
 * Passes fire-button presses and clicks to InputEvent and shrinks the button to 80% while it is
 * held.
 */
using UnityEngine;

public class Fire : MonoBehaviour {

    public Transform left;
    public Transform right;
    public Transform top;
    public Transform down;

    void OnPress(bool isDown)
    {
        // This is sent on both press and release, so listeners also learn when firing stops.
        InputEvent.Ins.FirePressExqute(isDown);

        if (isDown)
        {         
            this.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        else
        {           
            this.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
    void OnClick()
    {
        InputEvent.Ins.FireDownExqute();
    }
}
