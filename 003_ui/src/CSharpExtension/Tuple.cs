/*
 * Mutable pair and triple holders; the constructor fills every slot, and each property can be
 * reassigned afterwards.
 */
using System;

namespace CSharpExtension
{
	public class Tuple<T1,T2>
	{
		public T1 first{get;set;}
		public T2 second{get;set;}

		public Tuple(T1 f,T2 s)
		{
			first = f;
			second = s;
		}
	}
	
	public class Tuple<T1,T2,T3>
	{
		public T1 first{get;set;}
		public T2 second{get;set;}
		public T3 third{get;set;}

		public Tuple(T1 f,T2 s,T3 t)
		{
			first = f;
			second = s;
			third = t;
		}
	}
}
