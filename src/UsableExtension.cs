using System;
using System.Collections.Generic;

public static class UsableExtension
{
	public static void ResetUsed<T>(this List<T> list) where T : ZombieSlamGame.UsableWeighted
	{
		list.ForEach(i => i.used = false);
	}

	/// <summary>
	/// Returns a weighted random unused item from the list, and marks the item as used.
	/// If all items have already been used, all items are reset to unused and then the search is performed.
	/// </summary>
	/// <returns>A weighted, random, unused item, or null if no items are weighted.</returns>
	/// <param name="list">The List of Usable items you want to iterate through.</param>
	/// <param name="exclude">An item you want to exclude from the search, or null.</param>
	public static T GetWeightedRandomUnused<T>(this List<T> list, T exclude = null) where T : ZombieSlamGame.UsableWeighted
	{
		return GetWeightedRandom(list, exclude, true);
	}

	/// <summary>
	/// Returns a weighted random item from the list.
	/// </summary>
	/// <returns>A weighted, random, item, or null if no items are weighted.</returns>
	/// <param name="list">The List of Usable items you want to iterate through.</param>
	/// <param name="exclude">An item you want to exclude from the search, or null.</param>
	public static T GetWeightedRandomAny<T>(this List<T> list, T exclude) where T : ZombieSlamGame.UsableWeighted
	{
		return GetWeightedRandom(list, exclude, false);
	}

	/// <summary>
	/// Items with weight 0 are never selected and never reset.
	/// </summary>
	private static T GetWeightedRandom<T>(this List<T> list, T exclude, bool markUsed) where T : ZombieSlamGame.UsableWeighted
	{
		int totalWeight = 0;

	    T selected = null;
	    foreach (T current in list)
	    {
	        int weight = current.weight;

	        if (weight == 0)
	        {
	            continue;
	        }

	        if (current == exclude)
	        {
	            continue;
	        }

            // Used items are skipped only in the unused mode; the "any" mode ignores the used flag
            // entirely.
            if (markUsed && current.used)
	        {
				continue;
	        }

	        // Reservoir-style pick: each eligible item replaces the current choice with
	        // probability weight / running total, so after one pass every item is chosen in
	        // proportion to its weight. Weights 2, 1, 3: the third replaces with chance 3/6.
	        int random = UnityEngine.Random.Range(0, totalWeight + weight);
	        if (random >= totalWeight)
	        {
	            selected = current;
	        }

	        totalWeight += weight;
	    }

	    // Nothing eligible on the first pass means every weighted, non-excluded item is used (or
	    // none exist); the second pass clears their flags and picks again, so null is returned
	    // only when no item has nonzero weight besides the excluded one.
	    if (selected == null)
        {
	        totalWeight = 0;
	        foreach (T current in list)
	        {
	            int weight = current.weight;
	            
	            if (weight == 0)
	            {
	                continue;
	            }
	            
	            if (current == exclude)
	            {
	                continue;
	            }

	            // The excluded item keeps its used flag, since it is skipped before this reset.
	            if (markUsed)
	            {
	                current.used = false;
	            }
	            
	            int random = UnityEngine.Random.Range(0, totalWeight + weight);
	            if (random >= totalWeight)
	            {
	                selected = current;
	            }
	            
	            totalWeight += weight;
	        }
        }

		// Marked after the reset so the fresh cycle starts with the chosen item already used.
		if (markUsed && selected != null)
		{
			selected.used = true;
		}

		return selected;
	}
}
