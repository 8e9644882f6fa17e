/*
 * Builds a one-dimensional Perlin profile with one sample per column, shifted along the noise by a
 * seed-derived offset so that equal seeds give equal maps.
 */
using UnityEngine;

public static class Noise
{
    public static float[] GenerateNoise1D(int worldSize, float worldScale, int seed, float offsetMultiplier)
    {
        float[] noiseMap = new float[worldSize];
    
        System.Random pseudoRandom = new System.Random(seed);
        float offset = pseudoRandom.Next(-100000, 100000) * offsetMultiplier;
        
        for (int x = 0; x < worldSize; x++)
        {
            float sample = (x + offset) / worldScale;
            noiseMap[x] = Mathf.PerlinNoise(sample, 0f);
        }
        
        return noiseMap;
    }
}
