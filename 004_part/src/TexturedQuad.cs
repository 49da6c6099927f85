/*
 * Shows a texture on a unit quad attached to another object. Callers call Configure right after
 * AddComponent: it parents the quad with zero local position, unit scale and no rotation, and
 * stores the texture. Start runs later. It adds a MeshRenderer with a Transparent/Diffuse material
 * using that texture, and builds the quad mesh. Until Start has run the renderer does not exist,
 * and a texture passed to Configure after that is not applied.
 */
using UnityEngine;

// A class for holding one quad with a texture on it
public class TexturedQuad : MonoBehaviour
{
    /// <summary>
    /// Returns this so that creating and configuring can chain in one expression, as in FadeToBlack
    /// and Letterbox.
    /// </summary>
    public TexturedQuad Configure(GameObject parent, Texture2D texture)
    {
        // The parent is set first, so the local resets below are relative to the parent.
        this.transform.parent = parent.transform;
        _texture = texture;
        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = Vector3.one;
        this.transform.localRotation = Quaternion.identity;
        return this;
    }

	protected MeshFilter	meshFilter; 		// mesh filter for manual construction
	public MeshRenderer	meshRenderer; 		// to set uvRect on mesh renderer
	private Texture2D _texture;

	public void Start()
	{
		this.gameObject.AddComponent("MeshRenderer");
		meshRenderer = (MeshRenderer)this.gameObject.GetComponent( typeof( MeshRenderer ) );	
		meshRenderer.material.shader = Shader.Find("Transparent/Diffuse");
		meshRenderer.material.SetTexture("_MainTex", _texture);
		
		// build mesh quad	
		gameObject.AddComponent("MeshFilter");
		meshFilter	= (MeshFilter)GetComponent( typeof( MeshFilter ) );
		meshFilter.mesh = new Mesh();
		meshFilter.mesh.Clear();
		
		// Build quad for mesh filter
		Vector3[] vertices = new Vector3[4];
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
		
		// Same two triangles as in ScrollingTexture, sharing the edge from vertex 1 to vertex 2.
		tris[0] = 2; tris[1] = 1; tris[2] = 0;
		tris[3] = 1; tris[4] = 2; tris[5] = 3;	
		
		meshFilter.mesh.triangles = tris;

		Vector2 offset = new Vector2(0,0);
		// A scale of 1 shows the texture once across the quad.
		Vector2 scale = new Vector2(1,1);
		meshRenderer.material.SetTextureOffset("_MainTex", offset);
		meshRenderer.material.SetTextureScale("_MainTex", scale);
	}
}
