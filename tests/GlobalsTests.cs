/*
 * Tests static helpers in Globals: bundle IDs and URL swaps by platform, file names from URLs,
 * dates packed into integers and a counter-based ID. Each test changes the static platform type,
 * and Dispose constructs the platform class anew afterwards.
 */
using System;
using Xunit;

public class GlobalsTests : IDisposable
{
	public void Dispose()
	{
		new NorvitiaPlatform();
	}

	[Fact]
	public void BundleIdentifierFollowsThePlatform()
	{
		NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.Amazon;
		// Amazon gives the same bundle ID as Android.
		Assert.Equal(Globals.ANDROIDID, Globals.GetBundleIdentifier());
		NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.iOS;
		Assert.Equal(Globals.IOSID, Globals.GetBundleIdentifier());
		NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.MacAppStore;
		Assert.Equal(Globals.MACID, Globals.GetBundleIdentifier());
		NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.Web;
		Assert.Equal("com.norvitia.web.wordsearchepic", Globals.GetBundleIdentifier());
	}

	[Fact]
	public void HttpsSwapGoesTheOtherWayOnTheMacAppStore()
	{
		NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.GooglePlay;
		// Every http in the string becomes https, including the one in the query; an empty string
		// stays empty.
		Assert.Equal("https://a.example/?next=https://b.example", Globals.GetHttpsUrl("http://a.example/?next=http://b.example"));
		Assert.Equal(string.Empty, Globals.GetHttpsUrl(string.Empty));

		NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.MacAppStore;
		// On the Mac App Store the swap goes the other way, from https to http.
		Assert.Equal("http://a.example/", Globals.GetHttpsUrl("https://a.example/"));
	}

	[Fact]
	public void WwwFileNameIsTheLastPathSegment()
	{
		Assert.Equal("levels.txt", Globals.ExtractWwwFilename("https://a.example/data/levels.txt"));
		// Backslashes also count as separators and a trailing one is skipped, so "data" comes
		// back; with no segment at all the result is empty.
		Assert.Equal("data", Globals.ExtractWwwFilename("https://a.example\\data/"));
		Assert.Equal(string.Empty, Globals.ExtractWwwFilename("//"));
	}

	[Fact]
	public void IntDatesRoundTripAndBadInputGivesNow()
	{
		DateTime day = new DateTime(2026, 2, 28);
		// A date packs as year times 10000 plus month times 100 plus day, so later days give
		// larger numbers.
		Assert.Equal(20260228, Globals.GetDateAsInt(day));
		Assert.Equal(day, Globals.GetIntDateAsDateTime(20260228));
		Assert.True(Globals.GetDateAsInt(day.AddDays(1)) > Globals.GetDateAsInt(day));

		// Zero, a seven-digit value, month 13 and a day past the month's end each give today's
		// date.
		foreach (int bad in new[] { 0, 2026022, 20261301, 20260230 })
		{
			Assert.Equal(Globals.GetTodaysDateAsInt(), Globals.GetDateAsInt(Globals.GetIntDateAsDateTime(bad)));
		}
	}

	[Fact]
	public void UniqueIdChangesOnEveryRead()
	{
		string first = Globals.uniqueGameObjectID;
		string second = Globals.uniqueGameObjectID;
		// Each read gives the next number in parentheses after a space, so the second read is the
		// first number plus one.
		Assert.Equal(" (" + (int.Parse(first.Trim(' ', '(', ')')) + 1) + ")", second);
	}
}
