/*
 * Runs the same three movement forms, ball, hopper and walker, chosen by movemode, with only the
 * Ball animator flag set. Update steps movemode with Q and E across the public unlocked array,
 * which nothing here rewrites, and FixedUpdate applies the chosen form each physics step. Only
 * objects tagged Floor set or clear touchingsurface, so launch pads and conveyors alone do not
 * allow jumping or walking.
 */
using UnityEngine;

public class OtherCC : MonoBehaviour
{
    public float movementSpeed = 50;
    public float JumpForce =10;
    Vector2 v2=new Vector2(0,0);
    public float walkspeed = 10;
    public float inairspeed = 5;
    private bool falling=true;
    /// <summary>
    /// Public, but changemode overwrites it with movecounter % 3 on every Update, so it reads 0
    /// until Q or E is pressed.
    /// </summary>
    public int movemode;
    private bool touchingsurface=false;
    private Rigidbody2D rb;
    public int[] unlocked={1, 1, 1};
    private bool found=false;
    /// <summary>
    /// 300000 is a multiple of 3, so modes start at 0 and the counter stays positive, keeping % 3
    /// in 0 to 2.
    /// </summary>
    private decimal movecounter=300000;
    private BoxCollider2D boxCol;
    private CircleCollider2D circleCol;
    private Animator anim;

    void Start(){
        rb=GetComponent<Rigidbody2D>();
        anim=GetComponent<Animator>();
        boxCol=GetComponent<BoxCollider2D>();
        circleCol=GetComponent<CircleCollider2D>();
    }

     void FixedUpdate(){
         if(movemode==0){
             anim.SetBool("Ball",true);
             headmove();
         }
         else if(movemode==1){
            anim.SetBool("Ball",false);
             jumpmove();
         }
         else if(movemode==2){
             anim.SetBool("Ball",false);
            walkmove();
        }

         if(rb.velocity.y<0 && !touchingsurface){
             falling=true;
         }
         else{
             falling=false;
         }
     }

     void Update(){
        changemode();
     }

// Forms

     void headmove(){
         rb.constraints=RigidbodyConstraints2D.None;
         float x = Input.GetAxis("Horizontal");
         // Rotation is unconstrained in ball form; Time.deltaTime here equals the fixed step, so
         // each step pushes input * step * movementSpeed, e.g. 1 * 0.02 * 50 = 1.
         rb.AddForce(new Vector2(x,0)*Time.deltaTime*movementSpeed,ForceMode2D.Force);
     }
    void jumpmove(){
        // Rotation is frozen but not reset, so any tilt left from rolling remains.
        rb.constraints=RigidbodyConstraints2D.FreezeRotation;
         // Jumps need Floor contact, and because that flag clears only on exit, an impulse is
         // added every step Jump is held while contact lasts.
         if(touchingsurface){
                if (Input.GetButton("Jump")){
                rb.AddForce(new Vector2(JumpForce*0.75f*Input.GetAxis("Horizontal"),JumpForce),ForceMode2D.Impulse);
            } 
        }
    }

     void OnCollisionEnter2D(Collision2D collision){
         if(collision.gameObject.tag=="Floor"){
             touchingsurface=true;
         }
         // movemode holds one value, so the XOR is true for jump or walk form and false for ball
         // form; strength comes from the pad's name, and a non-numeric name makes int.Parse throw.
         if(collision.gameObject.tag=="Launch" && (movemode==1 ^ movemode==2)){
                     rb.AddForce(collision.contacts[0].normal*int.Parse(collision.transform.name));
        }
         if(collision.gameObject.tag=="Conveyor"){
             // Adds the conveyor's name value to horizontal speed once, when contact begins.
             rb.velocity = new Vector2(rb.velocity.x+int.Parse(collision.transform.name),rb.velocity.y);
        }
     }

    void OnTriggerEnter2D(Collider2D collision){
        // This accelerator push applies in every form, not only ball form; the up vector rotated
        // by the trigger's z angle is negated, so a trigger at 0 degrees pushes down.
        if(collision.gameObject.tag=="Accelerator"){
            Vector3 direction = collision.transform.localEulerAngles;
            direction = Quaternion.Euler(0f, 0f, direction.z) *Vector2.up;
            rb.AddForce(direction*int.Parse(collision.transform.name)*(-1),ForceMode2D.Force);
        }
    }

    void OnCollisionExit2D(Collision2D collision){
         if(collision.gameObject.tag=="Floor"){
             touchingsurface=false;
         }

     }

    void walkmove(){
        rb.constraints=RigidbodyConstraints2D.FreezeRotation;
        if (touchingsurface){
                float x = Input.GetAxis("Horizontal");
                // Grounded walking replaces horizontal velocity and keeps vertical; airborne, x *
                // inairspeed is added as force, 5 at full input.
                rb.velocity = new Vector2(x*walkspeed,rb.velocity.y);
                if (Input.GetButton("Jump")){
                    rb.AddForce(new Vector2(JumpForce*0.75f*Input.GetAxis("Horizontal"),JumpForce),ForceMode2D.Impulse);
                }
        }
        else{
            float x = Input.GetAxis("Horizontal");
            rb.AddForce(new Vector2(x*inairspeed,0));
        }
     }

     void changemode(){
                 if (Input.GetKeyDown("q")){
                     found=false;
                     while(!found){
                         movecounter--;
                         // Slots holding 0 are skipped; with {1, 0, 1} at 300000, Q gives 299999,
                         // whose remainder 2 is unlocked, selecting mode 2. The search ends only
                         // when some slot holds 1.
                         if(unlocked[(int)(movecounter%3)]==1){
                             found=true;
                         }
                     }
                    
                     
                 }
                 else if (Input.GetKeyDown("e")){
                     found=false;
                    while(!found){
                         movecounter++;
                         if(unlocked[(int)(movecounter%3)]==1){
                             found=true;
                         }
                    }
                 }
                 movemode=(int)(movecounter%3);
                Debug.Log(movemode);
     }
}
