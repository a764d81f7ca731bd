using UnityEngine;

/// <summary>
/// Keeps its transform at anchorOffset from the bottom centre of the screen.
/// </summary>
public class GuiAnchor : MonoBehaviour
{
	public Vector2 anchorOffset;

	public void Setup()
	{
		transform.localPosition = new Vector3(Globals.StandardWidth / 2 + anchorOffset.x, anchorOffset.y, transform.localPosition.z);
	}

	private void Update()
	{
		Setup();
	}
}
