using UnityEngine;

// ppl can spawn from their first respawn point immediately out of the house, and then if they backtrack they will get sent back there, which is fine.
// Gdding colliders is pretty trivial. and we can do priorities without being distracting.

public class RespawnPoint : ManagedBehaviour
{
    public int priority;  // the higher the priority, the older it is, and which respawnpoint a player should respawn at, first come first serve vs last.
    
    void Start()
    {
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider col)
    {
        //players collisions send objects to them.
        if (!isLoaded) { return; }
        if (col.gameObject.tag == "Player")
        {
            PlayerMovement collidedPlayerMovement = (PlayerMovement)col.gameObject.GetComponent(typeof(PlayerMovement));
            // still calls ontrigger for not local player, so only the local player's trigger is relevant.
            if (!collidedPlayerMovement.isLocalPlayer) { return; }
            collidedPlayerMovement.SetRespawnPoint(transform.position, priority);
        }
        
    }
}
