using UnityEngine;

/// <summary>Provides event methods for gaze and trigger events.</summary>
public interface IGvrGazeResponder {
  /// <summary>
  /// Gaze entered this object.
  /// </summary>
  void OnGazeEnter();

  /// <summary>
  /// Gaze exited this object.
  /// </summary>
  void OnGazeExit();

  /// <summary>
  /// Trigger was used while gaze is over this object.
  /// </summary>
  void OnGazeTrigger();
}
