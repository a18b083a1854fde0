/*
 * Keeps values both in insertion order, for lookup by index with Get(int), and by key, for
 * Get(Object). Put on a key that is already present drops its old value and appends the new one,
 * so putting a key again moves it to the end.
 */
using System;
using System.Collections;

namespace Leaf.PacketRoutingPlugin
{
	public class OrderedMap
	{
		private ArrayList list;
		private Hashtable map;
		public OrderedMap()
		{
			list = new ArrayList();
			map = new Hashtable();
		}
		public void Put(Object key,Object val)
		{
			if(map[key]!=null)
			{
				Object obj = map[key];
				list.Remove(obj);
				map.Remove(key);
			}
			list.Add(val);
			map.Add(key,val);
		}
		public int Count()
		{
			return list.Count;
		}
		public Object Get(int i)
		{
			return list[i];
		}
		public Object Get(Object key)
		{
			return map[key];
		}
		public void Remove(Object key)
		{
			Object obj = Get(key);
			if(obj!=null)
			{
				list.Remove(obj);
				map.Remove(key);
			}
		}
	}
}
