/*
 * Each nextNumber read returns a static counter and then increments it; reset restarts it at zero.
 */
using UnityEngine;

namespace SolneDex.Core
{
	public static class ObjectID
	{
		private static int number;

		public static int nextNumber
		{
			get
			{
				return number++;
			}
		}
		public static void reset()
		{
			number=0;
		}
	}
}
