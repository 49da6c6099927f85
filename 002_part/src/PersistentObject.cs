/*
 * Base component that keeps its object alive across scene loads.
 */
using System;
using UnityEngine;

[Serializable]
public class PersistentObject : MonoBehaviour
{
	public virtual void Awake() => UnityEngine.Object.DontDestroyOnLoad(this);
	public virtual void Main() {}
}
