using UnityEngine;

/// <summary>
/// A PostProcessManager that also runs in edit mode.
/// </summary>
[ExecuteInEditMode][RequireComponent(typeof(Camera))]
public class SceneViewPostProcessManager : PostProcessManager {}
