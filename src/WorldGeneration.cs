/*
 * Seeds two noise rows, one for terrain height and one for props, then fills the world column by
 * column in a coroutine. Each cell's tile is stored in WorldManager.world before SetBlock fills
 * it, because SetBlock reads that array. A panel shows progress, and the pathfinding grid is built
 * once at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class WorldGeneration : MonoBehaviour
{
    [Header("Settings")]
    public int worldSize;
    public int worldHeight;
    
    [Space(10)]
    public float blocksScale;
    public float propsScale;
    public float worldHeightMultiplier; // for hills
    public int seed;
    
    [Space(10)]
    public int chunkSize;
    
    [Header("References")]
    public GameObject tile;
    public GameObject information;
    public TMP_Text informationText;
    public UnityEngine.UI.Image informationSlider;
    
    private void Start()
    {
        seed = UnityEngine.Random.Range(-10000, 10000);
        
        float[] blocksMap = Noise.GenerateNoise1D(worldSize, blocksScale, seed, 1);
        // Uses the same seed with a doubled offset multiplier, so the props row comes from a
        // different stretch of noise than the heights.
        float[] propsMap = Noise.GenerateNoise1D(worldSize, propsScale, seed, 2);
        
        StartCoroutine(GenerateTerrain(blocksMap, propsMap));
    }

    IEnumerator GenerateTerrain(float[] blocksMap, float[] propsMap)
    {
        information.SetActive(true);
        informationText.text = "Génératon du terrain...";
        informationSlider.fillAmount = 0;
        // Yields one frame so the panel is drawn before the first heavy column.
        yield return null;
        
        WorldManager.world = new BlockObject[worldSize, worldHeight];
        int chunkFilled = 0;
        for (int x = 0; x < blocksMap.Length; x++)
        {
            // Surface row: for example, noise 0.5 with multiplier 20 gives floor(10) + 64 = 74.
            int yMax = Mathf.FloorToInt(blocksMap[x] * worldHeightMultiplier) + 64;
            for (int y = 0; y < worldHeight; y++)
            {
                GameObject tileIns = Instantiate(tile, new Vector2(x + 0.5f, y + 0.5f), Quaternion.identity, transform);
                tileIns.name = $"{x} - {y}";

                BlockObject blockObject = tileIns.GetComponent<BlockObject>();
                
                WorldManager.world[x, y] = blockObject;

                // Passing true skips the per-block pathfinding rebuild, since the grid is built
                // once after the loop.
                WorldManager.SetBlock(x, y, BiomeAtlas.Instance.biomes[0].GetBlock(y, yMax).id, true);
            }
            
            // A surface at the world's top row or above has no room for a prop.
            if (yMax < worldHeight) WorldManager.SetBlock(x, yMax, BiomeAtlas.Instance.biomes[0].GetProp(propsMap[x]).id, true);

            chunkFilled++;
            if (chunkFilled >= chunkSize)
            {
                chunkFilled = 0;
                // With worldSize 1000 and chunkSize 50, the first update comes after x = 49 and
                // shows 0.049.
                informationSlider.fillAmount = (float)x / worldSize; 
                yield return null;
            }
        }
        
        Pathfinding.Astar.CreateGrid();
        information.SetActive(false);
    }
}
