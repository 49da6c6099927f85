/*
 * Swaps the main texture of this object's MeshRenderer material for the current-language version.
 * Reading material gives the renderer its own material instance.
 */
using UnityEngine;

public class LocalizedMaterialAsset : LocalizedAsset
{
	public string _assetExtension = "tga";
		
	#region implemented abstract members of LocalizedAsset
	public override void LoadAssets ()
	{	
		MeshRenderer meshRenderer = (MeshRenderer)gameObject.GetComponent("MeshRenderer");
		if (meshRenderer != null) {
			if (meshRenderer.material.mainTexture != null)
				meshRenderer.material.mainTexture = TranslateAsset (meshRenderer.material.mainTexture); //ne fonctionne que pour 1 texture a cause du suffix
		}
			
	}
	#endregion
}
