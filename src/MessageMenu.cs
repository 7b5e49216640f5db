/*
 * Shows queued pop-up messages one at a time, each either a localized message box or a letter.
 * Callers queue entries with AppendMessage and then activate the object, and each activation
 * dequeues one entry and fills the matching panel. When an entry closes, the object is deactivated
 * and, if entries remain, reactivated, so OnEnable runs again and shows the next one. After the
 * last entry closes, the main menu switches submenu.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MessageMenu : PopUpMenu
{
	/// <summary>
	/// Empty base type that lets both entry kinds share one queue; ShowNextMessage tells them apart
	/// by their runtime type.
	/// </summary>
	private class MessageToShow { }

	private class MessageBoxToShow : MessageToShow
	{
		public string _headerText;

		public string _messageText;

		public string _confirmationText;
	}

	private class LetterToShow : MessageToShow
	{
		public string _letterText;

		public string _signatureText;
	}

	[Header("Message Box")]
	public RectTransform _messageBox;

	public TextMeshProUGUI _header;

	public TextMeshProUGUI _message;

	public TextMeshProUGUI _confirmation;

	[Header("Letter")]
	public RectTransform _letter;

	public TextMeshProUGUI _letterText;

	public TextMeshProUGUI _signatureText;

	/// <summary>
	/// AppendMessage fills this queue, and ShowNextMessage takes one entry from it per activation.
	/// </summary>
	private Queue<MessageToShow> _messagesToShow = new Queue<MessageToShow>();

	public int MessageCount => _messagesToShow.Count;

	protected override void OnEnable()
	{
		base.OnEnable();
		ShowNextMessage();
	}

	protected override bool OnBeforeDisappeared(bool confirmed)
	{
		// Only when the last queued message closes does the main menu move on to the demo
		// submenu (in the demo) or the game-mode submenu; earlier closes leave the submenu as it is.
		if (_messagesToShow.Count == 0)
		{
			MainMenu._menu.SetSubmenu(DemoController.Enabled ? MainMenu._menu._demoSubmenu : MainMenu._menu._gameModeSubmenu, instant: false);
		}
		return true;
	}

	protected override void OnAfterDisappeared(bool confirmed)
	{
		// Turning the object off and back on replays OnEnable, which shows the next entry with a
		// fresh appear animation.
		base.gameObject.SetActive(false);
		if (_messagesToShow.Count > 0)
		{
			base.gameObject.SetActive(true);
		}
	}

	private void ShowNextMessage()
	{
		MessageToShow messageToShow = _messagesToShow.Dequeue();
		if (messageToShow is MessageBoxToShow)
		{
			MessageBoxToShow messageBoxToShow = (MessageBoxToShow)messageToShow;
			// The header is wrapped in bold red rich-text tags before localization; letter text
			// and signatures below are shown without localization.
			_header.text = LocalizationController.LocalizeText("<b><color=#ff7777>" + messageBoxToShow._headerText + "</color></b>");
			_message.text = LocalizationController.LocalizeText(messageBoxToShow._messageText);
			_confirmation.text = LocalizationController.LocalizeText(messageBoxToShow._confirmationText);
			_messageBox.gameObject.SetActive(value: true);
			_letter.gameObject.SetActive(value: false);
		}
		else if (messageToShow is LetterToShow)
		{
			LetterToShow letterToShow = (LetterToShow)messageToShow;
			_letterText.text = letterToShow._letterText;
			_signatureText.text = letterToShow._signatureText;
			_messageBox.gameObject.SetActive(value: false);
			_letter.gameObject.SetActive(value: true);
		}
	}

	public void AppendMessage(string header, string message, string confirmation)
	{
		_messagesToShow.Enqueue(new MessageBoxToShow
		{
			_headerText = header,
			_messageText = message,
			_confirmationText = confirmation
		});
	}

	public void AppendMessage(string letterText, string signatureText)
	{
		_messagesToShow.Enqueue(new LetterToShow
		{
			_letterText = letterText,
			_signatureText = signatureText
		});
	}
}
