/*
 * Switches the renderer's main texture between gamePadTexture and nonGamePadTexture whenever
 * PlayStationInput.PSPhoneSlided changes. After each switch it reloads any LocalizedMaterialAsset.
 * _prevStatus starts false, so the texture is left alone until the flag is first seen true.
 */
using UnityEngine;

public class GamePadMaterial : MonoBehaviour
{
    public Texture gamePadTexture;
    public Texture nonGamePadTexture;

    private MeshRenderer _renderer;
    private LocalizedMaterialAsset _localized;
    private bool _prevStatus;

    void Start()
    {
        _renderer = (MeshRenderer)gameObject.GetComponent("MeshRenderer");
        _localized = (LocalizedMaterialAsset)gameObject.GetComponent("LocalizedMaterialAsset");
    }
    // Update is called once per frame
    void Update()
    {
        if (_renderer != null)
        {
            // Only changes in the flag trigger a swap, not its steady value.
            if (PlayStationInput.PSPhoneSlided && !_prevStatus)
            {
                _renderer.material.mainTexture = gamePadTexture;
                if (_localized != null)
                {                    
                    _localized.LoadAssets();
                }
            }
            else if (!PlayStationInput.PSPhoneSlided && _prevStatus)
            {
                _renderer.material.mainTexture = nonGamePadTexture;
                if (_localized != null)
                {                    
                    _localized.LoadAssets();
                }
            }
            // This is updated only while a MeshRenderer exists. Without one, the component does
            // nothing.
            _prevStatus = PlayStationInput.PSPhoneSlided;
        }
    }
}
