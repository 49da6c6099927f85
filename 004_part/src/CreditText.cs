/*
 * Makes one credit line by adding a TextMesh and MeshRenderer under the given parent, and places
 * each new line lower than the last through a shared static offset that ResetOffset puts back to
 * 3.
 */
using UnityEngine;

public class CreditText : MonoBehaviour
{
	private string _text;
	private Font _font;
	private MeshRenderer _mr;
	private TextMesh _tm;

	private static float _yoffset = 3;

	public static void ResetOffset()
	{
		_yoffset = 3;
	}

	public void ConfigureCreditText(Transform parent, bool isTitle, string text, Font font)
	{
		transform.parent = parent;

		_text = text;
		_font = font;

		_tm = (TextMesh)gameObject.AddComponent("TextMesh");
		_mr = (MeshRenderer)gameObject.AddComponent("MeshRenderer");

		if (_mr == null)
		{
			_mr = gameObject.GetComponent<MeshRenderer>();
		}

		_mr.material = _font.material;
		
		_tm.font = _font;
		_tm.text = _text;

		Bounds bounds = _mr.bounds;
		Vector3 size = (bounds.max - bounds.min) / 2;

		if (isTitle)
		{
			_yoffset += 2;
		}

		// Titles add 2 before and 1 after the usual 3: from 3, a title uses 8 and leaves 9, so the
		// next name uses 12.
		transform.localPosition -= size + new Vector3(0, _yoffset += 3, 0);

		if (isTitle)
		{
			_yoffset += 1;
		}
	}
}
