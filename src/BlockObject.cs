/*
 * Shows one grid cell's block. SetBlock records the id, swaps in the sprite and outline from
 * BlockAtlas, and plays particles in the previous block's colour when a non-air block is replaced.
 */
using UnityEngine;

public class BlockObject : MonoBehaviour
{
    [HideInInspector] public string actualId;
    
    [Header("References")]
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer spriteRendererOutline;
    public ParticleSystem particleSystem;
    
    public void SetBlock(string id)
    {
        if (actualId != "" && actualId != "air")
        {
            var main = particleSystem.main;
            // Read before actualId changes, so the burst takes the old block's colour.
            main.startColor = GetBlock().color;
            particleSystem.Play();
        }
        actualId = id;
        var block = GetBlock();
        spriteRenderer.sprite = block.sprite;
        spriteRenderer.enabled = id != "air";

        spriteRendererOutline.sprite = block.outlineSprite;
        // The outline object is active only when the block has an outline sprite.
        spriteRendererOutline.gameObject.SetActive(block.outlineSprite);

    }

    public Block GetBlock()
    {
        return BlockAtlas.GetBlock(actualId);
    }

    public Vector2Int GetCoordinates()
    {
        // Cells sit at centres n + .5, so x 3.5 maps to grid 3.
        return new Vector2Int(Mathf.RoundToInt(transform.position.x - .5f), Mathf.RoundToInt(transform.position.y - .5f));
    }
}
