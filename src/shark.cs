/*
 * Moves a shark sideways each physics step at movment times 5 units per second. Touching a wall
 * removes it. Touching the hook ends the round through GameManager, removes the shark and empties
 * the hook, so any carried fish is lost.
 */
using UnityEngine;

public class shark : MonoBehaviour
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
           

            FindObjectOfType<GameManager>().GameOver();

            Destroy(gameObject);
            hook.fishOnHook.SetActive(false);
            hook.catchingFish = false;
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
