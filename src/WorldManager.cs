/*
 * Holds the static grid of block objects and is the entry point for placing and reading blocks,
 * copying each placed block's collision flag onto a tilemap. Placement goes through the scene
 * instance in a static field, so Awake or OnValidate must have run first. In play mode it also
 * draws the pathfinding nodes as gizmos.
 */
using System;
using UnityEngine;
using UnityEngine.Tilemaps;
using Random = UnityEngine.Random;

public class WorldManager : MonoBehaviour
{
    private static WorldManager Instance;
    
    public static BlockObject[,] world;

    [Header("References")] 
    public Tilemap collisionTilemap;
    public TileBase collisionTile;

    [Header("Debug")]
    public Transform player;

    private void Awake()
    {
        Instance = this;
    }

    private void OnValidate()
    {
        Instance = this;
    }

    public static void SetBlock(int x, int y, string id, bool generating = false)
    {
        Block block = BlockAtlas.GetBlock(id);

        // A colliding block is refused when a player or entity overlaps the cell; non-colliding
        // blocks are always placed.
        if (!IsPlayerColliding(new Vector2Int(x, y)) || !block.collision)
        {
            Instance.collisionTilemap.SetTile(new Vector3Int(x, y, 0), block.collision ? Instance.collisionTile : null);
            // There is no bounds check here, so an x or y outside world throws when world[x, y] is
            // read.
            world[x, y].SetBlock(id);
            
            if (!generating)
            {
                Pathfinding.Astar.CreateGrid();
            }
        }
    }
    
    public static void SetBlock(Vector2Int position, string id, bool generating = false)
    {
        SetBlock(position.x, position.y, id, generating);
    }

    public static Block GetBlock(int x, int y)
    {
        // Outside the grid the result is null rather than an exception.
        if (x < 0) return null;
        if (x >= world.GetLength(0)) return null;
        if (y < 0) return null;
        if (y >= world.GetLength(1)) return null;
        
        return world[x, y].GetBlock();
    }

    static bool IsPlayerColliding(Vector2Int position)
    {
        Vector2 target = new Vector2(position.x + 0.5f, position.y + 0.5f);
        
        // The box is slightly under one unit so that colliders only touching the cell's edges are
        // not counted.
        Collider2D[] colliders = Physics2D.OverlapBoxAll(target, new Vector2(0.99f, 0.99f), 0f, LayerMask.GetMask("Entity", "Player"));
        
        return colliders.Length != 0;
    }

    private void OnDrawGizmos()
    {
        Pathfinding.Astar.Node[,] nodes = Pathfinding.Astar.nodes;
        
        if (nodes == null) return;

        // Outside play mode the node grid is dropped and nothing is drawn.
        if (!Application.isPlaying)
        {
            Pathfinding.Astar.nodes = null;
            return;
        }
        
        for (int x = 0; x < nodes.GetLength(0); x++)
        {
            for (int y = 0; y < nodes.GetLength(1); y++)
            {
                Gizmos.color = nodes[x, y].walkable ? new Color(0, 1, 0, 0.2f) : new Color(1, 0, 0, 0.2f);
                Gizmos.DrawCube(new Vector2(x + 0.5f, y + 0.5f), new Vector2(1, 1));
            }
        }
    }
}
