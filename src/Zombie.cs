/*
 * Hazard enemy run by a small state machine with Idle, Patroling and Chasing states, stepped from
 * Update unless a coroutine has set stalled. Patrolling walks between patrol points, and after
 * maxPatrolTime the zombie idles. While idle it dances past half of maxIdleTime and returns to
 * patrolling after maxIdleTime. setChaseTarget switches to chasing at run speed until the path
 * distance exceeds maxChaseDist, after which it looks around and patrols again. The timer field
 * marks when the current patrol or idle phase began and is reset at each such transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.TextCore;
using UnityEngine.AI;
using Mirror;


/*
    Tag: 'Monster' required to work properly with sun.
*/
public class Zombie : Hazzard
{
    // distance beyond which a zombie gives up the chase
    public float maxChaseDist = 20f;
    /// <summary>
    /// Seconds of patrolling, counted from timer, before the zombie turns idle.
    /// </summary>
    public float maxPatrolTime = 10f;
    /// <summary>
    /// Idle length in seconds; with 2, Dance fires after 1 second and patrolling resumes after 2.
    /// </summary>
    public float maxIdleTime = 2f;

    public float walkspeed = 1f;
    public float runspeed = 2f;

    /// <summary>
    /// Most changes go through RpcChangeState; lookAround writes it directly.
    /// </summary>
    [SyncVar]
    FsmState currState = FsmState.Patroling;

    public Animator animator;

    public PatrolPoint [] patrolPointArray;


    /// <summary>
    /// Index into patrolPointArray, wrapped back to 0 by updateNextTarget.
    /// </summary>
    [SyncVar]
    public int currPatrolTarget = 0;

    public AudioClip reactionAudio;


