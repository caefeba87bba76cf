namespace TORVATRA.Unity
{
	using System.Collections.Generic;

	/// <summary>
	/// The entries of a REST answer (its "entry": one object, or a list), in order.
	/// </summary>
	public class RestApiResult<T>
	{
		public List<T> entry = new List<T>();

		/// <summary>
		/// The first entry, or default(T) when the answer has none.
		/// </summary>
		public T GetFirstEntry()
		{
			return entry.Count > 0 ? entry[0] : default(T);
		}
	}
}
