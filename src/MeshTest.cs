using System.Collections.Generic;
using UnityEngine;

public class MeshTest : MonoBehaviour
{
    Vector2[] newUV;
    int[] newTriangles;
    public Material material;

    // Start is called before the first frame update
    void Start()
    {
		// Orthogonal prism
		float[][] polyPoints = new float[][]
				       {
						new float[] { 24, 0.5f }, 
						new float[] { 55, 85.5f }, 
						new float[] { 75, 0 }
					   };

		// Convert point list to vertex list
		GameObject gameObject = new GameObject("Mesh Object");

		List<Vector2> vertices2d = new List<Vector2>();
		foreach (float[] pt in polyPoints)
		{
			vertices2d.Add(new Vector2(pt[0], pt[1]));
		}

		MeshFilter meshFilter =  gameObject.AddComponent<MeshFilter>();
		MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
		meshRenderer.material = material;
		// Use the triangulator to get indices for creating triangles
		Mesh mesh = CreateMesh(vertices2d.ToArray());
		MeshCollider meshCollider = gameObject.AddComponent<MeshCollider>();
		meshCollider.sharedMesh = mesh;
		meshFilter.mesh = mesh;
		gameObject.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);

	}

	// https://opengameart.org/forumtopic/triangulation-examples
	public static Mesh CreateMesh(Vector2[] poly)
	{
		// Triangulator returns a flat index list, three indices for each triangle of the front
		// face.
		Triangulator tr = new Triangulator(poly);
		int[] indices = tr.Triangulate();

		// Create the Vector3 vertices
		Mesh msh = new Mesh();
		// The first half of the vertices holds the front face at z = -10 and the second half the
		// back face at z = 10, so back vertex i is at i + poly.Length.
		Vector3[] vertices = new Vector3[poly.Length * 2];

		for (int i = 0; i < poly.Length; i++)
		{
			// One long edge
			vertices[i].x = poly[i].x;
			vertices[i].y = poly[i].y;
			vertices[i].z = -10;

			// Same poly, but further away for the backside of the mesh
			vertices[i + poly.Length].x = poly[i].x;
			vertices[i + poly.Length].y = poly[i].y;
			vertices[i + poly.Length].z = 10;
		}

		// Create the mesh
		int[] trianglesOut = new int[indices.Length * 2 + poly.Length * 6];
		int strip = 0;

		// One long face
		for (int i = 0; i < indices.Length; i += 3)
		{
			trianglesOut[i] = indices[i];
			trianglesOut[i + 1] = indices[i + 1];
			trianglesOut[i + 2] = indices[i + 2];
		}

		strip += indices.Length;

		// Same long face for the otherside of the mesh, but flipped visibility
		for (int i = 0; i < indices.Length; i += 3)
		{
			// The winding is reversed so the back face's normals point the other way and it stays
			// visible from behind.
			trianglesOut[strip + i] = indices[i + 2] + poly.Length;
			trianglesOut[strip + i + 1] = indices[i + 1] + poly.Length;
			trianglesOut[strip + i + 2] = indices[i] + poly.Length;
		}

		strip += indices.Length;

		// Triangle strips to close the mesh on the sides
		for (int i = 0; i < poly.Length; i++)
		{
			// Wraps around to vertex 0 so the last edge closes the side of the prism.
			int next = (i + 1) % poly.Length;

			trianglesOut[strip] = i;
			trianglesOut[strip + 1] = i + poly.Length;
			trianglesOut[strip + 2] = next;
			trianglesOut[strip + 3] = i + poly.Length;
			trianglesOut[strip + 4] = next + poly.Length;
			trianglesOut[strip + 5] = next;
			strip += 6;
		}

		msh.vertices = vertices;
		msh.triangles = trianglesOut;
		msh.RecalculateNormals();
		msh.RecalculateBounds();

		return msh;
	}

}
