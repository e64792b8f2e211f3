/*
 * Before each render, gives the material the inverse of the current camera's GPU view-projection
 * matrix, which maps clip space back to world space.
 */
using UnityEngine;

[ExecuteInEditMode]
internal class VolumetricGlowHelper : MonoBehaviour
{
  internal Material glowMeshMaterial;

  private void OnWillRenderObject()
  {
    var camera = Camera.current;
    var MATRIX_P = GL.GetGPUProjectionMatrix( camera.projectionMatrix, false );
    var MATRIX_I_VP = ( camera.cameraToWorldMatrix * MATRIX_P.inverse );
    glowMeshMaterial.SetMatrix( "UNITY_MATRIX_I_VP", MATRIX_I_VP );
  }
}
