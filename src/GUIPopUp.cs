using UnityEngine;

/// <summary>
/// The message box of the menu, reached through the static instance set in Awake. ShowPopUp fills
/// in its labels and plays it in; its close button sends HidePopUp.
/// </summary>
public class GUIPopUp : MonoBehaviour
{
	public PanelTransitionContainer popUpContainer;
	public UILabel titleLabel;
	public UILabel messageLabel;
	public GameObject closeButton;
	public UILabel closeButtonLabel;

	private string defaultButtonText;

	public static GUIPopUp instance;

	private void Awake()
	{
		instance = this;
		defaultButtonText = closeButtonLabel.text;
		popUpContainer.gameObject.SetActive(false);
	}

	/// <summary>
	/// showCloseButton shows the button that closes the pop-up; an empty buttonText keeps the
	/// button's own label.
	/// </summary>
	public void ShowPopUp(string title, string message, bool showCloseButton, string buttonText)
	{
		titleLabel.text = title;
		messageLabel.text = message;
		closeButtonLabel.text = string.IsNullOrEmpty(buttonText) ? defaultButtonText : buttonText;
		closeButton.SetActive(showCloseButton);
		popUpContainer.TransitionIn();
	}

	private void HidePopUp()
	{
		popUpContainer.TransitionOut();
	}
}
