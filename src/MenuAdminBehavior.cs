/*
 * Registers itself in Globals on wake and switches screens by deactivating the old menu's object,
 * then activating the new one's; Main maps to the main menu, Gameplay to the gameplay screen.
 */
using UnityEngine;

/// <summary>
/// Switches between the menus.
/// </summary>
public class MenuAdminBehavior : MonoBehaviour
{
	public enum MenuType { Main, Gameplay }

	public GameObject goTopMenu;

	private void Awake()
	{
		Globals.menuAdminBehavior = this;
	}

	public void StartTransition(MenuType from, MenuType to)
	{
		GetMenu(from).SetActive(false);
		GetMenu(to).SetActive(true);
	}

	public void HideTopMenu()
	{
		goTopMenu.SetActive(false);
	}

	private GameObject GetMenu(MenuType type)
	{
		return type == MenuType.Main ? Globals.menuMain.gameObject : Globals.menuGameplay.gameObject;
	}
}
