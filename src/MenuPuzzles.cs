/*
 * Registers itself as Globals.menuPuzzles on wake and holds a made-menu flag.
 */
using UnityEngine;

public class MenuPuzzles : MonoBehaviour
{
	public bool hasMadeMenu;

	private void Awake()
	{
		Globals.menuPuzzles = this;
	}
}
