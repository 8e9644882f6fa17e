/*
 * Asset pairing an item id with its sprite, made from the Item menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Item")]
public class Item : ScriptableObject
{
    [Space(10)]
    public string id;
    public Sprite sprite;

}
