namespace VALLATIA.Portable.Serial.Connections
{
	public sealed class ConcurrentBox<T>
	{
		private readonly object lockObject = new object();
		private T value;

		/// <summary>
		/// A lock guards every get and set, so a value written on one thread can be read on
		/// another.
		/// </summary>
		public ConcurrentBox(T value = default(T))
		{
			this.value = value;
		}

		public T Value
		{
			get
			{
				lock (lockObject)
				{
					return value;
				}
			}
			set
			{
				lock (lockObject)
				{
					this.value = value;
				}
			}
		}
	}
}
