/*
 * Logs controller input every frame for testing: the first key pressed this frame with its numeric
 * code, any input axis named after a connected joystick whose value exceeds 0.5, and presses of
 * the OK and C buttons.
 */
using UnityEngine;

public class GunCode : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }


    static public KeyCode getKeyDownCode()
    {
        if (Input.anyKeyDown)
        {
            // Keys are checked in enum order and the first one held down wins, so at most one key
            // is reported per frame.
            foreach (KeyCode kcode in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKeyDown(kcode))
                {
                    return kcode;
                }
            }
        }
        return KeyCode.None;
    }

    // Update is called once per frame
    void Update()
    {
        KeyCode keydowncode = GunCode.getKeyDownCode();
        if (keydowncode != KeyCode.None)
        {
            Debug.LogError(keydowncode.ToString() + "        " + (int)keydowncode);
        }

        string[] joystickNames = Input.GetJoystickNames();

        for (int i = 0; i < joystickNames.Length; i++)
        {
            // Input.GetAxis throws when no axis with this joystick name is set up in the Input
            // Manager; such a name is skipped.
            try
            {
                if (Input.GetAxis(joystickNames[i]) > 0.5f)
                {
                    Debug.LogError(joystickNames[i] + Input.GetAxis(joystickNames[i]));
                }
            }
            catch (System.ArgumentException)
            {
            }
        }

        if (Input.GetButtonDown("OK"))
        {
            Debug.LogError("********************ok******************");
        }
        if (Input.GetButtonDown("C"))
        {
            Debug.LogError("********************c******************");
        }
    }

   


}
