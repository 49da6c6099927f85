/*
 * Builds two red quads under this object and slides them in as letterbox bars, then back out.
 * Start makes a 1x1 red texture and attaches two TexturedQuad bars. It waits one frame, hides the
 * bars, and then runs EaseIn. EaseIn starts EaseOut when it finishes, and each takes 100
 * fixed-update steps.
 */
using UnityEngine;
using System.Collections;

public class Letterbox : MonoBehaviour
{
    private GameObject topBar; 
    private GameObject bottomBar;

    public Letterbox()
    {
    }

    // Use this for initialization
    IEnumerator Start()
    {
        Texture2D tex = new Texture2D(1,1);
        tex.SetPixel(0, 0, Color.red);
        tex.Apply();

        topBar = new GameObject("top bar");
        topBar.AddComponent<TexturedQuad>().Configure(this.gameObject, tex);
        bottomBar = new GameObject("bottom bar");
        bottomBar.AddComponent<TexturedQuad>().Configure(this.gameObject, tex);

        // The bars are 16 wide and 2 tall in the parent's local units.
        Vector3 barScale = new Vector3(16, 2, 1);

        topBar.transform.localScale = barScale;
        bottomBar.transform.localScale = barScale;

        // The bars' renderers come from their TexturedQuad's Start, which runs before the next frame.
        yield return null;
        topBar.renderer.enabled = false;
        bottomBar.renderer.enabled = false;

        StartCoroutine(EaseIn());
    }

    IEnumerator EaseIn()
    {
        topBar.renderer.enabled = true;
        bottomBar.renderer.enabled = true;

        float offset = 0;

        for (int i = 0; i < 100; i++)
        {
            // Each step covers 5% of the remaining distance to 1.5. After 100 steps the offset is
            // about 1.49, so the bars move from y ±6 to about ±4.5.
            offset = Mathf.Lerp(offset, 1.5f, 0.05f);
            topBar.transform.localPosition = new Vector3(0, 6 - offset, 1);
            bottomBar.transform.localPosition = new Vector3(0, -6 + offset, 1);

            yield return new WaitForFixedUpdate();
        }

        StartCoroutine(EaseOut());
    }

    IEnumerator EaseOut()
    {
        float offset = 1.5f;

        for (int i = 0; i < 100; i++)
        {
            // Lerp(0, offset, 0.95) equals offset × 0.95. After 100 steps the offset is about
            // 0.009, so the bars end almost back at ±6.
            offset = Mathf.Lerp(0, offset, 0.95f);
            topBar.transform.localPosition = new Vector3(0, 6 - offset, 1);
            bottomBar.transform.localPosition = new Vector3(0, -6 + offset, 1);

            yield return new WaitForFixedUpdate();
        }

        topBar.renderer.enabled = false;
        bottomBar.renderer.enabled = false;
    }
}
