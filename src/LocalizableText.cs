using Common.Managers;
using UnityEngine;
using UnityEngine.UI;
using static Common.Managers.LocalizationManager;

public class LocalizableText : MonoBehaviour
{
	public string key;

	public bool isUppercased;

	public string prefix = string.Empty;

	private void Start()
	{
		this.updateText();
	}

	/// <summary>
	/// A non-empty key replaces the Text's current content as the lookup key. The prefix is added
	/// after uppercasing, so it is neither localized nor uppercased.
	/// </summary>
	public void updateText()
	{
		string text = base.GetComponent<Text>().text;
		if (!string.IsNullOrEmpty(this.key))
		{
			text = this.key;
		}
		text = LocalizationManager.SharedManager.getLocalizeStringByKey(text);
		if (this.isUppercased)
		{
			text = text.ToUpper();
		}
		base.GetComponent<Text>().text = this.prefix + text;
	}

	private void OnEnable()
	{
		// Subscribed only while enabled, so labels that were disabled during a language change
		// update here.
		LocalizationManager.SharedManager.changeLanguage += this.updateText;
		this.updateText();
	}

	private void OnDisable()
	{
		LocalizationManager.SharedManager.changeLanguage -= this.updateText;
	}
}
