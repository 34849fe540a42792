/*
 * Carries the damage amount of a single hit as an integer.
 */
using UnityEngine;

namespace Night
{
	public class HitInfo
	{
		public int damage;
	}
}
