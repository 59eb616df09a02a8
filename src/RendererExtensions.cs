using UnityEngine;


/// <summary>
/// Extensions.
/// </summary>
public static class RendererExtensions
{
    /// <summary>
    /// パラメータで指定したカメラから見えるオブジェクトならばtrueを返します。
    /// </summary>
    /// <param name="renderer">Renderer.</param>
    /// <param name="camera">Camera.</param>
    public static bool IsVisibleFrom(this Renderer renderer, Camera camera)
    {
        // True when the bounding box meets the camera frustum, even if another object hides the
        // renderer.
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
    }
}
