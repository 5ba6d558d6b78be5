using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common.Managers
{
	/// <summary>
	/// Texts by key from Resources/Localization/&lt;language&gt;.txt, one key=value a line; the
	/// system language first, Russian or else English.
	/// </summary>
	public class LocalizationManager
	{
		public static LocalizationManager SharedManager { get; } = new LocalizationManager();

		public event Action changeLanguage;

		private Dictionary<string, string> table = new Dictionary<string, string>();
		private string currentLanguage;

		private LocalizationManager()
		{
			language = Application.systemLanguage == SystemLanguage.Russian ? "ru" : "en";
		}

		/// <summary>
		/// Setting it loads that language's table and tells the labels.
		/// </summary>
		public string language
		{
			get
			{
				return currentLanguage;
			}
			set
			{
				currentLanguage = value;
				table.Clear();
				foreach (string line in Resources.Load<TextAsset>("Localization/" + value).text.Split('\n'))
				{
					int separator = line.IndexOf('=');
					if (separator > 0)
					{
						table[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
					}
				}
				changeLanguage?.Invoke();
			}
		}

		/// <summary>
		/// The key itself when the table lacks it.
		/// </summary>
		public string getLocalizeStringByKey(string key)
		{
			return table.TryGetValue(key, out string text) ? text : key;
		}
	}
}
