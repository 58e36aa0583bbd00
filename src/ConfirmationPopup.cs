/*
 * Shows a yes/no popup with a title and message, reports the choice to the
 * ConfirmationPopupDelegate passed to Show, and hides itself.
 */
using UnityEngine;

public class ConfirmationPopup : MonoBehaviour
{
	public static ConfirmationPopup Instance;

	public UILabel LabelTitle;

	public UILabel LabelMsg;

	private ConfirmationPopupDelegate _delegate;

	private void Start()
	{
		ConfirmationPopup.Instance = this;
		// The popup starts hidden, and alpha is forced to 1 so the panel is fully opaque whenever
		// Show activates it.
		base.gameObject.SetActive(false);
		base.gameObject.GetComponent<UIPanel>().alpha = 1f;
	}

	private void OnDestroy()
	{
		ConfirmationPopup.Instance = null;
	}

	private void Update()
	{
	}

	public void Show(string title, string message, ConfirmationPopupDelegate callbackTarget)
	{
		this._delegate = callbackTarget;
		this.LabelTitle.text = title;
		this.LabelMsg.text = message;
		base.gameObject.SetActive(true);
	}

	public void YesBtnPressed(GameObject button)
	{
		// _delegate is assigned only in Show, so a button press must follow a Show call.
		this._delegate.popupDismissedWithConfirmation(true);
		base.gameObject.SetActive(false);
	}

	public void NoBtnPressed(GameObject button)
	{
		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
		this._delegate.popupDismissedWithConfirmation(false);
		base.gameObject.SetActive(false);
	}
}
