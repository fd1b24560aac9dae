using Mirror;
using UnityEngine;

/// <summary>
/// Movement, looking, interaction and respawn for the local player. Every input path is gated on
/// isLocalPlayer in FixedUpdate.
/// </summary>
public class PlayerMovement : ManagedBehaviour
{
    public float speed = 50.0f; // Movement speed
    public float rotationSpeed = 200f; // Speed at which the player rotates round its Y-axis
    public float lookSpeed = 0.04f; // Speed at which the player rotates around the Z-axis.
    bool grounded = false; // used so the player can only jump while touching the ground
    public bool canJump = true; // allows/restricts player being able to jump
    public float jumpForce = 400.0f; // how high the player jumps when a jump is performed.

    public float interactionDistance = 3; // how far away you can interact, gets added by bonus from interactors highlight ration extender.

    [SyncVar]
    public float previousInputTime = 0;
    public float interactionCooldown = 1; // time required before you can interact again.

    [SyncVar]
    public int playerNumber;
    public Vector3 currentRespawnPoint;
    public int currentRespawnPointPriority = 0;


    public GameObject lastHighlightedInteractable;


    public Animator animator;

    public AudioClip interactSoundSuccess;
    public AudioClip deathSound;
    public AudioClip interactSoundFailure;
    public AudioClip jumpSound;

    private GameObject heldItem;

