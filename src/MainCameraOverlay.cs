/*
 * Rebuilds the attached mesh as a two-triangle quad spanning -1 to 1 with UVs 0 to 1. It then
 * widens the bounds to a 200-unit cube, so culling tests that box rather than the small quad.
 */
using UnityEngine;

public class MainCameraOverlay : MonoBehaviour {

	public void CreateQuadMesh(){
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices = new Vector3[] {
			new Vector3(-1, -1, 0),
			new Vector3(1, -1, 0),
			new Vector3(1, 1, 0),
			new Vector3(-1, 1, 0)
		};
		mesh.uv = new Vector2[] {
			new Vector2(0, 0),
			new Vector2(1, 0),
			new Vector2(1, 1),
			new Vector2(0, 1)
		};
		mesh.triangles = new int[] {
			0, 2, 1,
			0, 3, 2
		};
		mesh.RecalculateNormals();
		Bounds b = mesh.bounds;
		b.SetMinMax(new Vector3(-100, -100, -100),new Vector3(100, 100, 100));
		mesh.bounds = b;
	}
}
