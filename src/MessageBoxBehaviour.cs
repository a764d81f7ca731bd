/*
 * Shows a message by setting its text and activating the window; hiding only deactivates the
 * window and leaves the text.
 */
using UnityEngine;

public class MessageBoxBehaviour : MonoBehaviour
{
	public enum MSGBOX_TYPE { OK }

	public GameObject goWindow;
	public tk2dTextMesh textMessage;

	private void Awake()
	{
		Globals.messageBoxBehavior = this;
	}

	public void Show(MSGBOX_TYPE type, string text)
	{
		textMessage.text = text;
		goWindow.SetActive(true);
	}

	/// <summary>
	/// The OK button.
	/// </summary>
	public void Hide()
	{
		goWindow.SetActive(false);
	}
}
