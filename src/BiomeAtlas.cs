/*
 * Holds the scene's biomes behind a static Instance and maps a height in a column to a block.
 * Biome.GetBlock picks a layer by distance below the surface yMax, and GetProp takes the first
 * prop whose threshold covers a value. In the editor, OnValidate re-resolves each BlockProposition
 * against BlockAtlas to flag unknown ids.
 */
using System;
using UnityEngine;


public class BiomeAtlas : MonoBehaviour
{


    public static BiomeAtlas Instance;

    [Space(10)]
    public Biome[] biomes;
    
    void Awake()
    {
        Instance = this;
    }
    
    void OnValidate()
    {
        Instance = this;
        foreach (var biome in biomes)
        {
            biome.ValidateAndUpdate();
        }
    }
}



[Serializable]
public class Biome
{
    [Space(10)] 
    public int middleHeight;
    public int bottomHeight;
    
    [Space(10)]
    public BlockProposition top;
    public BlockProposition middle;
    public BlockProposition below;
    public BlockProposition bottom;
    
    
    [Space(10)]
    public Prop[] props;

    /// <summary>
    /// E.g. yMax 10, middleHeight 3, bottomHeight 2: y 10 and up is air, 9 is top, 6–8 middle, 3–5
    /// below, 0–2 bottom.
    /// </summary>
    public Block GetBlock(int y, int yMax)
    {
        if (y >= yMax) return BlockAtlas.GetBlock("air");
        
        
        if (y == yMax - 1) return top.Get();
        if (y >= yMax - middleHeight - 1) return middle.Get();
        if (y <= bottomHeight) return bottom.Get();
        return below.Get();

    }
    /// <summary>
    /// Props are checked in array order, so thresholds should ascend; a value above every threshold
    /// yields air.
    /// </summary>
    public Block GetProp(float value)
    {
        foreach (var prop in props)
        {
            if (value <= prop.value) return prop.block.Get();
        }

        return BlockAtlas.GetBlock("air");
    }

    public void ValidateAndUpdate()
    {
        if(top != null) top.ValidateAndUpdate();
        if(middle != null) middle.ValidateAndUpdate();
        if(below != null) below.ValidateAndUpdate();
        if(bottom != null) bottom.ValidateAndUpdate();
        foreach (var prop in props)
        {
            prop.block.ValidateAndUpdate();
        }
    }
}

[Serializable]
public class Prop
{
    public BlockProposition block;
    public float value;
}
