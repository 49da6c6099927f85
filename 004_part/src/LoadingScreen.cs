/*
 * Draws a texture over the full screen that fades in from transparent white and survives scene
 * loads. On FadeOutAndDestroy it fades out and destroys itself about one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingScreen : MonoBehaviour {
	public Texture _texture;
    private Color _color;
    private Color _targetColor;
	// Use this for initialization
    void Start()
    {
		DontDestroyOnLoad(gameObject);
        _color = new Color(1f, 1f, 1f, 0f);
        _targetColor = Color.white;
    }

    void FadeOutAndDestroy()
    {
		StartCoroutine(FadeOutAndDestroyCoroutine());
    }
	
	private IEnumerator FadeOutAndDestroyCoroutine() {
		_targetColor = new Color(1f, 1f, 1f, 0f);
		for (int i=0; i < 10; i++)
		{
			yield return new WaitForSeconds(0.1f);
		}
		Destroy(this.gameObject);
	}

    void OnGUI()
    {
        // Each OnGUI call moves the colour 15% closer to the target, so the fade advances per GUI
        // event rather than on a timer.
        _color = Color.Lerp(_color, _targetColor, 0.15f);
        GUI.color = _color;
        GUI.DrawTexture(MenuPage.ScaledRect(0, 0, 480, 320, false), _texture);
    }
}
