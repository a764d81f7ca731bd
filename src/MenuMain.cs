/*
 * Registers itself as Globals.menuMain on wake, which menu switching looks up.
 */
using UnityEngine;

public class MenuMain : MonoBehaviour
{
	private void Awake()
	{
		Globals.menuMain = this;
	}
}
