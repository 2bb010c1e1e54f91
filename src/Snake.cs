/*
 * Sends a snake leftward at a constant speed once the player crosses its line of sight, playing a
 * movement sound and an attack animation on contact with the player. Restarting the level stops
 * the movement.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Snake : BaseCharacter
{
    public float movementSpeed = 5;
    bool canMove;

    public Transform snakeSightStart;
    public Transform snakeSightEnd;

    public AudioSource sourceMove;

    protected override void Awake()
    {
        base.Awake();
        // Objects on layer 15 stop colliding with each other.
        Physics2D.IgnoreLayerCollision(15, 15);
    }

    void Start()
    {
        animator.SetBool("isMoving", true);
    }

    void Update()
    {
        // Any Player collider on the segment between the two sight points starts the movement.
        if (Physics2D.Linecast(snakeSightEnd.position, snakeSightStart.position, (1 << LayerMask.NameToLayer("Player"))))
        {
            TriggerMovement();
        }
    }

    void TriggerMovement()
    {
        // Guards against restarting the sound on every frame the player stays in sight.
        if (canMove) return;
        canMove = true;
        sourceMove.Play();
    }

    void FixedUpdate()
    {
        // Vertical velocity is reset to 0 on each physics step while moving.
        if (canMove) rb2d.velocity = new Vector2(-1 * movementSpeed, 0);
    }

    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        base.OnTriggerEnter2D(collider);
        if (collider.tag == "Player")
        {
            animator.SetTrigger("Attack");
        }
    }

    public override void RestartToBasePos()
    {
        canMove = false;
        base.RestartToBasePos();
    }
}
