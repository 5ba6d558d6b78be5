using System.Runtime.Serialization;

namespace HackmeGameUtils
{
	public static class SerializationInfoExtensions
	{
		/// <summary>
		/// Any exception, whether from a missing name or a failed conversion, yields default(T) and
		/// false.
		/// </summary>
		public static bool TryGetValue<T>(this SerializationInfo serializationInfo, string name, out T value)
		{
			bool result;
			try
			{
				value = (T)((object)serializationInfo.GetValue(name, typeof(T)));
				result = true;
			}
			catch
			{
				value = default(T);
				result = false;
			}
			return result;
		}
	}
}
