/// <summary>Connection state of the controller.</summary>
public enum GvrConnectionState {
  /// <summary>
  /// Implicit values run from 0 for Disconnected to 4 for Error.
  /// </summary>
  Disconnected,
  Scanning,
  Connecting,
  Connected,
  Error
}
