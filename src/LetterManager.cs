using UnityEngine;

/// <summary>
/// Holds the pooled letters by grid cell and lays them out on the board.
/// </summary>
public class LetterManager
{
	public const float TILE_SIZE = 58f;
	/// <summary>
	/// Height of the top row's centre in the original layout; rows go downward from it.
	/// </summary>
	public const float BOARD_TOP = 781f;

	public LetterBehavior[,] letters = new LetterBehavior[GameBehavior.PUZZLE_WIDTH_MEDIUM, GameBehavior.PUZZLE_HEIGHT_MEDIUM];
	private int numLetters;

	/// <summary>
	/// Letters fill the grid x-major: the n-th letter goes to x = n / 11, y = n % 11.
	/// </summary>
	public void AddLetterBehavior(LetterBehavior letterBehavior)
	{
		letterBehavior.gridX = numLetters / GameBehavior.PUZZLE_HEIGHT_MEDIUM;
		letterBehavior.gridY = numLetters % GameBehavior.PUZZLE_HEIGHT_MEDIUM;
		letters[letterBehavior.gridX, letterBehavior.gridY] = letterBehavior;
		numLetters++;
	}

	/// <summary>
	/// Lays out the width × height corner of the grid, centred across the screen.
	/// </summary>
	public void SetLetterPositions(int width, int height)
	{
		float left = (Globals.StandardWidth - width * TILE_SIZE) / 2 + TILE_SIZE / 2;
		for (int x = 0; x < width; ++x)
		{
			for (int y = 0; y < height; ++y)
			{
				Transform trans = letters[x, y].trans;
				trans.localPosition = new Vector3(left + x * TILE_SIZE, BOARD_TOP - y * TILE_SIZE, trans.localPosition.z);
			}
		}
	}
}
