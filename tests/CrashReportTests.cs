/*
 * Sends crash logs through the exception handler. The constructor's handler captures every upload
 * and checks that each goes to the error-log address. Report logs an error and then runs a frame
 * so the upload takes place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CrashReportTests : GameTest
{
	private List<WWWForm> sent = new List<WWWForm>();

	public CrashReportTests()
	{
		WWW.handler = (url, form) =>
		{
			Assert.Equal("https://errorlog.example/logerror.php", url);
			sent.Add(form);
			return "ok";
		};
	}

	private void Report(string error, string data)
	{
		scene.exceptionHandler.CrashLog(error, "at Game.Update()", data);
		Engine.Frame(1f / 30f);
	}

	[Fact]
	public void AnErrorIsSentOnceWithTheDeviceAndGame()
	{
		Report("Boom", "level 3");

		WWWForm form = Assert.Single(sent);
		// The first report carries a "First -> " prefix on its error; the later one does not.
		Assert.Equal("First -> Boom", form.fields["Error"]);
		Assert.Equal("at Game.Update()", form.fields["StackTrace"]);
		Assert.Equal("level 3", form.fields["Data"]);
		Assert.Equal("Word Search Epic - GooglePlay", form.fields["Product"]);
		Assert.Equal("1.0.9 - 15", form.fields["Version"]);
		Assert.Equal("Scene Main", form.fields["LoadedLevelName"]);
		Assert.Equal("Android", form.fields["Platform"]);
		Assert.Equal(SystemInfo.deviceModel, form.fields["DeviceModel"]);
		Assert.Equal("Logged! ok", scene.exceptionHandler.result);

		// The same error with the same data is not sent again and a plain log sends nothing, but
		// new data sends a second report.
		Report("Boom", "level 3");
		Debug.Log("Only a note");
		Engine.Frame(1f / 30f);
		Assert.Single(sent);

		Report("Boom", "level 4");
		Assert.Equal(2, sent.Count);
		Assert.Equal("Boom", sent[1].fields["Error"]);
	}

	[Fact]
	public void NoMoreThanTheLimitIsSentAndAFailedUploadGivesNoResult()
	{
		// One report more than the limit is made, and the limit is the number sent.
		for (int i = 0; i <= NorvitiaExceptionHandler.LIMIT_CRASHES; ++i)
		{
			Report("Error " + i, string.Empty);
		}
		Assert.Equal(NorvitiaExceptionHandler.LIMIT_CRASHES, sent.Count);

		Restart();
		// An upload that throws leaves the handler's result empty.
		WWW.handler = (url, form) => { throw new Exception("offline"); };
		Report("Boom", string.Empty);
		Assert.Equal(string.Empty, scene.exceptionHandler.result);
	}
}
