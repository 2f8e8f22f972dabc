// Stand-in for the Google VR plug-in: ControllerState, the controller reading a provider fills.
// (Its connection state is the project's GvrConnectionState, which this assembly cannot see.)
using UnityEngine;

namespace Gvr.Internal
{
    public class ControllerState
    {
    }
}
