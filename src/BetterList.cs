using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// BetterList is a faster List+Array hybrid. The array allows for faster access than List,
/// and the list ensures linear growth that can be reused afterwards.
/// IMPORTANT: This approach sacrifices memory for the sake of access speed -- make sure to release() the
/// list when you won't be using it anymore. If you don't, then it will keep the allocated array instance
/// running, which may result in unnecessary garbage collection at a later point in time.
///
/// Example usage:
/// for (int i = 0, imax = list.size; i < imax; ++i)
/// {
///     Type val = list[i];
///     your_code;
/// }
/// </summary>

public class BetterList<T>
{
	/// <summary>
	/// Direct access to the buffer. Note that you should not use its Length parameter, but instead use BetterList.size.
	/// </summary>

	public T[] buffer;

	/// <summary>
	/// Direct access to the buffer's size. Note that it's only public for speed and efficiency. Don't modify this value.
	/// </summary>

	public int size = 0;

	/// <summary>
	/// Length of the allocated buffer.
	/// </summary>

	public int Length { get { return buffer.Length; } }

	/// <summary>
	/// For 'foreach' style iteration.
	/// </summary>

	public IEnumerator<T> GetEnumerator ()
	{
		if (buffer != null)
			for (int i = 0; i < size; ++i)
				yield return buffer[i];
	}

	/// <summary>
	/// Direct access using an index.
	/// </summary>

