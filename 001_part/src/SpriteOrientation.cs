/*
 * After each frame's updates, this object copies the main camera's rotation, then tilts itself.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteOrientation : MonoBehaviour
{
  public SpriteOrientation()
  {
  }
  
  public virtual void LateUpdate ()
  {
    transform.rotation = Camera.main.transform.rotation;
    // This runs after the copy, so the -90 degree turn is about the object's own X axis.
    transform.Rotate(-90, 0, 0);
  }
  
  public virtual void Main ()
  {
  }
}
