/*
 * Adds a try-style read to SerializationInfo that reports failure instead of throwing.
 */
using System.Runtime.Serialization;

namespace HackmeGameUtils
{
	public static class SerializationInfoExtensions
	{
		public static bool TryGetValue<T>(this SerializationInfo serializationInfo, string name, out T value)
		{
			try
			{
				value = (T)serializationInfo.GetValue(name, typeof(T));
				return true;
			}
			catch
			{
				// Any failure, whether a missing name or a bad cast, gives default(T) and false.
				value = default(T);
				return false;
			}
		}
	}
}
