/*
 * Fades the alpha of a black quad, or of storeTex if one is set, drawn in front of this object.
 * Start builds the quad, scales it by 50 and moves it one unit forward. FadeOut shows the quad
 * before fading, and FadeIn hides it after fading. Both run RunFadingLoop for a number of
 * fixed-update steps, 50 by default. _effect and _texture are static, so every instance fades the
 * quad made by the latest Start.
 */
using System.Collections;
using UnityEngine;

public class FadeToBlack : MonoBehaviour
{
    private static TexturedQuad _effect = null;
    private static Texture2D _texture = null;
	public Texture2D storeTex;

    void Start()
    {
		if(storeTex != null)
		{
			_texture = storeTex;
		}
		else
		{
        	// The black 1x1 texture is made only once and then reused. A later storeTex replaces
        	// it for all instances.
        	if (_texture == null)
        	{
            	_texture = new Texture2D(1, 1);
            	_texture.SetPixel(0, 0, Color.black);
            	_texture.Apply();
        	}
		}

        _effect = new GameObject("Black").AddComponent<TexturedQuad>().Configure(this.gameObject, _texture);
        _effect.transform.localScale *= 50;
        _effect.transform.localPosition += Vector3.forward;
    }

    public IEnumerator FadeOut()
    {
        yield return StartCoroutine(FadeOut(50));
    }

    public IEnumerator FadeOut(int delay)
    {
        _effect.gameObject.SetActive(true);
        yield return StartCoroutine(RunFadingLoop(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), delay) );
    }

    public IEnumerator FadeIn()
    {
        yield return StartCoroutine(FadeIn(50));
    }

    public IEnumerator FadeIn(int delay)
    {
        yield return StartCoroutine(RunFadingLoop(new Color(0, 0, 0, 1), new Color(0, 0, 0, 0), delay));
        _effect.gameObject.SetActive(false);
    }

    private bool _inFadingLoop = false;

    private IEnumerator RunFadingLoop(Color from, Color to, int delay)
    {
        // Waits while this instance is already fading, so its fades run one after another.
        while (_inFadingLoop)
        {
            yield return new WaitForFixedUpdate();
        }

        _inFadingLoop = true;

        if (_texture != null)
        {
            Debug.Log("Fade texture is not null");
            _effect.gameObject.renderer.material.color = from;
            for(int i=0; i<delay; i++)
            {
                // Each step lerps from the previous result. At i = 0 nothing moves. With delay 50,
                // the step at i = 25 closes half of the remaining gap.
                from = Color.Lerp(from, to, (float)i / (float)delay);
                _effect.gameObject.renderer.material.color = from;
                yield return new WaitForFixedUpdate();
            }
        }

        _inFadingLoop = false;
    }
}
