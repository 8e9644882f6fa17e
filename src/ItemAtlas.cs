/*
 * Registry of item assets and slot border sprites behind a static Instance. GetItem returns the
 * first item with the given id, or null.
 */
using UnityEngine;



public class ItemAtlas : MonoBehaviour
{
    public static ItemAtlas Instance;

    [Header("References")]
    public Sprite noneSprite;
    public Sprite selectedSprite;
    
    [Space(10)]
    public Item[] items;

    private void Awake()
    {
        Instance = this;
    }

    private void OnValidate()
    {
        Instance = this;
    }

    public static Item GetItem(string id)
    {
        foreach (var item in Instance.items)
        {
            if (item.id == id) return item;
        }
        return null;
    }
}
