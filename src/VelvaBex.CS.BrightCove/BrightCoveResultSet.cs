/*
 * Holds one set of typed query results plus a total record count that is set separately, so it
 * need not equal Items.Count.
 */
using System.Collections.Generic;

namespace VelvaBex.CS.BrightCove
{
	public class BrightCoveResultSet<T> where T : BrightCoveObjectBase
	{
		private List<T> _items;

		private int _itemCount;

		public BrightCoveResultSet()
		{
			_items = new List<T>();
		}

		public List<T> Items
		{
			get { return _items; }
			set { _items = value; }
		}

		public int TotalRecords
		{
			get { return _itemCount; }
			set { _itemCount = value; }
		}
	}
}
