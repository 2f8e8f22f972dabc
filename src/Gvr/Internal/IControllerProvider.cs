/*
 * Internal contract: fill a caller-supplied ControllerState and handle pause and resume.
 */
namespace Gvr.Internal {
  /// <summary>Source of controller state.</summary>
  interface IControllerProvider {
    void OnPause();
    void OnResume();
    void ReadState(ControllerState outState);
  }
}
