using UnityEngine;

/// <summary>
/// Anything a player can use by looking at it and pressing interact. It lives on the interactables
/// layer, which the player's raycast looks for.
/// </summary>
public class Interactable : ManagedBehaviour
{
    public bool objectsCanTrigger = false; // whether objects, not only players, can set it off.
    public int onlyPlayer = 0; // 1 or 2 lets only that player use it, 0 lets either.

    public void StartInteractable()
    {
        gameObject.layer = 3; // 3 == "interactables"
    }

    public virtual void Interact(GameObject interactor)
    {
    }

    public virtual void Highlight(int playerNumber, bool isOn)
    {
    }

    public bool canUse(int playerNumber)
    {
        return onlyPlayer == 0 || onlyPlayer == playerNumber;
    }
}
