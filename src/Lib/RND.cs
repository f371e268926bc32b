/*
 * Coin flip: returns true when Random.value exceeds 0.5, logging each drawn value.
 */
using UnityEngine;

namespace Lib
{
	public class RND
	{
		public static bool FlipCoin()
		{
			float value = Random.value;
			Debug.Log(value);
			return value > 0.5;
		}
	}
}
