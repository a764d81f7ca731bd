// Stand-in for the game's error-log server, which takes the crash reports that
// NorvitiaExceptionHandler posts as forms. It keeps each report, prints one line for it and
// answers with the report's number. The start hands WWW to it through WWW.handler.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ErrorLogServer
{
	public static readonly List<WWWForm> reports = new List<WWWForm>();

	public static string Receive(string url, WWWForm form)
	{
		reports.Add(form);
		Console.WriteLine("[error log] report " + reports.Count + ": " + form.fields["Error"] + " | " + form.fields["Data"]);
		return "report " + reports.Count;
	}
}
