// Stand-in for the 2D Toolkit renderer (tk2dCamera, tk2dSpriteAnimator, tk2dSpriteAnimationClip). A plain stand-in, not tk2d's code.
using System.Collections.Generic;
using UnityEngine;

public class tk2dCameraSettings
{
	/// <summary>The viewport rect, 0 to 1 of the screen.</summary>
	public Rect rect = new Rect(0f, 0f, 1f, 1f);
}

public class tk2dCamera : MonoBehaviour
{
	public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();
	/// <summary>The visible area in world units around the camera; the host sets it.</summary>
	public Rect ScreenExtents;
}

public class tk2dSpriteAnimationClip
{
	public string name;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	readonly List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();

	/// <summary>The clip of that name (made on first request, as the art is not here).</summary>
	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		tk2dSpriteAnimationClip clip = clips.Find(c => c.name == name);
		if (clip == null) { clip = new tk2dSpriteAnimationClip { name = name }; clips.Add(clip); }
		return clip;
	}
}
