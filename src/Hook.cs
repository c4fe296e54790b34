/*
 * Drives the hook from eight comma-separated values sent over a local WebSocket. The sum of the
 * first five sets the hook's speed and direction; the last three are only logged. A caught fish
 * rides the hook until it rises above y 8.5, where it is hidden and scored through GameManager.
 * The lock shares the parsed values between the message handler and Update.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using WebSocketSharp;

public class Hook : MonoBehaviour
{
    float moveSpeed = 5f;
    public float wheel_speed = 5f;
    public Animator animator;
    Rigidbody2D rb;
    public Vector2 movment;

    public bool isHold = false;
    public bool catchingFish = false;
    public GameObject fishOnHook;

    public Text score;
    int scoreInt = 0;
    public float up_fish;
    public float down;
    public float up;

    private WebSocket ws;

    protected int f1;
    protected int f2;
    protected int f3;
    protected int f4;
    protected int f5;
    protected float xr;
    protected float yr;
    protected float zr;

    string[] data;
    readonly object reading = new object();


    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        ws = new WebSocket("ws://localhost:1122");
        ws.Connect();

        ws.OnMessage += (sender, e) =>
        {
            // Brackets and quotes are trimmed from each part, so an array-style message of numbers
            // parses. A message with fewer than eight parts, or with a non-numeric part, throws
            // here and leaves only the fields before it updated.
            lock (reading)
            {
                data = e.Data.Split(',');
                f1 = int.Parse(data[0].Trim(']', '"', '['));
                f2 = int.Parse(data[1].Trim(']', '"', '['));
                f3 = int.Parse(data[2].Trim(']', '"', '['));
                f4 = int.Parse(data[3].Trim(']', '"', '['));
                f5 = int.Parse(data[4].Trim(']', '"', '['));
                zr = float.Parse(data[5].Trim(']', '"', '['), CultureInfo.InvariantCulture);
                yr = float.Parse(data[6].Trim(']', '"', '['), CultureInfo.InvariantCulture);
                xr = float.Parse(data[7].Trim(']', '"', '['), CultureInfo.InvariantCulture);
            }
            Debug.Log(xr + " " + yr + " " + zr);
        };
      
    }

    // Update is called once per frame
    void Update()
    {
        int sum;
        lock (reading) sum = f1 + f2 + f3 + f4 + f5;
        // A sum of 250 is the rest point. A sum of 300 gives moveSpeed 1.3 and the hook moves
        // down. A sum of 200 gives -1.3, and the sign flip below makes it move up. At exactly 250
        // neither branch runs, so the hook stays put.
        moveSpeed = 0.026f*(sum-250);

        if(sum > 250)
        {
            movment.y = -0.7f;
           
          
            rb.MovePosition(rb.position + movment * moveSpeed * Time.fixedDeltaTime);
        }
        if(sum<250)
        {
            movment.y = 0.7f;
         
            rb.MovePosition(rb.position + movment * -moveSpeed * Time.fixedDeltaTime);
            if (rb.position.y> 8.5 && catchingFish ==true)
            {
                catchingFish = false;
                fishOnHook.SetActive(false);
                addScore();
            }
        }

      
        

        // Above y 8.5 the animation parameters are zeroed. Elsewhere they take moveSpeed, which is
        // negative while the hook rises.
        if (rb.position.y > 8.5)
        {
            animator.SetFloat("Move", 0);
            animator.SetFloat("MoveUP", 0);
        }

            
        else
        {
            animator.SetFloat("Move", moveSpeed);
            animator.SetFloat("MoveUP", moveSpeed);
        }
           

        if (catchingFish == true)
        {
            animator.SetFloat("MoveUpFish", moveSpeed);
        }
        else
        {
            animator.SetFloat("MoveUpFish", 0);
        }
         
    }

    public void catchFish(GameObject fish)
    {
        // A hook already holding a fish ignores further fish, which then keep swimming.
        if (catchingFish == false)
        {
            fishOnHook.SetActive(true);
            catchingFish = true;
            Destroy(fish);
        }
    }


    private void addScore()
    {
        FindObjectOfType<GameManager>().IncreaseScore();
    }
}
