using UnityEngine;

public static class MathUtil
{
    /// <summary>
    /// Picks an index with probability in proportion to its weight. With no positive weight at
    /// all, every index is equally likely.
    /// </summary>
    public static int PickRandomByRatio(float[] ratios)
    {
        float total = 0f;
        for (int i = 0; i < ratios.Length; i++)
        {
            if (ratios[i] > 0f)
                total += ratios[i];
        }
        if (total <= 0f)
            return Random.Range(0, ratios.Length);

        float pick = Random.value * total;
        int last = 0;
        for (int i = 0; i < ratios.Length; i++)
        {
            if (ratios[i] <= 0f)
                continue;
            if (pick < ratios[i])
                return i;
            pick -= ratios[i];
            last = i;
        }
        return last;
    }
}
