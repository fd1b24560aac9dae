/*
 * Serves as the base for networked objects that use custom gravity. Start caches the Rigidbody,
 * turns off its built-in gravity and makes sure an AudioSource exists. FixedUpdate then pushes the
 * body along y each physics step, using the synced gravity field. When a client starts, a
 * coroutine waits for a GameManager and then sets isLoaded. The server-side flip command negates
 * gravity, and gravityDir reports its sign.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class ManagedBehaviour : NetworkBehaviour
{
    public GameManager gameManager;
    /// <summary>
    /// As a SyncVar, gravity is set on the server and copied to clients; the default -10 pulls
    /// toward negative y.
    /// </summary>
    [SyncVar]
    public float gravity = -10;
    /// <summary>
    /// Stays false until WaitForGameManager finds a GameManager; subclass triggers such as
    /// RespawnPoint and PatrolPoint return early until then.
    /// </summary>
    public bool isLoaded;
    AudioSource audio;
    public Rigidbody baseRb; // Overrides Component base.rigidbody so we dont need to call getcomponent everytime.

    public void Start()
    {
        baseRb = GetComponent<Rigidbody>();
        // With built-in gravity off, ApplyGravity's force is the only pull, so the two are not
        // added together.
        baseRb.useGravity = false; // Turn of the default gravity
        audio = GetComponent<AudioSource>();
        if (audio == null)
        {
            audio = gameObject.AddComponent<AudioSource>();
        }

    }

    public override void OnStartClient()
    {
        StartCoroutine(WaitForGameManager());
    }

    public void FixedUpdate()
    {
            ApplyGravity();
    }

    public void Update()
    {
    }

    private IEnumerator WaitForGameManager()
    {
        // Polls once per frame until a GameManager is present in the scene.
        while (FindObjectOfType(typeof(GameManager)) == null)
        {
            yield return null;
        }
        gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
        audio = GetComponent<AudioSource>();
        isLoaded = true;
    }

    [Command]
    public void CmdApplyGravity()
    {
        if (baseRb == null) { return; }
        Vector3 gravityForce = new Vector3(0f, gravity * baseRb.mass, 0f);
        baseRb.AddForce(gravityForce);
    }

    [ClientRpc]
    public void RpcApplyGravity()
    {
        if(baseRb == null) { return; }
        Vector3 gravityForce = new Vector3(0f, gravity * baseRb.mass, 0f);
        baseRb.AddForce(gravityForce);
    }

    public void ApplyGravity()
    {

        if (baseRb == null) { return; }
        // Scaling by mass gives the same acceleration for any body: mass 2 with gravity -10 gives
        // a force of -20 and an acceleration of -10.
        Vector3 gravityForce = new Vector3(0f, gravity * baseRb.mass, 0f);
        baseRb.AddForce(gravityForce);
    }

    [Command]
    public void CmdFlipGravity()
    {
        // Negating gravity here changes the SyncVar on the server, which clients then receive; -10
        // becomes 10.
        gravity = gravity * -1;
    }

    //works for both player and monsters.
    public float gravityDir()
    {
        // Returns -1, 0 or 1; the default -10 gives -1.
        return System.Math.Sign(gravity);
    }

    [ClientRpc]
    public void RpcTransport(Vector3 newPosition)
    {
        transform.position = newPosition;
    }

    public void playDefaultSound() 
    {
        if(audio != null && audio.clip != null)
        {
            audio.PlayOneShot(audio.clip);
        }
        
    }

    public void playSound(AudioClip c)
    {
        if(c != null && GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().PlayOneShot(c);
        }
    }

}
