/*
 * Moves a fish sideways each physics step at movment times 5 units per second, so the spawner's
 * 0.4 gives 2. A wall or a shark destroys it, and the hook takes it only when empty. Destroy is
 * deferred, so all three checks still run.
 */
using UnityEngine;

public class fish : MonoBehaviour
{
    Rigidbody2D rb;
    public Vector2 movment;
    float moveSpeed = 5f;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        
    }
    private void FixedUpdate()
    {
        rb.MovePosition(rb.position + movment * moveSpeed * Time.fixedDeltaTime);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {

        Wall wall = collision.GetComponent<Wall>();
        if (wall != null)
        {
            Destroy(gameObject);
        }

        Hook hook = collision.GetComponent<Hook>();
        if (hook != null)
        {
            hook.catchFish(gameObject);
        }
        shark sh = collision.GetComponent<shark>();
        if (sh != null)
        {
            Destroy(gameObject);
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
