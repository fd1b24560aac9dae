/*
 * Adds a playerNumber field to ManagedBehaviour; its own methods have empty bodies.
 */
using UnityEngine;
using Mirror;

public class Player : ManagedBehaviour
{
    public int playerNumber;


    void Start()
    {
    }

    void Update()
    {

    }

    public override void OnStartLocalPlayer() {
    }
}
