/*
 * Moves a Rigidbody2D creature to random standable spots on the static Astar.nodes grid. When its
 * path is empty, Update brakes and counts down actualActionCooldown, then FindPath picks a nearby
 * target and asks Astar for a route. While a path exists, Update drives toward direction, drops
 * the first node once its x is passed, and jumps when grounded against a wall. GroundCheck and
 * WallCheck run first each frame so movement reads fresh contacts, and no search runs while the
 * grid is null.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class AIController : MonoBehaviour
{
    [Header("Stats")]
    public float speed;
    /// <summary>
    /// Smooth time for Mathf.SmoothDamp on horizontal speed; larger values make speeding up and
    /// braking slower.
    /// </summary>
    public float speedLerping;
    public float jumpForce;
    public Vector2 groundCheckSize;
    public Vector2 wallCheckSize;
    public LayerMask groundLayer;

    [Space(10)]
    public int searchRadius;
    /// <summary>
    /// Idle seconds after the path empties before the next search.
    /// </summary>
    public float actionCooldown;



    [Header("References")]
    public Transform groundCheckPoint;
    public Transform wallCheckPoint;

    [Header("Debug")]
    public float actualActionCooldown;
    /// <summary>
    /// 1 walks right and -1 walks left. FindPath sets it from the last path node, and Update and
    /// WallCheck read it.
    /// </summary>
    public int direction;

    /// <summary>
    /// SmoothDamp's running velocity, kept between frames so the damping stays continuous.
    /// </summary>
    private float velocity;

    //physiques
    private bool isGrounded;
    private bool touchWall;

    //gestion du chemin
    private List<Astar.Node> path;
    private Rigidbody2D rb;
    private SpriteRenderer[] aiGfx;
    private Animator anim;



    //pathfinding
    public bool findPath;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        aiGfx = GetComponentsInChildren<SpriteRenderer>();
        anim = GetComponentInChildren<Animator>();

        path = new List<Astar.Node>();
    }

    /// <summary>
    /// Ticking findPath in the inspector runs one search. FindPath clears the flag, so it acts like
    /// a button. Without a grid, as outside play mode, the tick stays and nothing is searched.
    /// </summary>
    private void OnValidate()
    {
        if (findPath && Astar.nodes != null)
        {
            FindPath();
        }
    }

    private void Update()
    {
        GroundCheck();
        WallCheck();

        if (path.Count > 0)
        {
            //savoir si il a atteind la destination
            if (direction == 1 && transform.position.x >= path[0].gridX || direction == -1 && transform.position.x <= path[0].gridX)
            {
                path.RemoveAt(0);
            }

            // Only x is damped toward direction * speed; y is kept so gravity and jump impulses
            // are not overwritten.
            rb.velocity = new Vector2(Mathf.SmoothDamp(rb.velocity.x, direction * speed, ref velocity, (speedLerping)), rb.velocity.y);

            // Needing ground contact as well stops repeated impulses while airborne against the
            // wall.
            if (isGrounded && touchWall)
            {
                rb.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
            }

            // Holding the cooldown full while walking makes the idle wait start fresh each time
            // the path empties.
            actualActionCooldown = actionCooldown;
        }
        else
        {
            rb.velocity = new Vector2(Mathf.SmoothDamp(rb.velocity.x, 0, ref velocity, speedLerping), rb.velocity.y);
            actualActionCooldown -= Time.deltaTime;

            // The countdown keeps falling while the grid is null, so the search fires on the first
            // frame the grid exists.
            if (actualActionCooldown <= 0 && Astar.nodes != null)
            {
                FindPath();
            }
        }


        anim.SetFloat("Velocity", Mathf.Abs(rb.velocity.x));
        // A 0.3 dead zone keeps the last facing while small residual speeds remain during braking.
        switch (rb.velocity.x)
        {
            case > .3f:
                foreach (var sprite in aiGfx) sprite.flipX = false;
                break;
            case < -.3f:
                foreach (var sprite in aiGfx) sprite.flipX = true;
                break;
        }
    }

    /// <summary>
    /// A valid target is a walkable cell with a non-walkable cell directly below it, meaning a spot
    /// the creature can stand on. Each miss picks a new random cell, and after 1000 misses there is
    /// no target: null.
    /// </summary>
    private Astar.Node FindRandomTarget(int misses = 0)
    {
        // Flooring the position turns world coordinates into grid indices, one world unit per
        // cell.
        Vector2Int randomGridPos = GetRandomGridPosition() + new Vector2Int(Mathf.FloorToInt(transform.position.x), Mathf.FloorToInt(transform.position.y));
        // y must be above 0, not just 0 or more, because the next check reads the cell at y - 1.
        if (randomGridPos.x >= 0 && randomGridPos.x < Astar.nodes.GetLength(0) && randomGridPos.y > 0 && randomGridPos.y < Astar.nodes.GetLength(1))
        {
            if (Astar.nodes[randomGridPos.x, randomGridPos.y].walkable && !Astar.nodes[randomGridPos.x, randomGridPos.y - 1].walkable)
            {
                return Astar.nodes[randomGridPos.x, randomGridPos.y];
            }
        }

        // Each retry is a recursive call, so a fully failed search nests 1001 calls before
        // returning null.
        if (misses >= 1000) return null;
        return FindRandomTarget(misses + 1);
    }

    private void FindPath()
    {
        Astar.Node targetNode= FindRandomTarget();
        // Cleared whether or not a path is found, so an inspector tick triggers one search.
        findPath = false;
        // A missing target gives an empty list rather than null, so Update can always read
        // path.Count.
        path = targetNode == null ? new List<Astar.Node>() : Astar.FindPath(transform.position, new Vector2(targetNode.gridX, targetNode.gridY));

        if (path.Count <= 0)
        {
            direction = 0;
            return;
        }

        // The last node's x sets the heading; if it equals the current x, direction keeps its
        // previous value.
        if (path[path.Count - 1].gridX > transform.position.x)
        {
            direction = 1;
        }
        else if (path[path.Count - 1].gridX < transform.position.x)
        {
            direction = -1;
        }
    }

    private void GroundCheck()
    {
        isGrounded = Physics2D.OverlapBox(groundCheckPoint.position, groundCheckSize, 0f, groundLayer);
    }
    
    private void WallCheck()
    {
        if(direction == 1)
            touchWall = Physics2D.OverlapBox(wallCheckPoint.position, wallCheckSize, 0f, groundLayer);
        else
            touchWall = Physics2D.OverlapBox(new Vector2(-wallCheckPoint.position.x + 2*transform.position.x, wallCheckPoint.position.y), wallCheckSize, 0f, groundLayer);
    }

    Vector2Int GetRandomGridPosition()
    {
        // Rounding the scaled point can push an offset slightly past searchRadius; e.g. radius 1
        // and point (0.6, 0.6) gives (1, 1).
        Vector2 randomPos = Random.insideUnitCircle * searchRadius;
        return new Vector2Int(Mathf.RoundToInt(randomPos.x), Mathf.RoundToInt(randomPos.y));
    }

    private void OnDrawGizmos()
    {
        if (groundCheckPoint == null) return;

        //collider check
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(groundCheckPoint.position, groundCheckSize);
        Gizmos.DrawWireCube(wallCheckPoint.position, wallCheckSize);
        Gizmos.DrawWireCube(new Vector2(-wallCheckPoint.position.x + 2*transform.position.x, wallCheckPoint.position.y), wallCheckSize);

        //path
        if (path == null) return;

        Gizmos.color = Color.blue;
        // Lines join consecutive nodes through cell centres (+.5), so n nodes draw n − 1 segments.
        for (int i = 0; i < path.Count - 1; i++)
        {
            Gizmos.DrawLine(new Vector2(path[i].gridX + .5f, path[i].gridY + .5f), new Vector2(path[i + 1].gridX + .5f, path[i + 1].gridY + .5f));
        }

    }
    
}
