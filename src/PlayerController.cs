/*
 * Drives a 2D character from the keyboard. D and A set a fixed horizontal velocity and keep the
 * vertical one. With neither key held, it stops horizontally. The walk animation flag follows
 * whether a key is held.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    Rigidbody2D rig;

    public float speed = 60.0f;
    public float jumpSpeed = 8.0f;
    public float gravity = 20.0f;

    public Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        rig = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.D))
        {
            rig.velocity = new Vector2(10, rig.velocity.y);
            // The sign of the x scale sets the facing, and the magnitude 2 overrides any scale set
            // in the editor.
            transform.localScale = new Vector2(2, 2);
            anim.SetBool("bWalk", true);
        }
        else if (Input.GetKey(KeyCode.A))
        {
            rig.velocity = new Vector2(-10, rig.velocity.y);
            transform.localScale = new Vector2(-2, 2);
            anim.SetBool("bWalk", true);
        }
        else
        {
            rig.velocity = new Vector2(0, rig.velocity.y);
            anim.SetBool("bWalk", false);
        }
        // GetKeyDown applies the 800 upward force once per press, in the default Force mode.
        if (Input.GetKeyDown(KeyCode.W)) {
            rig.AddForce(new Vector2(0, 800));
        }
    }
}