    //transforms of zombie target to chase
    private Transform chaseTarget;
    private NavMeshAgent agent;
    [SyncVar]
    private float timer;
    [SyncVar]
    private bool stalled = false;
    public AudioSource ZombieSound;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        animator = GetComponent<Animator>();
        this.gameObject.tag = "Monster";
        agent = GetComponent<NavMeshAgent>();
        // Without auto braking the agent does not slow down when nearing each patrol point.
        agent.autoBraking = false;
        timer = Time.time;
        initAnimationTriggers();
    }

    void initAnimationTriggers() {
        NetworkAnimator networkAnimator = GetComponent<NetworkAnimator>();

        networkAnimator.SetTrigger("Dance");
        networkAnimator.SetTrigger("Turn");
        networkAnimator.SetTrigger("Reaction");
        networkAnimator.SetTrigger("Punch");
        networkAnimator.SetTrigger("LookAround");
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
        if (stalled)
            return;

        // Any state other than Idle makes sure Walking is on, and idle() turns it off.
        if (currState == FsmState.Idle)
        {
            idle();
        }
        // when the player exits the idle state, start walking animation
        else if(!animator.GetBool("Walking"))
        {
            animator.SetBool("Walking", true);
        }
        
        if (currState == FsmState.Patroling)
        {
            patrol();
        }
        
        if (currState == FsmState.Chasing)
        {
            chase();
        }
    }


    private void idle()
    {
        agent.isStopped = true;
        if (animator.GetBool("Walking"))
        {
            animator.SetBool("Walking", false);
        }

        //go back to patrolling after a certain amount of time
        float diff = Time.time - timer;

        // reset all the times
        if (diff > maxIdleTime)
        {
            if (currState == FsmState.Idle)
            {
                RpcChangeState(FsmState.Patroling);
                animator.ResetTrigger("Dance");
                // Disabling and re-enabling the Animator restarts it from its default state, so
                // the dance does not carry over into walking.
                this.animator.enabled = false;
                this.animator.enabled = true;
                agent.isStopped = false;
                timer = Time.time;
            }
        }
        else if (diff > maxIdleTime / 2)
        {
            animator.SetTrigger("Dance");
        }
    }

    private void stopIdle()
    {
        agent.isStopped = false;
    }
    



    void OnCollisionEnter(Collision collision)
    {
        print("hit zombie");
        print("and is loaded");
        if (collision.gameObject.tag =="Player")
        {
            print("and it's a player");
            PlayerMovement p = (PlayerMovement)collision.gameObject.GetComponent(typeof(PlayerMovement));
            // Only the colliding player's own client acts, and only if canHurt allows that player.
            if(!p.isLocalPlayer)
                return;
            print("and it's local player");
            if (canHurt(p.playerNumber))
                StartCoroutine(punchPlayer(p));
        }
    }


    [ClientRpc]
    void RpcChangeState(FsmState newState)
    {
        // Called on the server, this runs on clients; an unchanged state is not rewritten.
        if (this.currState != newState) {
            this.currState = newState;
        }
    }

    public void setChaseTarget(GameObject target)
    {
        chaseTarget = target.transform;
        RpcChangeState(FsmState.Chasing);
        // The reaction stalls the zombie for 2 seconds before chase() starts moving it.
        StartCoroutine(reactionAnimation());
    }

    public void updateNextTarget()
    {
        // With 3 points, index 2 goes to 3 and wraps to 0.
        currPatrolTarget = (currPatrolTarget + 1);

        if (currPatrolTarget >= patrolPointArray.Length)
        {
            currPatrolTarget = 0;
        }
    }

    private void checkIfBored()
    {
        if (Time.time - timer > maxPatrolTime && currState == FsmState.Patroling)
        {
            RpcChangeState(FsmState.Idle);
            timer = Time.time;
        }
    }

    public void patrol()
    {
        // With no points, patrol returns before checkIfBored, so the zombie never turns idle.
        if (this.patrolPointArray.Length == 0)
            return;

        // pathPending is checked first because remainingDistance is not valid until the path has
        // been computed.
        bool atDestination = !agent.pathPending && agent.remainingDistance < 0.5f;
        if (atDestination)
        {
            updateNextTarget();
        }

        Vector3 nextTarget = patrolPointArray[currPatrolTarget].gameObject.transform.position;
        // The target is flattened to the zombie's own height.
        nextTarget.y = this.transform.position.y;
        agent.destination = nextTarget;
        agent.speed = walkspeed;
        
        if (atDestination)
        {
            // After each arrival the zombie turns in place for 2 seconds before walking on.
            StartCoroutine(turnAnimation());
        }

        checkIfBored();
    }

    IEnumerator turnAnimation()
    {
        stalled = true;
        agent.isStopped = true;
        animator.SetTrigger("Turn");

        yield return new WaitForSeconds(2f);
        agent.isStopped = false;
        stalled = false;
    }

    IEnumerator reactionAnimation()
    {
        stalled = true;
        agent.isStopped = true;
        animator.SetTrigger("Reaction");
        this.playDefaultSound();

        yield return new WaitForSeconds(2f);
        agent.isStopped = false;
        stalled = false;
    }

    IEnumerator punchPlayer(PlayerMovement player)
    {
        print("punching...");
        stalled = true;
        agent.isStopped = true;
        animator.SetTrigger("Punch");
        // The player respawns 0.2 seconds into the punch, and the chase ends one second later.
        yield return new WaitForSeconds(0.2f);
        player.Respawn();
        yield return new WaitForSeconds(1f);
        this.stopChasing();
        agent.isStopped = false;
        stalled = false;
    }

    /// <summary>
    /// Pauses for 5 seconds in all, then returns to patrolling with timer reset, so the boredom
    /// countdown starts from that moment.
    /// </summary>
    IEnumerator lookAround()
    {
        stalled = true;
        agent.isStopped = true;

        yield return new WaitForSeconds(2.5f);

        // only start rotating head when finished 
        animator.SetTrigger("LookAround");
        yield return new WaitForSeconds(2.5f);
        currState = FsmState.Patroling;
        timer = Time.time;
        agent.isStopped = false;
        stalled = false;
    }

    void stopChasing()
    {
        chaseTarget = null;
        // lookAround starts only if the zombie is still chasing, so a punch outside a chase just
        // clears the target.
        if (currState == FsmState.Chasing)
        {
            StartCoroutine(lookAround());
        }
    }

    public void chase()
    {
        if (chaseTarget != null)
        {
            if (!ZombieSound.isPlaying)
                ZombieSound.Play();
            agent.destination = chaseTarget.position;
            agent.speed = runspeed;

            // if its too far -> start patrolling again
            if (agent.remainingDistance > maxChaseDist)
            {
                ZombieSound.Stop();
                stopChasing();
            }

        }
    }

}   
