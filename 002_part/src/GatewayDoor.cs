/*
 * Lets the player walk through this door to a paired door found by name. Pressing Up near an
 * unlocked door swings its hinge, pulls the player in, fades the camera out, moves the player and
 * camera to the paired door, then swings that door shut. A static flag stops two doors from
 * running at once. When a grid is assigned, a coroutine keeps the door locked while the grid's
 * parent holds any StateMachineAndMesh children, then shrinks and destroys the grid once none
 * remain.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class GatewayDoor : MonoBehaviour
{
    public AudioClip SFX_DoorOpen;
    public AudioClip SFX_DoorClose;
    public AudioClip SFX_OpenGrid;
    
    public string OtherDoorName; //Where will you end up after you go through this door?

    /// <summary>
    /// Resolved in Start from OtherDoorName; it falls back to this door's own transform when the
    /// name is not found or points back to this door.
    /// </summary>
    Transform OtherDoor;
    public Transform DoorGrid; //make SURE this is also correctly assigned to the door's corresponding lock;
    /// <summary>
    /// Parent of DoorGrid; its children that carry StateMachineAndMesh are the enemies that keep
    /// the door locked.
    /// </summary>
    Transform EnemyLock;

    [NonSerialized]
    static bool UsingDoor = false;
    /// <summary>
    /// Stays false when no DoorGrid is assigned, since CheckDoorGrid only runs in that case.
    /// </summary>
    bool doorLocked;

    virtual public void Start()
    {
        OtherDoor = null;
        GameObject otherdoorobj = GameObject.Find(OtherDoorName);
        if(otherdoorobj) OtherDoor = otherdoorobj.transform;
        if(otherdoorobj == gameObject){
            Debug.LogError("WARNING -- LACK OF SLEEP DETECTED (don't send a door leading to itself)");
            Debug.Break();
            OtherDoor = transform;
        }
        if (OtherDoor == null)
        {
            Debug.LogError("DOOR TRANSFORM LOST IN LEVEL!");
            Debug.Break();
            OtherDoor = transform;//Set to itself
        }
        if (DoorGrid)
        {
            EnemyLock = DoorGrid.parent;
            StartCoroutine(CheckDoorGrid());
        }

        UsingDoor = false;
    }

	virtual public void Update () {
        // Every door starts its own coroutine on each Up press; the distance and UsingDoor checks
        // in OnButtonPressed decide which one acts.
        if (Input.GetKeyDown(KeyCode.UpArrow)) StartCoroutine(OnButtonPressed(new Vector3()));
	}

    virtual public IEnumerator OnButtonPressed(Vector3 p)
    {
        GameObject ninja = GameObject.FindWithTag("Player");
        // Proceeds only when no door is in use, this door is unlocked and the player is closer
        // than 4 units.
        if (!UsingDoor && !doorLocked && !(Vector3.Distance(transform.position, ninja.transform.position) >= 4))
        {
            NinjaController nc = null;
            nc = (NinjaController)ninja.GetComponent("NinjaController");
            if (nc != null)
            {
                Debug.Log("Is ninja dead?");
                if (nc.IsNinjaDead())
                {
                    Debug.Log("Dead ninjas can't open doors");
                    yield break;
                }
                Debug.Log("I'm not dead!");
            }
            UsingDoor = true; //If you are using one, you can't use any other
            int i = 0;
            int steps = 20;
            Transform hinge = transform.Find("Hinge");

            if (SFX_DoorOpen) SoundManager.Instance().PlayOneShot(SFX_DoorOpen);

            // The hinge's X scale follows cos from 1 through 0 toward -1 over 20 fixed steps (i=10
            // gives 0), so the door seems to swing open. Meanwhile the player is sent toward door
            // + 2*(door - player), a point past the door.
            for (i = 0; i < steps; ++i)
            {
                hinge.transform.localScale = hinge.transform.localScale.WithX(Mathf.Cos(Mathf.PI * i / steps));
                ninja.SendMessage("Going", transform.position + 2 * (transform.position - ninja.transform.position));
                yield return new WaitForFixedUpdate();
            }
            Camera.main.SendMessage("FadeOut", 20);
            float hinge_pz = hinge.transform.position.z;
            // Moves the hinge just in front of the player in z so it draws over the player during
            // the second swing; the old z is restored afterwards.
            hinge.transform.position = hinge.transform.position.WithZ(ninja.transform.position.z - 1);
            for (i = 0; i < steps; ++i)
            {
                hinge.transform.localScale = hinge.transform.localScale.WithX(-Mathf.Cos(Mathf.PI * i / steps));
                // A lerp of 0.3 per step closes 30% of the remaining gap, pulling the player onto
                // the door's position.
                ninja.transform.position = Vector3.Lerp(ninja.transform.position, transform.position, 0.3f);
                yield return new WaitForFixedUpdate();
            }
            hinge.transform.localScale = hinge.transform.localScale.WithX(1);
            hinge.transform.position = hinge.transform.position.WithZ(hinge_pz);
            // The player keeps its own z and takes the paired door's x and y; the camera likewise
            // keeps its z.
            nc.SetNewPosition(new Vector3(OtherDoor.position.x, OtherDoor.position.y, ninja.transform.position.z));

            Camera.main.transform.position = new Vector3(OtherDoor.position.x, OtherDoor.position.y, Camera.main.transform.position.z);

            Camera.main.SendMessage("FadeIn", 20);
            hinge = OtherDoor.Find("Hinge");
            hinge_pz = hinge.transform.position.z;
            hinge.transform.position = hinge.transform.position.WithZ(ninja.transform.position.z - 1);

            if (SFX_DoorClose) SoundManager.Instance().PlayOneShot(SFX_DoorClose);

            // The paired door repeats the same two swings without moving the player, with its
            // hinge drawn in front only during the first swing.
            for (i = 0; i < steps; ++i)
            {
                hinge.transform.localScale = hinge.transform.localScale.WithX(Mathf.Cos(Mathf.PI * i / steps));
                yield return new WaitForFixedUpdate();
            }
            hinge.transform.position = hinge.transform.position.WithZ(hinge_pz);
            for (i = 0; i < steps; ++i)
            {
                hinge.transform.localScale = hinge.transform.localScale.WithX(-Mathf.Cos(Mathf.PI * i / steps));
                yield return new WaitForFixedUpdate();
            }
            hinge.transform.localScale = hinge.transform.localScale.WithX(1);
            // Cleared only after both doors finish, so the next Up press can start another
            // transition.
            UsingDoor = false;
        }
    }

    virtual public IEnumerator CheckDoorGrid()
    {
        doorLocked = true;
        while (DoorGrid)
        {
            yield return new WaitForSeconds(.1f); //while there's something to check
            // Checks every 0.1 s, but only while the grid is active in the hierarchy; an inactive
            // grid leaves the lock state unchanged.
            if (DoorGrid && DoorGrid.gameObject.activeInHierarchy)
            {
                object[] enemies = EnemyLock.GetComponentsInChildren(typeof(StateMachineAndMesh));
                if (doorLocked && enemies.Length == 0 && DoorGrid)
                {
                    Transform Grid = DoorGrid.Find("Grid");
                    if (SFX_OpenGrid) SoundManager.Instance().PlayOneShot(SFX_OpenGrid);
                    GameObject.Find("Message").SendMessage("StartShowMessage", "Opening Gate");
                    //Shrink it as it's being destroyed
                    for (float s = 1; s > 0; s -= .01f)
                    { //Linear
                        // Y scale falls by 0.01 per fixed step from 1, about 100 steps, before the
                        // grid is destroyed.
                        float newY = s;
                        Grid.localScale = Grid.localScale.WithY(newY);
                        yield return new WaitForFixedUpdate();
                    }
                    // Once destroyed, DoorGrid compares as null, so the while loop ends on a later
                    // pass.
                    Destroy(DoorGrid.gameObject);
                }
                // After the grid opens this becomes false, because enemies was empty.
                doorLocked = enemies.Length > 0;
            }
        }
    }
}
