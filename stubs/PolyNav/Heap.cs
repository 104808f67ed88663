// Stand-in for the PolyNav 2D navigation package: a binary min-heap whose RemoveFirst gives the lowest item.
using System.Collections.Generic;

namespace PolyNav
{
	public class Heap<T> where T : IHeapItem<T>
	{
		T[] items;
		int count;

		public Heap(int maxSize)
		{
			items = new T[maxSize > 0 ? maxSize : 1];
		}

		public int Count => count;

		public void Add(T item)
		{
			if (count == items.Length)
				System.Array.Resize(ref items, items.Length * 2);
			item.heapIndex = count;
			items[count] = item;
			count++;
			SortUp(item);
		}

		public T RemoveFirst()
		{
			T first = items[0];
			count--;
			if (count > 0)
			{
				items[0] = items[count];
				items[0].heapIndex = 0;
				items[count] = default(T);
				SortDown(items[0]);
			}
			else
			{
				items[0] = default(T);
			}
			return first;
		}

		// The item's stored index may be left over from an earlier heap, so check the slot too.
		public bool Contains(T item)
		{
			int index = item.heapIndex;
			return index >= 0 && index < count && EqualityComparer<T>.Default.Equals(items[index], item);
		}

		public void UpdateItem(T item)
		{
			SortUp(item);
			SortDown(item);
		}

		void SortUp(T item)
		{
			while (item.heapIndex > 0)
			{
				int parentIndex = (item.heapIndex - 1) / 2;
				T parent = items[parentIndex];
				if (item.CompareTo(parent) >= 0)
					break;
				Swap(item, parent);
			}
		}

		void SortDown(T item)
		{
			while (true)
			{
				int left = item.heapIndex * 2 + 1;
				int right = left + 1;
				if (left >= count)
					break;
				int smallest = left;
				if (right < count && items[right].CompareTo(items[left]) < 0)
					smallest = right;
				if (items[smallest].CompareTo(item) >= 0)
					break;
				Swap(item, items[smallest]);
			}
		}

		void Swap(T a, T b)
		{
			int indexA = a.heapIndex;
			int indexB = b.heapIndex;
			items[indexA] = b;
			items[indexB] = a;
			a.heapIndex = indexB;
			b.heapIndex = indexA;
		}
	}
}
