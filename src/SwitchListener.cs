/*
 * Watches a set of switches each frame and keeps the synced activated flag equal to whether all of
 * them are on. Trigger runs once on each off-to-on change, for subclasses to override.
 */
using UnityEngine;
using Mirror;

public class SwitchListener : ManagedBehaviour
{
    [SyncVar]
    public bool activated = false;
    public bool activatedLocally = false;
    public Switch [] switches;

    protected void Start() {
        this.activated = this.allActive();
    }

    public bool allActive()
    {
        if (switches == null)
            return false;

        // An empty array leaves the current value unchanged, so the flag keeps whatever it already
        // held.
        if (switches.Length == 0)
            return this.activated;

        foreach (Switch s in switches) {
            // Null entries are skipped and count as on.
            if (s != null) {
                if (!s.isActive()) {
                    return false;
                }
            }
                
        }
            
        return true;
    }

    public virtual void Update()
    {
        this.Listen();

        // change the state of activity
        if (this.activated != this.activatedLocally) {
            if (this.activated == true)
                this.Trigger();

            this.activatedLocally = this.activated;
        }
    }

    private void Listen()
    {
        bool allOn = this.allActive();

        if (this.activated != allOn)
            this.activated = allOn;
    }

    public virtual void Trigger()
    {

    }
}
