/*
 * Yes/no dialog that reports the pressed button through the OnUserChoice event, passing its own
 * GameObject so the handler can destroy it. SetOKButtonText turns it into a single-button dialog;
 * otherwise Start hides the OK label and shows the true and false labels.
 */
using UnityEngine;

public class UIDialogWindow : UIWindow {
	
	public UILabel windowText;
	public UILabel trueButtonText;
	public UILabel okButtonText;
	public UILabel falseButtonText;
	
	public delegate void UserChoice(bool choice, GameObject dialog);
	public event UserChoice OnUserChoice;
	
	protected bool _okButtonSet;
	
	protected void Start () {
		// A window shown with SetOKButtonText before its first frame keeps that OK button
		if (_okButtonSet) {
			return;
		}
		okButtonText.text = "OK";
		okButtonText.enabled = false;
		trueButtonText.enabled = true;
		falseButtonText.enabled = true;
	}

	public virtual void True() {
		// With no subscriber, the press is ignored.
		if (OnUserChoice != null) {
			OnUserChoice(true, gameObject);
		}
	}
	
	public virtual void False() {
		if (OnUserChoice != null) {
			OnUserChoice(false, gameObject);
		}
	}

	public void SetOKButtonText(string text) {
		// Blanks the true and false labels rather than disabling them, so only the OK button shows
		// text.
		trueButtonText.text = string.Empty;
		falseButtonText.text = string.Empty;
		okButtonText.text = text;
		okButtonText.parent.enabled = true;
		okButtonText.enabled = true;
		_okButtonSet = true;
	}
	
	public void SetTrueButtonText(string text) {
		trueButtonText.text = text;
	}
	
	public string GetTrueButtonText() {
		return trueButtonText.text;
	}
	
	public void SetFalseButtonText(string text) {
		falseButtonText.text = text;
	}
	
	public string GetFalseButtonText() {
		return falseButtonText.text;
	}
	
	public void SetWindowText(string text) {
		windowText.text = text;
	}
	
	public string GetWindowText() {
		return windowText.text;
	}
}
