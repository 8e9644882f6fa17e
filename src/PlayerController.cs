/*
 * Drives the player's Rigidbody2D from input. Horizontal axis input is smoothed into x velocity,
 * Space adds an upward impulse only while the ground box overlaps groundLayer, and the Animator
 * and sprite facing follow the resulting velocity. GroundCheck runs first so the jump and the
 * IsGrounded parameter read this frame's contact.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [Header("Stats")]
    public float speed;
    public float speedLerping;
    public float jumpForce;
    public Vector2 groundCheckSize;
    public LayerMask groundLayer;

    [Header("References")]
    public Transform groundCheckPoint;

    float velocity;

    bool isGrounded;

    Rigidbody2D rb;
    SpriteRenderer[] playerGfx;
    Animator anim;


    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        playerGfx = GetComponentsInChildren<SpriteRenderer>();
        anim = GetComponentInChildren<Animator>();
    }

    void Update()
    {
        GroundCheck();

        //mouvements
        float hInput = Input.GetAxisRaw("Horizontal");
        float targetSpeed = hInput * speed;
        // y is kept so gravity and jump impulses survive, and velocity holds SmoothDamp's state
        // between frames.
        rb.velocity = new Vector2(Mathf.SmoothDamp(rb.velocity.x, targetSpeed, ref velocity, (speedLerping)), rb.velocity.y);
        anim.SetFloat("Velocity", Mathf.Abs(rb.velocity.x));

        anim.SetBool("IsGrounded", isGrounded);

        //jump
        if (Input.GetKeyDown(KeyCode.Space) && isGrounded)
        {
            rb.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
        }

        //flip du sprite
        switch (rb.velocity.x)
        {
            // Within ±0.3 the facing stays unchanged, avoiding flips from small residual speeds.
            case > .3f:
                foreach (var sprite in playerGfx) sprite.flipX = false;
                break;
            case < -.3f:
                foreach (var sprite in playerGfx) sprite.flipX = true;
                break;
        }
    }

    void GroundCheck()
    {
        isGrounded = Physics2D.OverlapBox(groundCheckPoint.position, groundCheckSize, 0f, groundLayer);
    }

    private void OnDrawGizmos()
    {
        if (groundCheckPoint == null) return;

        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(groundCheckPoint.position, groundCheckSize);

    }
}
