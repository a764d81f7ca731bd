/*
 * Offers a rating prompt through the message box; the instance is looked up in the scene on first
 * use and then cached.
 */
using UnityEngine;

public class NorvitiaNetwork : MonoBehaviour
{
	/// <summary>
	/// Puzzles to complete before the game asks for a rating.
	/// </summary>
	public const int RATE_MIN_PUZZLES = 5;

	private static NorvitiaNetwork s_Instance = null;

	public static NorvitiaNetwork Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(NorvitiaNetwork)) as NorvitiaNetwork;
			}
			return s_Instance;
		}
	}

	public void AskRate(bool canOpen)
	{
		// Asks only when allowed, not yet rated, and at least five puzzles have been completed.
		if (canOpen && !Globals.savegame.hasRated && Globals.savegame.numPuzzlesCompleted >= RATE_MIN_PUZZLES)
		{
			Globals.messageBoxBehavior.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.textManager.GetText("RATE QUESTION", string.Empty));
		}
	}
}
