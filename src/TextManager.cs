using System.Collections.Generic;

/// <summary>
/// The game's texts, read from a resource file of KEY=Text lines.
/// </summary>
public class TextManager
{
	private Dictionary<string, string> texts = new Dictionary<string, string>();

	public TextManager(string resourceName)
	{
		string file = Globals.norvitiaPlatform.ReadTextFile(resourceName);
		foreach (string line in (file ?? string.Empty).Split('\n'))
		{
			int separator = line.IndexOf('=');
			if (separator > 0)
			{
				texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
			}
		}
	}

	public string GetText(string key, string fallback)
	{
		string text;
		return texts.TryGetValue(key, out text) ? text : fallback;
	}
}
