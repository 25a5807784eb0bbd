using System.Collections.Generic;

namespace VALLATIA.Portable
{
	/// <summary>
	/// A one-to-one map that can be read both ways: each key and each value appears once.
	/// </summary>
	public sealed class Bidictionary<TK, TV>
	{
		private readonly Dictionary<TK, TV> forward = new Dictionary<TK, TV>();
		private readonly Dictionary<TV, TK> backward = new Dictionary<TV, TK>();

		public IDictionary<TK, TV> Forward => forward;

		public int Count => forward.Count;

		/// <summary>
		/// Adds the pair unless the key or the value is already there; returns whether it was added.
		/// </summary>
		public bool Add(TK key, TV value)
		{
			if (forward.ContainsKey(key) || backward.ContainsKey(value))
				return false;
			forward.Add(key, value);
			backward.Add(value, key);
			return true;
		}

		public void AddRange(IEnumerable<KeyValuePair<TK, TV>> pairs)
		{
			foreach (var pair in pairs)
				Add(pair.Key, pair.Value);
		}

		public void Clear()
		{
			forward.Clear();
			backward.Clear();
		}

		/// <summary>
		/// Finds the key of a value; a null value has none.
		/// </summary>
		public bool TryBackward(TV value, out TK key)
		{
			key = default(TK);
			return value != null && backward.TryGetValue(value, out key);
		}
	}
}
