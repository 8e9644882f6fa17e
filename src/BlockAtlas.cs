/*
 * Registers the scene's block definitions behind a static Instance and finds them by id with a
 * linear scan. GetClosestId returns the known id with the smallest Levenshtein distance to a
 * string. BlockProposition stores that suggestion beside its own id to mark mismatches in the
 * inspector.
 */
using UnityEngine;



public class BlockAtlas : MonoBehaviour
{
    public static BlockAtlas Instance;
    

    [Space(10)]
    public Block[] blocks;
    
    void Awake()
    {
        Instance = this;
    }

    void OnValidate()
    {
        Instance = this;
    }


    public static Block GetBlock(string id)
    {
        foreach (var block in Instance.blocks)
        {
            if (block.id == id) return block;
        }
        
        return null;
    }
    
    public static string GetClosestId(string input)
    {
        // Without an atlas instance no id can be suggested.
        if (!Instance) return "";
        
        int minDistance = int.MaxValue;
        string mostSimilarString = ""; 

        foreach (var block in Instance.blocks)
        {
            int currentDistance = ComputeLevenshteinDistance(input, block.id);
            // Strict less-than keeps the first of equally close ids in array order.
            if (currentDistance < minDistance)
            {
                minDistance = currentDistance;
                mostSimilarString = block.id;
            }
        }

        return mostSimilarString;
    }

    /// <summary>
    /// dp[i, j] is the fewest single-character edits turning s's first i chars into t's first j.
    /// E.g. "dirt" to "dust" needs two substitutions, giving 2.
    /// </summary>
    static int ComputeLevenshteinDistance(string s, string t)
    {
        int n = s.Length;
        int m = t.Length;
        int[,] dp = new int[n + 1, m + 1];

        if (n == 0) return m;
        if (m == 0) return n;

        // The first column and row cost their prefix length, since a prefix becomes empty only by
        // deleting every character.
        for (int i = 0; i <= n; dp[i, 0] = i++) { }
        for (int j = 0; j <= m; dp[0, j] = j++) { }

        for (int i = 1; i <= n; i++)
        {
            for (int j = 1; j <= m; j++)
            {
                int cost = (t[j - 1] == s[i - 1]) ? 0 : 1;
                dp[i, j] = Mathf.Min(
                    Mathf.Min(dp[i - 1, j] + 1, dp[i, j - 1] + 1),
                    dp[i - 1, j - 1] + cost
                );
            }
        }

        return dp[n, m];
    }
}



[System.Serializable]
public class Block
{
    [Space(10)]
    public string id;
    public Sprite sprite;
    public Sprite outlineSprite;
    public Color color;

    public bool collision = true;
    public bool replaceable = false;
    [Space(10)]
    public float durability;
    public Reward[] itemsDropped;
    
}

[System.Serializable]
public class BlockProposition
{
    public string id;
    public string idProposition;
    public bool validId;

    public void ValidateAndUpdate()
    {
        idProposition = BlockAtlas.GetClosestId(id);
        // True only when id exactly equals an existing block id.
        validId = id == idProposition;
    }
    
    public Block Get()
    {
        return BlockAtlas.GetBlock(id);
    }
}
