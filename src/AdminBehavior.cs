using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AdminBehavior : MonoBehaviour
{
	public enum DelayedActionType { Seconds }

	public tk2dCamera tkCamera;
	public tk2dTextMesh textStars;

	private void Awake()
	{
		Globals.adminBehavior = this;
	}

	private void Start()
	{
		textStars.text = Globals.savegame.score.ToString();
		NorvitiaAdSystem.Instance.Setup();
		NorvitiaAdSystem.Instance.ShowStartupInterstitial();
	}

	/// <summary>
	/// Runs action after the delay; start it with StartCoroutine.
	/// </summary>
	public IEnumerator DelayedCoroutine(Action action, DelayedActionType type, float delay)
	{
		yield return new WaitForSeconds(delay);
		action();
	}

	public void AnalyticsLogEventWithParameters(string eventName, Dictionary<string, object> parameters)
	{
		Analytics.CustomEvent(eventName, parameters);
	}

	/// <summary>
	/// Updates the star counter to the new total.
	/// </summary>
	public void EarnedStars(int oldStars, int newStars)
	{
		textStars.text = newStars.ToString();
	}
}
