using UnityEngine;

/// <summary>
/// Something that hurts players on contact, while it is active.
/// </summary>
public class Hazzard : ManagedBehaviour
{
    public bool active = true;
    public int onlyPlayer = 0; // 1 or 2 hurts only that player, 0 hurts either.

    public bool canHurt(int playerNumber)
    {
        return active && (onlyPlayer == 0 || onlyPlayer == playerNumber);
    }
}
