using UnityEngine;

namespace Norvitia
{
	/// <summary>
	/// Base class of the game's own behaviours.
	/// </summary>
	public class NorvitiaMonoBehaviour : MonoBehaviour
	{
	}
}
