/*
 * Switches on the item type; every branch, including the default, only breaks.
 */
using UnityEngine;

public partial class TaskController : MonoBehaviour
{
    public void IncrementItem(ItemType item, int quantity = 1)
    {
        switch(item)
        {
            case ItemType.Default: break;
            case ItemType.No: break;
            default: break;
        }
    }
}
