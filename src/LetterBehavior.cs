using UnityEngine;

/// <summary>
/// One letter tile on the board; the engine reports the pointer to it.
/// </summary>
public class LetterBehavior : MonoBehaviour
{
	public Transform trans;
	public tk2dTextMesh textLetter;
	public int wordPlacementIndex = -1;
	public int gridX;
	public int gridY;

	private void OnMouseDown()
	{
		Globals.gameBehavior.PointerDown(this);
	}

	private void OnMouseEnter()
	{
		Globals.gameBehavior.PointerEnter(this);
	}

	private void OnMouseExit()
	{
		Globals.gameBehavior.PointerExit(this);
	}
}
