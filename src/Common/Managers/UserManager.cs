/*
 * Holds one lazily created player record. The first SharedManager read loads user.dat from the
 * persistent data folder with BinaryFormatter, or makes a new User when the file is absent.
 * saveCurrentUser writes currentUser back over that file; nothing is written before it is called.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Common.Models;
using UnityEngine;

namespace Common.Managers
{
	/// <summary>
	/// Holds the player, loaded from the save under Application.persistentDataPath or new.
	/// </summary>
	public class UserManager
	{
		private static UserManager sharedManager;

		public static UserManager SharedManager
		{
			get
			{
				return sharedManager ?? (sharedManager = new UserManager());
			}
		}

		public User currentUser;

		private static string savePath
		{
			get
			{
				return Path.Combine(Application.persistentDataPath, "user.dat");
			}
		}

		public UserManager()
		{
			if (!File.Exists(savePath))
			{
				currentUser = new User();
				return;
			}
			using (FileStream stream = File.OpenRead(savePath))
			{
				currentUser = (User)new BinaryFormatter().Deserialize(stream);
			}
		}

		public void saveCurrentUser()
		{
			// CreateDirectory does nothing when the folder already exists.
			Directory.CreateDirectory(Application.persistentDataPath);
			using (FileStream stream = File.Create(savePath))
			{
				new BinaryFormatter().Serialize(stream, currentUser);
			}
		}
	}
}
