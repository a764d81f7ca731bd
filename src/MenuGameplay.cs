using UnityEngine;

/// <summary>
/// The gameplay screen: the letter pool, the timer and the finished window.
/// </summary>
public class MenuGameplay : MonoBehaviour
{
	public LetterPool poolLetters;
	public Transform prefabLetter;
	public GameObject goFinishedWindow;
	public tk2dTextMesh textFinishedTime;
	public tk2dTextMesh textFinishedBestTime;

	private float timerSeconds;
	private bool isTimerRunning;

	private void Awake()
	{
		Globals.menuGameplay = this;
	}

	private void Update()
	{
		if (isTimerRunning)
		{
			timerSeconds += Time.deltaTime;
		}
	}

	public void SetTimer(int seconds)
	{
		timerSeconds = seconds;
		isTimerRunning = true;
	}

	public int GetTimerSeconds()
	{
		return (int)timerSeconds;
	}

	public void EndTimer()
	{
		isTimerRunning = false;
	}

	public void DoFinishAnimation(string previousBestTime)
	{
		textFinishedTime.text = KTimer.SecondsToClockString(GetTimerSeconds(), false, false, true, false);
		textFinishedBestTime.text = previousBestTime;
	}
}

/// <summary>
/// A pool that spawns copies of a prefab under itself.
/// </summary>
public class LetterPool : MonoBehaviour
{
	public Transform Spawn(Transform prefab)
	{
		Transform spawned = Instantiate(prefab);
		spawned.parent = transform;
		return spawned;
	}
}
