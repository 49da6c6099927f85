/*
 * A coroutine that briefly hands the camera to the archer. The player is disabled and the camera
 * holds on the archer for 2 s over two waits. The camera then returns to the player, which is
 * enabled again 0.5 s later.
 */
using UnityEngine;
using System.Collections;

public class Hub1_LookAtArcherThenBack : MonoBehaviour {
    private GameObject _archer, _camera, _ninja;

    private IEnumerator RunScript() {
        _archer = GameObject.Find("Archer");
        _camera = GameObject.FindWithTag("MainCamera");
        _ninja = GameObject.FindWithTag("Player");
        _ninja.SendMessage("Enable", false);
        _camera.SendMessage("SetTarget", _archer);
        yield return new WaitForSeconds (0.5f);
        yield return new WaitForSeconds (1.5f);
        _camera.SendMessage("SetTarget", _ninja);
        yield return new WaitForSeconds (0.5f);
        _ninja.SendMessage("Enable", true);
    }
}
