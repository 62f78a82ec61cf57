/*
 * Looks up a tutorial balloon by name, returning null when the key is null, empty or absent.
 */
using System;
using System.Collections.Generic;

namespace ValvaTec
{
	public static class BalloonTutorialSpotViewModelDictionaryExtensions
	{

		public static BalloonTutorialSpotViewModel GetValueOrNull(this Dictionary<String, BalloonTutorialSpotViewModel> self, String key)
		{
			BalloonTutorialSpotViewModel result = null;
			// Testing the key first avoids ContainsKey throwing on a null key.
			if (!string.IsNullOrEmpty(key) && self.ContainsKey(key))
			{
				result = self[key];
			}

			return result;
		}
	}
}
