/*
 * Registers itself as Globals.menuHardPuzzles on wake and holds a made-menu flag.
 */
using UnityEngine;

public class MenuHardPuzzles : MonoBehaviour
{
	public bool hasMadeMenu;

	private void Awake()
	{
		Globals.menuHardPuzzles = this;
	}
}
