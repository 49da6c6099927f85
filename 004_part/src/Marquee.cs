/*
 * Shows a translated message on this object's TextMesh and on a shadow copy found by the name
 * "Shadow". Awake stores the latest instance for the static ShowMessage. Each message runs as a
 * coroutine that waits for the _lock held by the one before it, so messages play one at a time.
 * The message slides in, holds, and slides out, then both renderers are hidden.
 */
using UnityEngine;
using System.Collections;

public class Marquee : MonoBehaviour
{
    private static Marquee _instance = null;
    void Awake()
    {
        _instance = this;
    }

    private GameObject _shadow;
    private bool _lock = false;
    void Start()
    {
        _shadow = GameObject.Find("Shadow");
        this.EnableRenderer(false);
    }

    private void EnableRenderer(bool enable)
    {
        this.gameObject.renderer.enabled = enable;
        _shadow.renderer.enabled = enable;
    }

    /// <summary>
    /// Does nothing if no Marquee has woken yet.
    /// </summary>
    public static void ShowMessage(string message)
    {
        if (_instance != null)
        {
            _instance.StartShowMessage(message);
        }
    }

    private void StartShowMessage(string message)
    {
        // The text is translated here, when the message is queued, not when it is shown.
        StartCoroutine(ShowMessageCoroutine(Localization.Translate(message)));
    }

    private IEnumerator ShowMessageCoroutine(string message)
    {
        while (_lock)
        {
            yield return new WaitForFixedUpdate();
        }

        _lock = true;

        // The lock is taken before this point, so the text is not replaced while an earlier
        // message is still showing.
        TextMesh tm = (TextMesh)this.GetComponent(typeof(TextMesh));
        tm.text = message;

        TextMesh tms = (TextMesh)_shadow.GetComponent(typeof(TextMesh));
        tms.text = message;

        EnableRenderer(true);

        // Entry, hold and exit take 20, 60 and 20 fixed-update steps. Only local x moves, and
        // distance scales how far.
        float distance = 30;
        int frames = 20;
        int pause = 60;

        for (int i = 0; i < frames; i++)
        {
            float offset = -distance + distance * Mathfx.SmoothStep(i, 0, frames);
            this.gameObject.transform.localPosition = new Vector3(-offset, 0, 0);
            yield return new WaitForFixedUpdate();
        }
        for (int i = 0; i < pause; i++)
        {
            this.gameObject.transform.localPosition = Vector3.zero;
            yield return new WaitForFixedUpdate();
        }
        for (int i = 0; i < frames; i++)
        {
            float offset = distance * Mathfx.SmoothStep(i, 0, frames);
            this.gameObject.transform.localPosition = new Vector3(-offset, 0, 0);
            yield return new WaitForFixedUpdate();
        }

        EnableRenderer(false);
        // The lock is released last, so a queued message starts only after both renderers are
        // hidden.
        _lock = false;
    }
}
