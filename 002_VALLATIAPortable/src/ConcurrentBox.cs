/*
 * Holds one value whose getter and setter both take the same private lock, so reads and writes
 * from different threads never run at once.
 */
namespace VALLATIA.Portable
{
	public sealed class ConcurrentBox<T>
	{
		public T Value { 
			get
			{
				lock(lockObject)
				{
					return value;
				}
			}
			set
			{
				lock(lockObject)
				{
					this.value = value;
				}
			}
		}

		private readonly object lockObject = new object();
		private T value;

		public ConcurrentBox(T value = default) => this.value = value;
	}
}
