// Stand-in for the 2D Toolkit renderer (tk2d): text meshes, sliced sprites and the camera keep
// the values the game sets; nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public const float CharacterWidth = 20f;
	public const float LineHeight = 36f;

	public string text = string.Empty;
	public Color color = Color.white;

	/// <summary>Estimates the size from the character count, at a fixed width per character.</summary>
	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		Bounds bounds = new Bounds();
		bounds.size = new Vector3(str.Length * CharacterWidth, LineHeight, 0);
		return bounds;
	}
}

public class tk2dSlicedSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector2 dimensions;
}

public class tk2dCamera : MonoBehaviour
{
}
