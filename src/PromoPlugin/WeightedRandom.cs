/*
 * Picks a random index with a chance that grows with each weight. The weights are turned into a
 * table of running totals scaled to end at 1, and a binary search finds where Random.value falls
 * in that table.
 */
using UnityEngine;

namespace PromoPlugin
{
public static class WeightedRandom {
   
  public static float[] CalcLookups(float[] weights) {
    float sum = 0;
     
    // calculate the sum of the weights
    for (int i = 0; i < weights.Length; i++)
      sum += weights[i];
     
    // create the lookups
    float[] result = new float[weights.Length];
     
    // Each entry adds the share of the current weight to the entry before it. For example, [1,3]
    // gives [0.25, 1.0].
    for (int i = 0; i < weights.Length; i++)
        result[i] = weights[i] / sum + (i == 0 ? 0 : result[i - 1]);
     
    return result;
  }

  /// <summary>
  /// Returns -1 for an empty array; otherwise the result is an index into the original weights.
  /// </summary>
  public static int RandomW(float[] weights) {
    weights = CalcLookups(weights);
    if (weights.Length > 0)
      return Binary_search(Random.value, weights);
    else
      return - 1;
  }
  
  private static int Binary_search(float needle, float[] lookups) {
    int high = lookups.Length - 1, low = 0, probe = 0;
    
    // A single entry always returns 0 without using the needle.
    if (lookups.Length < 2)
      return 0;
     
    while (low < high) {
      probe = (high + low) / 2;
      if (lookups[probe] < needle)
        low = probe + 1;
      else if (lookups[probe] > needle)
        high = probe - 1;
      else
        return probe;
    }
     
    // When the search closes on one entry, that entry is kept if its running total reaches the
    // needle, otherwise the next index is used. For example, with [0.25, 1.0] and 0.5, low moves
    // to 1, and 1.0 >= 0.5 gives 1.
    if (low != high)
      return probe;
    else
      return (lookups[low] >= needle) ? low : low + 1;
  }
}
}
