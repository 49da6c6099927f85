/*
 * Plays the garden finale as two coroutines that move scene objects, steer the camera and player
 * through SendMessage, and show slideshows. Start looks up the named scene objects once. It hides
 * the geisha, scepter and drops, stops both particle emitters, and builds a one-pixel black
 * texture for a fade quad kept at zero scale. IntroScript points the camera at the statue and
 * shows the intro slideshow. TransformationScript runs the fades, the scepter's flight, the geisha
 * reveal, the archer's entrance and exit, and the drops, and it blocks on each slideshow until it
 * is hidden. Both coroutines read fields that Start fills, so Start must run before either
 * coroutine starts.
 */
using UnityEngine;
using System.Collections;

public class Garden4_Finale : MonoBehaviour {
    private GameObject _camera, _ninja, _geisha, _statue;
    private GameObject _storyWallIntro, _storyWallTransfo;
    private GameObject _scepter, _FXFlash, _FXDisappear;
    private GameObject _oldMaster, _archer;
    private GameObject _drop1, _drop2;
    /// <summary>
    /// The quad used as a full-screen fade; the fade loops animate the alpha of its renderer's
    /// material color.
    /// </summary>
    private GameObject _tq;
    private Texture2D _texture;

    void Start() {
        _geisha = GameObject.Find("Geisha");
        _statue = GameObject.Find("Statue");
        _storyWallTransfo = GameObject.Find("TransformationStoryWall");
        _FXDisappear = GameObject.Find("FX_Disappear");
        _oldMaster = GameObject.Find("OldMaster");
        // init state
        _geisha.renderer.enabled = false;
        _FXDisappear.particleEmitter.emit = false;
        _FXFlash = GameObject.Find("FX_Flash");
        _FXFlash.particleEmitter.emit = false;
        _scepter = GameObject.Find("Scepter");
        _scepter.renderer.enabled = false;
        _archer = GameObject.Find("Archer");
        // drops
        _drop1 = GameObject.Find("Goutte1");
        _drop2 = GameObject.Find("Goutte2");
        _drop1.renderer.enabled = false;
        _drop2.renderer.enabled = false;
        // screen fade
        _texture = new Texture2D(1, 1);
        // One black pixel is enough because the quad is scaled up and only its material alpha
        // changes. Apply uploads the pixel before the texture is passed to the quad.
        _texture.SetPixel(0,0, Color.black);
        _texture.Apply();
        _tq = new GameObject("textured quad");
        _tq.AddComponent<TexturedQuad>().Configure(this.gameObject, _texture);
        // Zero scale keeps the quad invisible until TransformationScript places it and scales it
        // to 50.
        _tq.transform.localScale *= 0f;
    }

    private IEnumerator IntroScript() {
        // The camera and player are looked up by tag each time the coroutine runs, not in Start.
        _camera = GameObject.FindWithTag("MainCamera");
        _ninja = GameObject.FindWithTag("Player");
        _ninja.SendMessage("Enable", false);
        _camera.SendMessage("SetTarget", _statue);
        yield return new WaitForSeconds (1.5f);
        // slideshow intro
        GameObject.Find("IntroFinaleSlideshow").SendMessage("Show");
        _storyWallIntro = GameObject.Find("IntroFinaleStoryWall");
        _storyWallIntro.SetActive(false);
        // end scene, back to normal
        _camera.SendMessage("SetTarget", _ninja);
    }

