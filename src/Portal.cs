using UnityEngine;

// Teleports interactor 

public class Portal : Switch
{
    public Portal partnerPortal; // partner portal is another portal in the world you teleport to, should be placed slightly offset.


    private void Start()
    {
        base.Start(); // dunno if this line is needed tbh.
    }

    void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void Interact(GameObject interactor)
    {
        print("Interaction with portal");
        if (partnerPortal == null) { return; }
        if (isValidInteractor(interactor))
        { // usable or an object.
            teleportToPartner(interactor);
        }
    }


    public float getGravity() { return gravity; }  // just returns "gravity" used when going through a charged portal.

    public void SetMaterial()
    {

    }

    private void teleportToPartner(GameObject interactor)
    {

        PlayerMovement interactorMovement = interactor.GetComponent<PlayerMovement>(); //turns out that the subgrabbable is a different object than grabbable
        if (interactorMovement == null)
        {
            // Only objects that have a PlayerMovement are moved. Anything else is skipped even if
            // it passed validation.
            return; // Currently, if its a physical object, then the portal will never update gravity so its pointless to teleport.
        }

        // local space to world space position conversion by creating a located vector just in front of its transform by a step variable.
        Transform partnerTransform = partnerPortal.gameObject.transform;
        // Places the player 1.5 units in front of the partner portal and 2.5 units above it, so
        // the player does not appear inside its collider.
        Vector3 newPositionOffset = partnerTransform.position + partnerTransform.forward * 1.5f + partnerTransform.up * 2.5f; // 1.5 away, 2.5 off the ground so there should be
        // this forward * magnitude? means that at points less than "magnitude" away, Vector3.Forward will still return the same thing.
        interactor.gameObject.transform.position = newPositionOffset;

        interactor.gameObject.transform.rotation = partnerTransform.rotation;//cool trick - a transform.right can just be turned into a rotation this way.

        // Only the sign is compared, so a portal flips the player's gravity only when the signs
        // differ.
        if (partnerPortal.gravityDir() != interactorMovement.gravityDir())
        { //teleport AND flip gravity if the portals have different signed gravity.
            interactorMovement.CmdFlipGravity(); // must be a command because its a syncvar change, and syncvars change ONLY on the server.
        }



    }

    private bool isValidInteractor(GameObject interactor)
    {
        PlayerMovement pm = interactor.GetComponent<PlayerMovement>();

        if(pm != null && pm.isLocalPlayer) { if(canUse(pm.playerNumber)) { return true; } } // if the local player can use this, and if it's a player.
        else if (interactor.GetComponent<Grabbable>() != null || objectsCanTrigger) { return true; }  // if alldynamicobjects can trigger, or the object being used is a grabbable interactor - wires, ect.

        return false;
    }

}
