/*
 * Turns this object into a textured quad that follows the main camera and scrolls its texture.
 * Start adds a MeshRenderer with a premultiplied alpha-blended particle shader, builds a unit quad
 * mesh, and tiles the texture twice each way. Update moves the texture offset by offsetPerFrame
 * scaled by deltaTime, so the rate is per second. It also moves the object to the camera's x and y
 * while keeping its own z.
 */
using UnityEngine;

public class ScrollingTexture : MonoBehaviour
{
	public Texture texture;

	protected MeshFilter	meshFilter; 		// mesh filter for manual construction
	protected MeshRenderer	meshRenderer; 		// to set uvRect on mesh renderer
	
	private Vector2 currentOffset = Vector2.zero;
	public Vector2 offsetPerFrame = Vector2.zero;
	
	void Start () {
		gameObject.AddComponent("MeshRenderer");
		meshRenderer = (MeshRenderer)GetComponent( typeof( MeshRenderer ) );	
		meshRenderer.material.shader = Shader.Find("Particles/Alpha Blended Premultiply");
		meshRenderer.material.SetTexture("_MainTex", texture);
		
		// build mesh quad	
		gameObject.AddComponent("MeshFilter");
		meshFilter	= (MeshFilter)GetComponent( typeof( MeshFilter ) );
		meshFilter.mesh = new Mesh();
		meshFilter.mesh.Clear();
		
		// Build quad for mesh filter
		Vector3[] vertices = new Vector3[4];
		// A unit square centred on the origin in the xy plane. The transform's scale sets its
		// size.
		vertices[0] = new Vector3(-.5f, -.5f, 0);
		vertices[1] = new Vector3( .5f, -.5f, 0);
		vertices[2] = new Vector3(-.5f,  .5f, 0);
		vertices[3] = new Vector3( .5f,  .5f, 0);
		meshFilter.mesh.vertices = vertices;
		
		Vector2[] uvs = new Vector2[4];
		uvs[0] = new Vector2(0, 0);
		uvs[1] = new Vector2(1, 0);
		uvs[2] = new Vector2(0, 1);
		uvs[3] = new Vector2(1, 1);		
		meshFilter.mesh.uv = uvs;
		
		int[] tris = new int[6];
		
		// Two triangles that share the edge from vertex 1 to vertex 2. Their winding decides which
		// face is drawn.
		tris[0] = 2; tris[1] = 1; tris[2] = 0;
		tris[3] = 1; tris[4] = 2; tris[5] = 3;	
		
		meshFilter.mesh.triangles = tris;

		Vector2 offset = new Vector2(0,0);
		// With the texture's wrap mode set to repeat, a scale of 2 shows it twice along each axis.
		Vector2 scale = new Vector2(2,2);
		meshRenderer.material.SetTextureOffset("_MainTex", offset);
		meshRenderer.material.SetTextureScale("_MainTex", scale);
	}
	
	// Update is called once per frame
	void Update () {
		currentOffset += offsetPerFrame * Time.deltaTime;
		renderer.material.SetTextureOffset("_MainTex", currentOffset);
		
		if( Camera.main )
		{
			Vector3 pos = Camera.main.transform.position;
			// Keeping its own z holds the quad at its depth while it follows the camera in x and
			// y.
			pos.z = transform.position.z;
			
			transform.position = pos;
		}
	}
}