    private GameObject activeUI;
    private GameObject inactiveUI;


    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        animator = GetComponent<Animator>();
        activeUI = GameObject.Find("ActiveUI").gameObject;
        inactiveUI = GameObject.Find("InactiveUI").gameObject;
        ToggleReticule(false);
    }

    void FixedUpdate()
    {
        // saves performance to turn off other player inputs and scripts.
        if (!isLocalPlayer) { return; }

        // Gravity is applied only for the local player, because non-local copies return before
        // this call.
        base.FixedUpdate();

        // Horizontal control, and jumping with it, only works while grounded. In the air the
        // velocity is left to physics.
        if (grounded)
        {
            Move();
        }

        Look();
        HighlightInteractable();
        //interact if you press space
        if (Input.GetKey(KeyCode.Space))
        {
            Interact();
        }

        if (Input.GetKey(KeyCode.LeftControl) && Time.time - previousInputTime >= interactionCooldown)
        {
            Camera.main.GetComponent<CameraFollow>().changePerspective();
            previousInputTime = Time.time;
        }


        // Cleared after every step. OnCollisionStay sets it again before the next FixedUpdate
        // whenever a contact persists.
        grounded = false; // reset grounded here (will be set by OnCollisionStay)
    }

    private void Update()
    {
        // Falling more than 10 units past y = 0 the way gravity pulls moves the player back to the
        // stored respawn point.
        if (transform.position.y * gravityDir() > 10)
        {
            Respawn();
        }
    }

    public void Respawn()
    {
        playSound(deathSound);
        transform.position = currentRespawnPoint;
    }

    private void ToggleReticule(bool on)
    {
        activeUI.SetActive(on);
        inactiveUI.SetActive(!on);
    }


    public void SetRespawnPoint(Vector3 newSpawnPoint, int priority)
    {
        // A checkpoint with equal or higher priority replaces the current one. Lower ones are
        // ignored, so a player who backtracks keeps the later point.
        if (priority >= currentRespawnPointPriority)
        {
            currentRespawnPoint = newSpawnPoint;
            currentRespawnPointPriority = priority;
        }
    }

    private GameObject getRaycastInteractable()
    {
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out RaycastHit hit, interactionDistance)
            && hit.collider != null
            && hit.collider.gameObject.layer == 3) // 3 == "interactables" the layer number isnt being recognized?
        {
            return hit.collider.gameObject;

        }
        return null;
    }

    public void setHeldItem(GameObject item)
    {
        heldItem = item;
    }

    [Command]
    private void CmdInteract()
    {
        //if a heldgameobject exists then drop it (drop the reference)
        if (Time.time - previousInputTime < interactionCooldown) { return; }

        animator.SetTrigger("Interact");

        if (heldItem != null)
        {
            heldItem.GetComponent<Grabbable>().Interact(gameObject);


            heldItem = null;
            previousInputTime = Time.time;

        }
        else
        {
            //then perform a raycast which detects the first collision, and then determine if its an interactable. 
            //if it is, then call it's interact function.
           GameObject foundObject = getRaycastInteractable();
            print("attempting interaction");
            if (foundObject != null)
            {
                //should be any object that can be interacted with, and there will be tags that determine what each object can do.
                print("interaction success" + playerNumber);

                foundObject.GetComponent<Interactable>().Interact(gameObject);
                previousInputTime = Time.time;
            }
        }
    }


    // sets audio to source, then plays an audio clip that is given to it
    // the issue with this is that each source is unique to the object.
    // if we want multiple clips to be played from the same source, u have to make "play" script public, which is the case currently.
    //       which means u have to access the script of each player rather than just one object. thats fine.
    private void Interact()
    {
        // The cooldown is measured against the last successful action. A failed attempt does not
        // reset it, so the player can retry right away.
        if (Time.time - previousInputTime < interactionCooldown) { return; }

        animator.SetTrigger("Interact");

        if (heldItem != null)
        {
            // While holding an item, the interaction goes to that item instead of raycasting, and
            // the reference is then dropped.
            heldItem.GetComponent<Grabbable>().Interact(gameObject);


            heldItem = null;
            previousInputTime = Time.time;
            playSound(interactSoundSuccess);

        }
        else
        {
            //then perform a raycast which detects the first collision, and then determine if its an interactable. 
            //if it is, then call it's interact function.
            GameObject foundObject = getRaycastInteractable();
            print("attempting interaction");
            if (foundObject != null)
            {
                //should be any object that can be interacted with, and there will be tags that determine what each object can do.
                print("interaction success" + playerNumber);
                
                foundObject.GetComponent<Interactable>().Interact(gameObject);
                previousInputTime = Time.time;
                playSound(interactSoundSuccess);
            }
            else
            {
                playSound(interactSoundFailure);
            }
        }
    }





    //Although this and similar functions could use update, since it doesnt modify vectors or physics, fixedupdate is fine as well.
    private void HighlightInteractable()
    {
        GameObject foundObject = getRaycastInteractable();
       
        // Nothing is highlighted while an item is held. The previous highlight is cleared when the
        // target is lost or changes.
        if (foundObject != null && heldItem == null)
        {
            if (lastHighlightedInteractable != null && lastHighlightedInteractable != foundObject)
            {
                lastHighlightedInteractable.GetComponent<Interactable>().Highlight(playerNumber, false);
            }
            foundObject.GetComponent<Interactable>().Highlight(playerNumber, true);
            lastHighlightedInteractable = foundObject;
            ToggleReticule(true);
        }
        else //when you look away from it.
        {
            if (lastHighlightedInteractable != null)
            {
                lastHighlightedInteractable.GetComponent<Interactable>().Highlight(playerNumber, false);
                lastHighlightedInteractable = null;
                ToggleReticule(false);
            }
        }
    }


    private void Move()
    {
        bool moving = false;
        // Keeps 80% of the old velocity each step, which damps the player's speed toward what the
        // current input sets.
        Vector3 newVelocity = baseRb.velocity * 0.8f;
        float gDir = gravityDir();
        float movementStep = Time.deltaTime * speed;
        if (Input.GetKey(KeyCode.W))
        { //forward
            newVelocity += transform.forward * movementStep;
          
            
            moving = true;
        }
        else if (Input.GetKey(KeyCode.S))
        { // Move  the player backwards with the 'S' key.
            newVelocity -= transform.forward * movementStep;
            moving = true;
        }
        if (Input.GetKey(KeyCode.D))
        { // Move the player to the right with the 'D' key.
            // Strafing is mirrored by the gravity sign, so D still moves to the screen's right
            // when the player is upside down.
            newVelocity += -gDir * transform.right* movementStep;
            moving = true;
        }
        else if (Input.GetKey(KeyCode.A))
        { // Move the player to the left with the 'A' key.
            newVelocity -= -gDir * transform.right * movementStep;
            moving = true;
        }

        
        if (animator.GetBool("Walking") != moving)
        {
            animator.SetBool("Walking", moving);
        }

        // With no input, horizontal speed and vertical speed are both zeroed. Otherwise the
        // vertical speed is kept, so gravity and jumps are not cancelled.
        if(!moving && grounded)
        {
            baseRb.velocity = new Vector3(0,0,0);
        }
        else
        {
            newVelocity.y = baseRb.velocity.y;
            baseRb.velocity = newVelocity;
        }

        if (grounded && canJump && Input.GetKey(KeyCode.LeftShift))
        { // Check if the jump key is allowed and pressed
            Jump();
        }
    }

    private void Jump()
    {
        // This is one impulse-sized push applied through the default Force mode in a single step.
        // Multiplying by mass makes it independent of mass, so 400 × mass gives a speed change of
        // about 400 × fixedDeltaTime.
        Vector3 jumpForceVector = new Vector3(0f, jumpForce* baseRb.mass, 0f); // Multiply the jump force by the character's mass and use it as the vertical component of the jump force vector.
        baseRb.AddForce(jumpForceVector); // Apply the force
        grounded = false; // Prevents the player from jumping right after they jump
        if (GetComponent<AudioSource>() != null && jumpSound != null)
        { 
            GetComponent<AudioSource>().PlayOneShot(jumpSound, 0.5f);
        }
    }

    private void Look()
    {
        //this is so that it keeps feeling down no matter what we set the gravity to. otherwise it would just work with the tags directly, assuming higher raw gravity.
        float gDir = gravityDir();
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            // Yaw is mirrored by the gravity sign, so left stays left when the player is upside
            // down.
            transform.rotation *= Quaternion.Euler(0, gDir * rotationSpeed * Time.deltaTime, 0);
            // The 'rotation *= Quaternion.Euler(0, rotationSpeed * Time.deltaTime, 0)' line changes the player's rotation by 200 degrees either left or right, once per second
            // The '*= Time.deltaTime' part is what makes it change the player's rotation once per second, if you remove it the player will rest once as soon as you press either left or right.
        }
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            transform.rotation *= Quaternion.Euler(0, -gDir * rotationSpeed * Time.deltaTime, 0);
        }
        Vector3 towards = transform.position;
        towards += transform.forward.normalized;
        if (Input.GetKey(KeyCode.UpArrow))
        {
            // The look target is one unit ahead, and its world y is shifted by lookSpeed each
            // step. That tilts the view up or down; the value is a height, so it is not wrapped
            // like an angle.
            towards.y += lookSpeed;
        } 
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            towards.y -= lookSpeed;
        }
        transform.LookAt(towards, transform.up); //basically look in the frotn direction + the y change, so that the viewport always looks relative to the characters x position, 
                                                //but the y can theoeretically look all the way up

    }

    /// <summary>
    /// Wraps the sum into the range -180 to 180. For example, 170 + 20 gives -170.
    /// </summary>
    private float addAngle(float original, float rotateValue)
    {
        float value = original + rotateValue;
        // Always return the result between positive and negative 180 degrees.
        while (value > 180) { value -= 360; }
        while (value < -180) { value += 360; }
        return value;
    }


    //without raycasts, all we need to do is check if it's colliding with the ground/wall/etc, and if so then set to true.
    void OnCollisionStay()
    {
        grounded = true;
    }

    public override void OnStartServer()
    {
        // basically when a player connectionId is greater than 1?? it is player 2? connectionId seems to be dynamically allocated to players joining in order.
        // Only the server's connection to each client tells the players apart; the SyncVar hands the number to the client.
        playerNumber = GetComponent<NetworkIdentity>().connectionToClient.connectionId + 1;
    }

    public override void OnStartLocalPlayer()
    {
        // basically locally changes this client's identifying name so it is easier to figure out who this player 
        gameObject.name = "LocalPlayer";

        if(playerNumber != 1 && playerNumber != 2)
        {
            Debug.Log("weird playerNumber, not 1 or 2 " + playerNumber);
        }
        Camera.main.GetComponent<CameraFollow>().setTarget(gameObject.transform); // point the camera at itself.

        // A priority of 0 passes the ">=" check against the initial 0, so the spawn position
        // always becomes the first checkpoint.
        SetRespawnPoint(transform.position, 0); // sets a respawnpoint immediatley, regardless of priority.

    }
}
