using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holder of the sequence StringTable folds into its stream key.
/// </summary>
internal static class v
{
	/// <summary>
	/// Iterator over the four bytes of vf, lowest first, each as a value from 0 to 255. Built the
	/// way the compiler builds an iterator: the constructor takes the state (-2 for a sequence not
	/// yet enumerated) and vf is the start value; the first GetEnumerator on the creating thread
	/// hands out this object, later ones a fresh copy.
	/// </summary>
	internal sealed class aq : IEnumerable<int>, IEnumerator<int>
	{
		internal int vf;

		private int state;

		private int current;

		private int value;

		private int index;

		private readonly int threadId;

		internal aq(int state)
		{
			this.state = state;
			this.threadId = System.Environment.CurrentManagedThreadId;
		}

		public IEnumerator<int> GetEnumerator()
		{
			aq result;
			if (this.state == -2 && this.threadId == System.Environment.CurrentManagedThreadId)
			{
				this.state = 0;
				result = this;
			}
			else
			{
				result = new aq(0);
			}
			result.value = this.vf;
			result.index = 0;
			return result;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public int Current
		{
			get
			{
				return this.current;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return this.current;
			}
		}

		public bool MoveNext()
		{
			if (this.state != 0 || this.index >= 4)
			{
				this.state = -1;
				return false;
			}
			this.current = (this.value >> (this.index * 8)) & 255;
			this.index++;
			return true;
		}

		public void Reset()
		{
			throw new System.NotSupportedException();
		}

		public void Dispose()
		{
			this.state = -1;
		}
	}
}
