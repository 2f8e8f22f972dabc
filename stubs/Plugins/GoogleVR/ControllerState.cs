// Stand-in for the Google VR plug-in: ControllerState, the controller reading a provider fills.
// (Its connection state is the project's GvrConnectionState, which this assembly cannot see.)
using UnityEngine;

namespace Gvr.Internal
{
    public class ControllerState
    {
        public Quaternion orientation = Quaternion.identity;
        public Vector3 gyro = Vector3.zero;
        public Vector3 accel = Vector3.zero;
        public bool isTouching;
        public Vector2 touchPos = Vector2.zero;
        public bool touchDown;
        public bool touchUp;
        public bool recentering;
        public bool recentered;
        public bool clickButtonState;
        public bool clickButtonDown;
        public bool clickButtonUp;
        public bool appButtonState;
        public bool appButtonDown;
        public bool appButtonUp;
        public string errorDetails = "";
    }
}