    private IEnumerator TransformationScript() {
        _camera = GameObject.FindWithTag("MainCamera");
        _ninja = GameObject.FindWithTag("Player");
        _ninja.SendMessage("Enable", false);
        _camera.SendMessage("SetTarget", _statue);
        // c starts clear; each loop below steps alpha toward 0 or 1 from whatever value the
        // previous loop left.
        Color c = new Color(0f,0f,0f, 0f);
        // place wall
        _tq.transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, 3.0f);
        // The quad is centred on the camera's x and y at the moment this runs, and its position is
        // set only here.
        _tq.transform.localScale = new Vector3(50f,50f,50f);
        // fade in
        for (int i = 0; i < 30; ++i) {
            c = Color.Lerp(c, new Color(0, 0, 0, 1), 0.1f);
            _tq.gameObject.renderer.material.color = c;
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds (0.5f);
        // start transformation
        // light appears
        _scepter.transform.position = _ninja.transform.position + Vector3.forward;
        // The scepter is quartered here and grown back toward 4× that scale below, which is its
        // size before this line.
        _scepter.transform.localScale *= 0.25f;
        _scepter.renderer.enabled = true;
        _FXFlash.transform.position = _scepter.transform.position;
        _FXFlash.particleEmitter.emit = true;
        // goes up
        Vector3 targetScale =  _scepter.transform.localScale * 4f;
        Vector3 targetPosition = _ninja.transform.position + (Vector3.up * 3f) + Vector3.back;
        for (int i = 0; i < 50; ++i) {
            _scepter.transform.localScale = Vector3.Lerp(_scepter.transform.localScale, targetScale, 0.08f);
            _scepter.transform.position = Vector3.Lerp(_scepter.transform.position, targetPosition, 0.1f);
            // The flash emitter is moved every step so its particles follow the scepter.
            _FXFlash.transform.position = _scepter.transform.position;
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds (1f);
        // goes down toward the statue
        Vector3 target = _statue.transform.position + Vector3.up;
        for (int i = 0; i < 40; ++i) {
            _scepter.transform.position = Vector3.Lerp(_scepter.transform.position, target, 0.1f);
            _FXFlash.transform.position = _scepter.transform.position;
            yield return new WaitForFixedUpdate();
        }
        // shrinks and goes down
        targetScale =  _scepter.transform.localScale * 0.25f;
        targetPosition = _scepter.transform.position + Vector3.down + Vector3.back;
        for (int i = 0; i < 40; ++i) {
            _scepter.transform.localScale = Vector3.Lerp(_scepter.transform.localScale, targetScale, 0.08f);
            _scepter.transform.position = Vector3.Lerp(_scepter.transform.position, targetPosition, 0.1f);
            _FXFlash.transform.position = _scepter.transform.position;
            yield return new WaitForFixedUpdate();
        }
        // geisha appears, statue disappears
        _scepter.renderer.enabled = false;
        _FXFlash.particleEmitter.emit = false;
        _geisha.renderer.enabled = true;
        _statue.renderer.enabled = false;
        // kim celebrate
        yield return new WaitForSeconds (0.6f);
        _ninja.SendMessage("Celebrate");
        yield return new WaitForSeconds (1f);
        // fade out
        for (int i = 0; i < 30; ++i) {
            c = Color.Lerp(c, new Color(0, 0, 0, 0), 0.1f);
            _tq.gameObject.renderer.material.color = c;
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds (1f);
        // slideshow transformation
        GameObject transformationSlideshow = GameObject.Find("TransformationSlideshow");
        transformationSlideshow.SendMessage("Show");
        Slideshow slideshow = transformationSlideshow.GetComponent("Slideshow") as Slideshow;
        // The sequence blocks until the slideshow reports that it is hidden. This wait polls every
        // 0.25 s; the later waits poll every fixed update.
        while (slideshow.IsVisible()) {
            yield return new WaitForSeconds (0.25f);
        }
        // hide story wall
        _ninja.SendMessage("Enable", false);
        _storyWallTransfo.SetActive(false);
        _camera.SendMessage("SetTarget", _ninja);
        // geisha moves up and down
        Vector3 basePositionGeisha = _geisha.transform.position;
        for (int i = 0; i < 50; ++i) {
            float y = Mathfx.Bounce(i / 50f) * 2f;
            _geisha.transform.position = basePositionGeisha + (Vector3.up * y);
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds (1.2f);
        // fade in
        for (int i = 0; i < 30; ++i) {
            c = Color.Lerp(c, new Color(0, 0, 0, 1), 0.1f);
            _tq.gameObject.renderer.material.color = c;
            yield return new WaitForFixedUpdate();
        }
        // slideshow archer
        GameObject archerSlideshow = GameObject.Find("ArcherSlideshow");
        archerSlideshow.SendMessage("Show");
        slideshow = archerSlideshow.GetComponent("Slideshow") as Slideshow;
        while (slideshow.IsVisible()) {
            yield return new WaitForFixedUpdate();
        }
        _ninja.SendMessage("Enable", false); // not really useful anyhow
        // archer comes in
        yield return new WaitForSeconds (1f);
        // The exit point is fixed before the archer moves: 30 units along -x from the archer's
        // starting position.
        Vector3 targetArcherPosition = _archer.transform.position + (Vector3.left * 30f);
        // Twenty steps at 12% toward the geisha cover 1 - 0.88^20 ≈ 92% of the gap, so the archer
        // stops short of the geisha's position.
        for (int i = 0; i < 20; ++i) {
            _archer.transform.position = Vector3.Lerp(_archer.transform.position, _geisha.transform.position, 0.12f);
            yield return new WaitForFixedUpdate();
        }
        // The camera switches to the old master before the exit, so the archer and geisha leave
        // while it frames the master.
        _camera.SendMessage("SetTarget", _oldMaster);
        _ninja.SendMessage("RecoilInSurprise");
        for (int i = 0; i < 20; ++i) {
            _archer.transform.position = Vector3.Lerp(_archer.transform.position, targetArcherPosition, 0.12f);
            // The geisha is snapped to the archer every step, so the two move off together.
            _geisha.transform.position = _archer.transform.position;
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds (0.5f);
        // final slideshow
        GameObject finalSlideshow = GameObject.Find("FinalSlideshow");
        finalSlideshow.SendMessage("Show");
        slideshow = finalSlideshow.GetComponent("Slideshow") as Slideshow;
        while (slideshow.IsVisible()) {
            yield return new WaitForFixedUpdate();
        }
        _ninja.SendMessage("Enable", false);
        yield return new WaitForSeconds (1f);
        // fade out
        for (int i = 0; i < 30; ++i) {
            // This fade-out takes alpha from about 0.96 to about 0.04 before the drops appear.
            c = Color.Lerp(c, new Color(0, 0, 0, 0), 0.1f);
            _tq.gameObject.renderer.material.color = c;
            yield return new WaitForFixedUpdate();
        }
        // drop between master and ninja
        _drop1.transform.position = _oldMaster.transform.position + new Vector3(-0.5f, 1.0f, -1.0f);
        Vector3 targetDrop1 = _drop1.transform.position + new Vector3(0f, -0.5f, 0f);
        _drop2.transform.position = _ninja.transform.position + new Vector3(0.5f, 1.0f, -1.0f);
        Vector3 targetDrop2 = _drop2.transform.position + new Vector3(0f, -0.5f, 0f);
        _drop1.renderer.enabled = true;
        _drop2.renderer.enabled = true;
        for (int i = 0; i < 30; ++i) {
            _drop1.transform.position = Vector3.Lerp(_drop1.transform.position, targetDrop1, 0.05f);
            _drop2.transform.position = Vector3.Lerp(_drop2.transform.position, targetDrop2, 0.05f);
            yield return new WaitForFixedUpdate();
        }
        _drop1.renderer.enabled = false;
        _drop2.renderer.enabled = false;
        yield return new WaitForSeconds (2f);
        // slideshow post final
        GameObject postFinalSlideshow = GameObject.Find("PostFinalSlideshow");
        postFinalSlideshow.SendMessage("Show");
        slideshow = postFinalSlideshow.GetComponent("Slideshow") as Slideshow;
        while (slideshow.IsVisible()) {
            yield return new WaitForFixedUpdate();
        }
        _ninja.SendMessage("Enable", false);
        yield return new WaitForSeconds (1f);
        // we're done :)
        _ninja.SendMessage("Enable", true);
        _camera.SendMessage("SetTarget", _ninja);
    }
}
