/*
 * Mines and places blocks under the mouse. The cursor eases toward the cell centre under the
 * mouse, and a point raycast on the Block layer finds the block there. Hovering shows a tooltip
 * and arms a countdown of the block's durability. Holding the left button runs the countdown down,
 * and at zero PlayerInventory receives the drops and the cell becomes air. Right-click puts the
 * held item into a replaceable block's cell. breakingBlockObject, breakingTime and blockDurability
 * carry the break state between frames.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInteraction : MonoBehaviour
{
    [Header("Settings")] 
    public float cursorLerping;
    public Sprite[] cursors;
    int actualCursor;

    [Header("References")] 
    public GameObject tooltip;
    public Image spriteImage;
    public TMP_Text nameText;
    public Image durabilitySlider;

    [Space(10)]
    public SpriteRenderer cursor;

    Camera cam;

    BlockObject breakingBlockObject = null;
    /// <summary>
    /// Infinity marks that no block is being broken.
    /// </summary>
    float breakingTime = Mathf.Infinity;
    float blockDurability;

    void Start()
    {
        cam = Camera.main;
    }

    void Update()
    {
        HandleCursor();
        HandleBlockInteraction();
    }

    private void HandleCursor()
    {
        Vector2 actualCursorPosition = new Vector2(cursor.transform.position.x, cursor.transform.position.y);

        Vector2 mousePosition = cam.ScreenToWorldPoint(Input.mousePosition);
        // Adding .5, rounding and subtracting .5 snaps to the nearest centre; e.g. mouse x 3.2
        // gives round(3.7) = 4, then 3.5.
        Vector2 targetCursorPosition = new Vector2(Mathf.Round(mousePosition.x + .5f) - .5f, Mathf.Round(mousePosition.y + .5f) - .5f);

        // Each frame moves a cursorLerping × deltaTime share of the remaining gap, so the cursor
        // eases in.
        cursor.transform.position = Vector2.Lerp(actualCursorPosition, targetCursorPosition, cursorLerping * Time.deltaTime);


        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            actualCursor++;
            if (actualCursor >= cursors.Length) actualCursor = 0;
            cursor.sprite = cursors[actualCursor];
        }
    }

    private void HandleBlockInteraction()
    {
        RaycastHit2D hit = GetRaycastHit();

        if (hit.collider != null)
        {
            ProcessBlockHit(hit);
            ProcessMouseInput();
            ProcessRightClickInput();
        }
        else
        {
            ResetBreakingProcess();
        }
    }

    private RaycastHit2D GetRaycastHit()
    {
        Vector2 mousePosition = cam.ScreenToWorldPoint(Input.mousePosition);
        // A zero-direction, zero-distance raycast acts as a point test for the Block-layer
        // collider under the mouse.
        return Physics2D.Raycast(mousePosition, Vector2.zero, 0, LayerMask.GetMask("Block"));
    }

    private void ProcessBlockHit(RaycastHit2D hit)
    {
        // Targets are compared by GameObject name, so progress restarts only when the hovered name
        // differs.
        if (breakingBlockObject == null || breakingBlockObject.name != hit.collider.name)
        {
            UpdateBreakingBlock(hit.collider.GetComponent<BlockObject>());
        }
    }

    private void UpdateBreakingBlock(BlockObject blockObject)
    {
        breakingBlockObject = blockObject;
        Block block = blockObject.GetBlock();

        // Air is hovered but not mined; clearing breakingBlockObject means the same air cell is
        // re-checked every frame.
        if (block.id == "air")
        {
            ResetBreakingProcess();
            return;
        }

        UpdateUI(block);
        breakingTime = block.durability;
    }

    private void UpdateUI(Block block)
    {
        tooltip.SetActive(true);
        spriteImage.sprite = block.sprite;
        nameText.text = block.id;
        blockDurability = block.durability;
        durabilitySlider.fillAmount = 1;
    }

    private void ProcessMouseInput()
    {
        // The null-conditional covers frames where the breaking object was just cleared.
        Block block = breakingBlockObject?.GetBlock();
        if (block == null || block.id == "air") return;

        // Press and release both refill the countdown, so a break needs one continuous hold; the
        // press frame itself subtracts nothing.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            ResetDurability();
        }
        else if (Input.GetKey(KeyCode.Mouse0))
        {
            UpdateDurability();
        }
        else if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            ResetDurability();
        }
    }

    private void ResetDurability()
    {
        breakingTime = breakingBlockObject.GetBlock().durability;
        durabilitySlider.fillAmount = breakingTime / blockDurability;
    }

    private void UpdateDurability()
    {
        breakingTime -= Time.deltaTime;
        // E.g. durability 2 after 0.5 s of holding shows 0.75.
        durabilitySlider.fillAmount = breakingTime / blockDurability;

        if (breakingTime <= 0)
        {
            BreakBlock();
        }
    }

    private void BreakBlock()
    {
        
        // Drops are taken before the cell is set to air, so they belong to the mined block.
        PlayerInventory.Instance.AddItems(breakingBlockObject.GetBlock().itemsDropped);
        WorldManager.SetBlock(breakingBlockObject.GetCoordinates(), "air", false);
        ResetBreakingProcess();
    }

    private void ResetBreakingProcess()
    {
        breakingBlockObject = null;
        breakingTime = Mathf.Infinity;
        tooltip.SetActive(false);
    }

    private void ProcessRightClickInput()
    {
        if (Input.GetMouseButtonDown(1))
        {
            PlaceBlock();
        }
    }

    private void PlaceBlock()
    {
        Item item = PlayerInventory.Instance.GetHandingItem();
        
        // Only items whose id is also a block id can be placed.
        if (item == null) return;
        if (BlockAtlas.GetBlock(item.id) == null) return;
        
        
        RaycastHit2D hit = GetRaycastHit();
        
        if (hit.collider != null)
        { 
            BlockObject blockObject = hit.collider.GetComponent<BlockObject>();
            Block block = blockObject.GetBlock();
            // Placement happens only over a replaceable block, and it uses up exactly one held
            // item.
            if (block.replaceable)
            {
                WorldManager.SetBlock(blockObject.GetCoordinates(), item.id, false);
                PlayerInventory.Instance.RemoveHandItem(1);
            }
        }
    }
}
