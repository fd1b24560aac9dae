/*
 * Networked switch that a player toggles by interacting with it, or that a grabbable item with a
 * matching id turns on by entering its trigger. Its state lives in the synced active flag. The
 * player path goes through a server command. The trigger path sets the flag directly and marks the
 * switch as activated by an item, which then blocks player interaction and highlighting. Every
 * physics step re-picks the material from the highlight, active and start states.
 */
using UnityEngine;
using Mirror;
using UnityEngine.TextCore;

public class Switch : Interactable
{
    [SyncVar]
    public bool active = false;

    //switch settings
    public int itemId = -1;

    //visual
    public Material highlightedMaterial = null;
    public Material activeMaterial = null;
    /// <summary>
    /// Material the renderer had at Start, restored whenever the switch is neither highlighted nor
    /// active.
    /// </summary>
    private Material startMaterial = null;
    private Renderer rend = null;
    private bool highlighted = false;
    /// <summary>
    /// Set once an item has turned the switch on; nothing in this class clears it, so the switch
    /// then ignores players and shows no highlight.
    /// </summary>
    private bool grabbableActivated = false;

    public void Start()
    {
        this.StartInteractable();
        this.rend = GetComponent<Renderer>();
        this.startMaterial = this.rend.material;
    }

    [ClientRpc]
    void RpcSetActive(bool isActive)
    {
        SetActive(isActive);
    }

    /// <summary>
    /// requiresAuthority = false lets any client call this, so a player without ownership of the
    /// switch can still flip it.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdSetActive(bool isActive)
    {
        SetActive(isActive);
    }


    public void SetActive(bool isActive)
    {
        // Only an actual change is applied, and the sound plays only on the off-to-on edge, so
        // repeated calls with the same value are silent.
        if(active != isActive)
        {
            this.active = isActive;
            
            if(active == true)
            {
                playDefaultSound();
            }
            
        }
    }


    public override void Interact(GameObject interactor)
    {
        if (grabbableActivated)
            return;

        PlayerMovement p = interactor.GetComponent<PlayerMovement>();
        if (p != null)
        {
            if (!p.isLocalPlayer)
                return;

            int playerNumber = p.playerNumber;
            if (canUse(playerNumber))
            {
                print("interacting");
                // Flips the current state on the server, which syncs it to every player; the
                // grabbableActivated term is always false here because of the early return above.
                this.CmdSetActive(!this.active || this.grabbableActivated);
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // An already active switch ignores items, so a second matching item neither moves nor
        // re-triggers anything.
        if (active)
            return;

        // get if it is a grabbable
        Grabbable g = col.gameObject.GetComponent<Grabbable>();

        if (g != null)
        {
            if (canUseGrabbable(g))
            {
                // The item is released and placed two units above the switch's position before the
                // switch turns on.
                g.ungrab();
                g.transform.position = this.transform.position;
                g.transform.position += Vector3.up * 2;
                this.SetActive(true);
                this.grabbableActivated = true;

                print("switch activated");
            }   
        }
    }
    

    private bool canUseGrabbable(Grabbable item)
    {
        if (item == null || !this.objectsCanTrigger)
            return false;

        if (this.itemId > -1 && this.itemId == item.getItemId()) {
            return true;
        }

        return false;
    }


    public void SetMaterial()
    {
        Material m;
        // Highlight wins over active, which wins over the start material; a missing material falls
        // through to the next case.
        if (this.highlighted && this.highlightedMaterial != null)
            m = this.highlightedMaterial;
        else if(this.active && this.activeMaterial != null)
            m = this.activeMaterial;
        else
            m = this.startMaterial;

        rend.material = m;
    }


    public override void Highlight(int playerNumber, bool isOn)
    {
        
        // Highlight shows only for players allowed to use the switch, and never once an item has
        // activated it.
        highlighted = isOn && this.canUse(playerNumber) && !this.grabbableActivated;
    }

    public bool isActive()
    {
        return this.active;
    }

    public void FixedUpdate()
    {
        base.FixedUpdate();
        this.SetMaterial();
    }
}
