/*
 * Component whose only method, Main, does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class _Design : MonoBehaviour
{
	public virtual void Main()
	{
	}
}
