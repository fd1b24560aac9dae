using UnityEngine;

/// <summary>
/// Waypoint for monsters. Each monster that enters its trigger is told to pick its next target.
/// </summary>
public class PatrolPoint : ManagedBehaviour
{
    public int priority;  // the higher the priority, the older it is, and which patrolpoint a player should respawn at, first come first serve vs last.


    void Start()
    {
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider col)
    {
        print("patrol collision");
        // Triggers are ignored until the GameManager has been found.
        if (!isLoaded) { return; }
        if (col.gameObject.tag == "Monster")
        {
            print("monster at target");
            ((Zombie)col.gameObject.GetComponent(typeof(Zombie))).updateNextTarget();
        }

    }
}
