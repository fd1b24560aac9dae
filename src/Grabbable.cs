using UnityEngine;

/// <summary>
/// An item a player picks up by interacting with it, carries in front of them, and drops by
/// interacting again. Switches with its item id take it.
/// </summary>
public class Grabbable : Interactable
{
    public int itemId = -1;
    public float carryDistance = 1.5f;
    public PlayerMovement holder; // who carries it, null while it lies free.

    void Start()
    {
        base.Start();
        StartInteractable();
    }

    public override void Interact(GameObject interactor)
    {
        // A held item is dropped where it is.
        if (holder != null)
        {
            ungrab();
            return;
        }
        holder = interactor.GetComponent<PlayerMovement>();
        if (holder != null)
        {
            holder.setHeldItem(gameObject);
        }
    }

    public void ungrab()
    {
        if (holder != null)
        {
            holder.setHeldItem(null);
        }
        holder = null;
    }

    public int getItemId()
    {
        return itemId;
    }

    void FixedUpdate()
    {
        // Falls by its own gravity only while nobody carries it.
        if (holder == null)
        {
            base.FixedUpdate();
            return;
        }
        transform.position = holder.transform.position + holder.transform.forward * carryDistance;
        baseRb.velocity = new Vector3(0, 0, 0);
    }
}
