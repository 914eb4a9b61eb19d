using UnityEngine;

public static class RendererExtensions {
	/// <summary>
	/// True while any part of the renderer's bounds is inside the camera's view.
	/// </summary>
	public static bool IsVisibleFrom(this Renderer renderer, Camera camera){
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
		return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
	}
}
