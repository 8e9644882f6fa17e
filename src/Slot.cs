/*
 * Holds one inventory cell's id, count and UI. UpdateSlot turns a count of zero or less into the
 * empty id "nothing", then refreshes the icon and hides the number when empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Slot : MonoBehaviour
{
    [Header("Settings")]
    public string actualId;
    public int actualQuantity;
    
    [Header("References")]
    public Image borderImage;
    public Image itemImage;
    public TMP_Text quantityText;
    
    public void UpdateSlot()
    {
        if (actualQuantity <= 0)
        {
            actualId = "nothing";
            actualQuantity = 0;
        }
        
        itemImage.sprite = actualId != "nothing" ? ItemAtlas.GetItem(actualId).sprite : ItemAtlas.Instance.noneSprite;
        
        quantityText.text = actualQuantity > 0 ? actualQuantity.ToString() : "";
    }
}
