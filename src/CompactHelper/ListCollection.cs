/*
 * A list whose indexer returns default(T) instead of throwing, e.g. index 3 or -1 of a three-item
 * list.
 */
using System.Collections.Generic;

namespace CompactHelper
{
	public class ListCollection<T> : List<T>
	{
		public new T this[int index]
		{
			get => index >= 0 && this.Count - index > 0 ? base[index] : default(T);
		}
		public object SyncRoot { get; } = new object();
		
		public ListCollection() { }
		public ListCollection(IEnumerable<T> item) { this.AddRange(item); }
	}
}