	public T this [int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	/// <summary>
	/// Increment the size of the buffer, allocating memory in the process.
	/// </summary>

	void AllocateMore ()
	{
		// Capacity doubles with a minimum of 4, so sizes go 4, 8, 16, and so on.
		T[] newList = (buffer != null) ? new T[Mathf.Max(buffer.Length << 1, 4)] : new T[4];
		if (buffer != null && size > 0) buffer.CopyTo(newList, 0);
		buffer = newList;
	}

	/// <summary>
	/// Trim the unnecessary memory, resizing the buffer to be of 'Length' size.
	/// Call this function only if you are sure that the buffer won't need to resize anytime soon.
	/// </summary>

	public void Trim ()
	{
		if (size > 0)
		{
			// Trimming with a size of 0 sets the buffer to null.
			if (size < buffer.Length)
			{
				T[] newList = new T[size];
				for (int i = 0; i < size; ++i) newList[i] = buffer[i];
				buffer = newList;
			}
		}
		else buffer = null;
	}

	/// <summary>
	/// Resize the buffer to be of the specified size.
	/// </summary>

	public void SetSize (int tLength)
	{
		if (tLength > 0)
		{
			// SetSize only shrinks the buffer. It does not change size, so size can end up larger
			// than the buffer after this call.
			if (tLength < buffer.Length)
			{
				T[] newList = new T[tLength];
				System.Array.Copy(buffer, 0, newList, 0, tLength);
				buffer = newList;
			}
		}
		else buffer = null;
	}

	/// <summary>
	/// Clear the array by resetting its size to zero. Note that the memory is not actually released.
	/// </summary>

	public void Clear () { size = 0; }

	/// <summary>
	/// Clear the array and release the used memory.
	/// </summary>

	public void Release () { size = 0; buffer = null; }

	/// <summary>
	/// Add the specified item to the end of the list.
	/// </summary>

	public void Add (T item)
	{
		if (buffer == null || size == buffer.Length) AllocateMore();
		buffer[size++] = item;
	}

	/// <summary>
	/// Add the specified items to the end of the list.
	/// </summary>

	public void AddRange (T[] arr, int count, int start_index = 0)
	{
		if (arr == null)
			return;

		// An empty list read from the start of arr takes arr itself as its buffer when arr is at
		// least as large as the buffer, rather than copying it.
		if ((buffer == null || size == 0) && start_index == 0)
		{
			// Should be way faster doing this array copy instead of BetterList looping..
			if (buffer != null && buffer.Length > arr.Length)
			{
				System.Array.Copy(arr, 0, buffer, 0, count);
			}
			else
			{
				buffer = arr;
			}

			size = count;

			return;
		}


		// From here count is read as an end index, so count minus start_index elements are copied.
		count -= start_index;

		// Expand size if needed.
		int newSize = size + count;
		if (buffer == null || newSize > buffer.Length)
			SetBufferSize(newSize);

		// Set the buffer parameters
		System.Array.Copy(arr, start_index, buffer, size, count);
		size = newSize;
	}

	public void SetBufferSize (int tLength)
	{
		// Let's just assume we can't set the array less then 4 minimum.
		tLength = Mathf.Max (tLength, 4);

		// Don't set smaller than the buffer.
		if (buffer != null && buffer.Length >= tLength)
			return;

		T[] temp = new T[tLength];
		if (buffer != null && size > 0)
		{ System.Array.Copy(buffer, 0, temp, 0, size); }

		// New buff size!
		buffer = temp;
	}

	/// <summary>
	/// Insert an item at the specified index, pushing the entries back.
	/// </summary>

	public void Insert (int index, T item)
	{
		if (buffer == null || size == buffer.Length) AllocateMore();

		if (index > -1 && index < size)
		{
			// AllocateMore runs beforehand so that buffer[size] exists for the shift.
			for (int i = size; i > index; --i) buffer[i] = buffer[i - 1];
			buffer[index] = item;
			++size;
		}
		else Add(item);
	}

	/// <summary>
	/// Returns 'true' if the specified item is within the list.
	/// </summary>

	public bool Contains (T item)
	{
		if (buffer == null) return false;
		for (int i = 0; i < size; ++i) if (buffer[i] != null && buffer[i].Equals(item)) return true;
		return false;
	}

	/// <summary>
	/// Return the index of the specified item.
	/// </summary>

	public int IndexOf (T item)
	{
		if (buffer == null) return -1;
		for (int i = 0; i < size; ++i) if (buffer[i] != null && buffer[i].Equals(item)) return i;
		return -1;
	}

	/// <summary>
	/// Remove the specified item from the list.
	/// </summary>

	public bool Remove (T item)
	{
		if (buffer != null)
		{
			// The null check stops a call on a null element. If nothing matches, the index is -1
			// and RemoveAt returns false.
			int index = System.Array.FindIndex<T>(buffer, 0, size, (T a) => { return a != null && a.Equals(item); });
			return RemoveAt(index);
		}

		return false;
	}

	/// <summary>
	/// Remove an item at the specified index.
	/// </summary>

	public bool RemoveAt (int index)
	{
		if (buffer != null && index < size && index >= 0)
		{
			// Decrement size!
			--size;
			// The last slot is not cleared, so the removed reference stays in the buffer until it
			// is overwritten.
			System.Array.Copy(buffer, index + 1, buffer, index, size - index);
			return true;
		}
		else
			return false;
	}

	/// <summary>
	/// Remove an item from the end.
	/// </summary>

	public T Pop ()
	{
		if (buffer != null && size != 0)
		{
			T val = buffer[--size];
			// The vacated slot is cleared so the buffer no longer holds the popped reference.
			buffer[size] = default(T);
			return val;
		}

		return default(T);
	}
	
	/// <summary>
	/// Mimic List's ToArray() functionality, except that in this case the list is resized to match the current size.
	/// </summary>

	public T[] ToArray () { Trim(); return buffer; }

	/// <summary>
	/// List.Sort equivalent. Doing a simple .Sort() call on the buffer would result in an error as the buffer is always the same size.
	/// </summary>
	public delegate int CompareFunc (T left, T right);

	/// <summary>
	/// This is a bubble sort, O(n²) in the worst case, and it keeps equal elements in their
	/// original order.
	/// </summary>
	public void Sort (CompareFunc comparer)
	{
		int start = 0;
		int max = size - 1;
		bool changed = true;

		// Nothing to sort
		if (size <= 1)
			return;

		while (changed)
		{
			changed = false;

			for (int i = start; i < max; ++i)
			{
				// Check for inverse relationship
				if (comparer(buffer[i], buffer[i + 1]) > 0)
				{
					T t = buffer[i];
					buffer[i] = buffer[i + 1];
					buffer[i + 1] = t;
					changed = true;
				}
				else if (!changed)
				{
					// No need to check this item next iteration
					// as nothing has changed
					start = (i != 0) ? (i - 1) : 0;
				}
			}
		}
	}
}
