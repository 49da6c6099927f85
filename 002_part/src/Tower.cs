/*
 * Component with empty Start and Main, so it gives its object no behaviour.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Tower : MonoBehaviour
{
	public virtual void Start() {}
	public virtual void Main() {}
}
