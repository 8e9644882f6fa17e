/*
 * Tracks a hotbar of Slot components behind a static Instance. The scroll wheel moves the
 * selection and swaps border sprites. Items are added, removed or taken from the held slot by id.
 * Empty slots carry the id "nothing", which AddItem fills and Slot.UpdateSlot restores when a
 * count reaches zero.
 */
using UnityEngine;

public class PlayerInventory : MonoBehaviour
{
    public static PlayerInventory Instance;

    int selectedSlot = 0;
    
    [Space(10)]
    public Slot[] slots;
    
    
    void Awake()
    {
        Instance = this;
    }
    
    void OnValidate()
    {
        Instance = this;
    }

    void Start()
    {
        ChangeSlot(0);
    }
    void Update()
    {
        float scrollWheelInput = Input.mouseScrollDelta.y;

        if (scrollWheelInput > 0f)
        {
            // Scrolling up moves the selection left, and scrolling down moves it right.
            ChangeSlot(-1);
        }
        else if (scrollWheelInput < 0f)
        {
            ChangeSlot(1);
        }
    }

    void ChangeSlot(int modifier)
    {
        // Clearing the old border before moving keeps exactly one slot highlighted.
        slots[selectedSlot].borderImage.sprite = ItemAtlas.Instance.noneSprite;
        
        selectedSlot += modifier;

        // Wrapping is fixed to indices 0–8, so slots needs at least nine entries; e.g. scrolling
        // up from 0 gives -1, then 8.
        if (selectedSlot < 0) selectedSlot = 8;
        else if (selectedSlot > 8) selectedSlot = 0;
        
        slots[selectedSlot].borderImage.sprite = ItemAtlas.Instance.selectedSprite;
    }

    /// <summary>
    /// Stacks onto the first slot already holding the id; otherwise the first empty slot takes it.
    /// With neither, nothing is added.
    /// </summary>
    public void AddItem(string id, int quantity)
    {
        foreach (var slot in slots)
        {
            if (slot.actualId == id)
            {
                slot.actualQuantity += quantity;
                slot.UpdateSlot();
                return;
            }
        }

        //Item introuvable on cherche une nouvelle slot
        foreach (var slot in slots)
        {
            if (slot.actualId == "nothing")
            {
                slot.actualId = id;
                slot.actualQuantity = quantity;
                slot.UpdateSlot();
                break;
            }
        }
    }

    public void AddItem(Item item, int quantity)
    {
        AddItem(item.id, quantity);
    }

    public void AddItems(Reward[] rewards)
    {
        foreach (var reward in rewards)
        {
            AddItem(reward.item, reward.quantity);
        }
    }

    /// <summary>
    /// Empties matching stacks in order until the remainder fits in one. E.g. removing 5 from
    /// stacks of 3 and 4 empties the first, leaving 2 to remove, then leaves 2 in the second.
    /// </summary>
    public void RemoveItem(string id, int quantity)
    {
        int removeQuantity = quantity;
        
        
        foreach (var slot in slots)
        {
            if(slot.actualId != id) continue;
            
            if(removeQuantity >= slot.actualQuantity)
            {
                removeQuantity -= slot.actualQuantity;
                slot.actualQuantity = 0;
                slot.UpdateSlot();
                
                if (removeQuantity == 0) return;

            }
            else if (removeQuantity < slot.actualQuantity)
            {
                slot.actualQuantity -= removeQuantity;
                slot.UpdateSlot();
                break;
            }
        }
    }

    public void RemoveHandItem(int quantity)
    {
        // UpdateSlot turns a count at or below zero into an empty slot.
        slots[selectedSlot].actualQuantity -= quantity;
        slots[selectedSlot].UpdateSlot();
    }

    public Item GetHandingItem()
    {
        // Null when no registered item has the slot's id.
        return ItemAtlas.GetItem(slots[selectedSlot].actualId);
    }
}

[System.Serializable]
public class Reward
{
    public Item item;
    public int quantity;
}
