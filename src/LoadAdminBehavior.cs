using Norvitia;
using UnityEngine;

/// <summary>
/// The game's own start-up: platform, texts and the save, before anything else starts.
/// </summary>
public class LoadAdminBehavior : MonoBehaviour
{
	private void Awake()
	{
		Globals.loadAdminBehavior = this;
		Globals.norvitiaPlatform = new NorvitiaPlatform();
		Globals.textManager = new TextManager("en_texts");
		Globals.saveManager = new NorvitiaSaveManager();
		Globals.saveManager.Load();
		Globals.HasRunInit = true;
	}
}
