// Stand-in for the UnityScript runtime library's dynamic Array (UnityScript.Lang.Array).
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array
	{
		readonly List<object> items = new List<object>();
		public int length => items.Count;
		public object this[int index] { get => items[index]; set => items[index] = value; }
		public void push(object value) => items.Add(value);

		/// <summary>Removes and returns the first item.</summary>
		public object Shift()
		{
			var first = items[0];
			items.RemoveAt(0);
			return first;
		}
	}
}
