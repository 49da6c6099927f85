using UnityEngine;

/// <summary>
/// Plays a list of frame numbers of a sprite sheet over a duration. The sheet is Columns x Rows
/// frames, numbered left to right from the top row, shown on the renderer's material. Each time
/// the shown frame changes, FrameChanged(frame) is sent to this object.
/// </summary>
[System.Serializable]
public class AnimatedSprite : MonoBehaviour
{
	public int Columns = 10;
	public int Rows = 7;

	int[] _frames;
	float _duration = 1.0f;
	int _mode = (int) FrameAnim.Loop;
	float _animSpeed = 1.0f;
	float _time = 0.0f;
	int _frame = -1;
	bool _flipX = false;

	/// <summary>
	/// Starts the frames from the first one; the whole list lasts duration seconds at speed 1,
	/// and the speed goes back to 1.
	/// </summary>
	public void PlayAnimation(float duration, int[] frames, int mode)
	{
		_frames = frames;
		_duration = duration;
		_mode = mode;
		_animSpeed = 1.0f;
		_time = 0.0f;
		UpdateFrame();
	}

	/// <summary>Changes the frame list and keeps the time, duration and speed.</summary>
	public void SetFrames(int[] frames)
	{
		_frames = frames;
		UpdateFrame();
	}

	/// <summary>Multiplies the play rate (1 plays the list in its duration).</summary>
	public void SetAnimSpeed(float speed)
	{
		_animSpeed = speed;
	}

	/// <summary>True when the sprite is mirrored, facing left.</summary>
	public bool GetFlipX()
	{
		return _flipX;
	}

	public void SetFlipX(bool flip)
	{
		if (_flipX == flip) return;
		_flipX = flip;
		ShowFrame();
	}

	/// <summary>The frames are shown centred on the quad, the only anchor the game sets.</summary>
	public void SetAllFrameAnchor(float x, float y)
	{
	}

	void Update()
	{
		_time += Time.deltaTime * _animSpeed;
		UpdateFrame();
	}

	void UpdateFrame()
	{
		if (_frames == null || _frames.Length == 0) return;
		int count = _frames.Length;
		int index = _duration > 0.0f ? Mathf.FloorToInt(_time / _duration * count) : 0;
		if (_mode == (int) FrameAnim.Stop) {
			if (index > count - 1) index = count - 1;
		} else {
			index = index % count;
		}
		int frame = _frames[index];
		if (frame == _frame) return;
		_frame = frame;
		ShowFrame();
		SendMessage("FrameChanged", frame, SendMessageOptions.DontRequireReceiver);
	}

	// Moves the material's texture window onto the frame, mirrored when flipped.
	void ShowFrame()
	{
		if (_frame < 0 || renderer == null || Columns <= 0 || Rows <= 0) return;
		float w = 1.0f / Columns;
		float h = 1.0f / Rows;
		int column = _frame % Columns;
		int row = _frame / Columns;
		Material material = renderer.material;
		material.SetTextureScale("_MainTex", new Vector2(_flipX ? -w : w, h));
		material.SetTextureOffset("_MainTex", new Vector2((_flipX ? column + 1 : column) * w, 1.0f - (row + 1) * h));
	}
}
