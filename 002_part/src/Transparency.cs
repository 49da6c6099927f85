using UnityEngine;

/// <summary>
/// Fades the object by writing one colour with the chosen alpha into every vertex of its mesh.
/// </summary>
[System.Serializable]
public class Transparency : MonoBehaviour {
	public float alpha;
	private Color color;
	private Color[] colors;
	private Mesh mesh;

	public Transparency() {
		alpha = 1.0f;
	}
	
	/// <summary>
	/// Reading meshFilter.mesh gives this object its own mesh instance, so other objects sharing
	/// the mesh are not faded.
	/// </summary>
	public virtual void Start() {
		MeshFilter meshFilter = ((MeshFilter)gameObject.GetComponent(typeof(MeshFilter)));
	
		// Make copy of mesh
		mesh = meshFilter.mesh;
	
		// Create new color array to mess with
		colors = new Color[mesh.vertexCount];
	
		color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	
		// Call SetAlpha
		SetAlpha(alpha);
	}
	
	/// <summary>
	/// Every vertex becomes white with this alpha, replacing any existing vertex colours.
	/// </summary>
	public virtual void SetAlpha(float a) {
		alpha = a;
	
		// Set alpha value
		color.a = alpha;
	
		// Loop through each vertice
		for (var i = 0; i < mesh.vertexCount; i++)
			// Set the mesh colours the same as the object colour- but with the new alpha applied
			colors[i] = color;
	
		// Now replace the old colours with new ones
		mesh.colors = colors;
	}
}
