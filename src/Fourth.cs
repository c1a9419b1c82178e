/*
 * Drives a 2D player body that switches between three movement forms: a rolling ball pushed by
 * force, a hopper that jumps only from contact, and a walker with direct horizontal velocity.
 * Update reads Q and E to step movemode through the unlocked forms, then rebuilds the unlock array
 * from modetoggle. FixedUpdate runs the chosen form and sets the Ball and Fall animator flags.
 * Collision and trigger callbacks keep touchingsurface current, which gates jumping and walking,
 * and apply pushes whose strength is parsed from the touched object's name.
 */
using UnityEngine;

public class Fourth : MonoBehaviour
{
    public float movementSpeed = 500;
    public float JumpForce =10;
    Vector2 v2=new Vector2(0,0);
    public float walkspeed = 10;
    public float inairspeed = 5;
    private bool falling=true;
    private int movemode=0;
    private bool touchingsurface=false;
    private Rigidbody2D rb;
    /// <summary>
    /// Each slot is 1 when the mode with that index may be selected; modeupdate reassigns this
    /// array every frame.
    /// </summary>
    public int[] unlocked={1, 1, 1};
    private bool found=false;
    /// <summary>
    /// 300000 is a multiple of 3, so the first mode is 0, and the counter stays positive through
    /// many Q presses, keeping movecounter % 3 within 0 to 2.
    /// </summary>
    private decimal movecounter=300000;
    public int modetoggle=0;
    private BoxCollider2D boxcol; 
    private CircleCollider2D circlecol;
    private Animator anim;

    void Start(){
        rb=GetComponent<Rigidbody2D>();
        anim=GetComponent<Animator>();
        boxcol=GetComponent<BoxCollider2D>();
        circlecol=GetComponent<CircleCollider2D>();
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

         // Fall is set only while moving downward without surface contact, so sliding down while
         // touching a floor does not count.
         if((rb.velocity.y<0 && !touchingsurface)){
             anim.SetBool("Fall",true);
             falling=true;
         } 
         else{
            anim.SetBool("Fall",false);
             falling=false;
         } 
    }


     void Update(){
        changemode();
        // Runs after changemode, so a key press on the very first frame still sees the initial {1,
        // 1, 1} array.
        modeupdate();
     }

// Forms

     void headmove(){
        // Rotation is left free so the ball can roll. Time.deltaTime inside FixedUpdate is the
        // fixed step, so with 0.02 s, movementSpeed 500 and full input the push is 10.
        rb.constraints=RigidbodyConstraints2D.None;
        boxcol.enabled=false;
        circlecol.enabled=true;
        float x = Input.GetAxis("Horizontal");
        rb.AddForce(new Vector2(x,0)*Time.deltaTime*movementSpeed,ForceMode2D.Force);
     }
    void jumpmove(){
        // Setting rotation to 0 clears any roll left from ball mode before rotation is frozen.
        rb.rotation=0f;
        rb.constraints=RigidbodyConstraints2D.FreezeRotation;
        boxcol.enabled=false;
        circlecol.enabled=true;
         // touchingsurface stays true until OnCollisionExit2D, so the impulse is added on each
         // physics step the button is held while contact lasts; with JumpForce 10 and full right
         // input it is (7.5, 10).
         if(touchingsurface){
                if (Input.GetButton("Jump")){
                    anim.SetBool("Jump",true);
                    rb.AddForce(new Vector2(JumpForce*0.75f*Input.GetAxis("Horizontal"),JumpForce),ForceMode2D.Impulse);
            } 
            else{
                anim.SetBool("Jump",false);
            }
        }
    }

    void walkmove(){
        rb.rotation=0f;
        // Walk mode alone uses the box collider; the ball and jump modes use the circle.
        boxcol.enabled=true;
        circlecol.enabled=false;
        rb.constraints=RigidbodyConstraints2D.FreezeRotation;
        if (touchingsurface){
            if (Input.GetKey(KeyCode.A)||Input.GetKey(KeyCode.D)){
                anim.SetBool("Run",true);
            }
            else{
                anim.SetBool("Run",false);
            }

            float x = Input.GetAxis("Horizontal");
            // Grounded walking sets horizontal velocity outright and keeps vertical velocity, so
            // gravity and jumps still act; in air only a force of x * inairspeed steers.
            rb.velocity = new Vector2(x*walkspeed,rb.velocity.y);
            if (Input.GetButton("Jump")){
                anim.SetBool("Jump",true);
                rb.AddForce(new Vector2(JumpForce*0.75f*Input.GetAxis("Horizontal"),JumpForce),ForceMode2D.Impulse);
            }
            else{
                anim.SetBool("Jump",false);
            }
        }
            else{
                float x = Input.GetAxis("Horizontal");
                rb.AddForce(new Vector2(x*inairspeed,0));
        }
     }

     void OnCollisionEnter2D(Collision2D collision){
         // A tag equals at most one of the three strings, so the XOR chain is true when any one of
         // them matches.
         if(collision.gameObject.tag=="Floor" ^ collision.gameObject.tag=="Launch" ^ collision.gameObject.tag=="Conveyor"){
             touchingsurface=true;

         }
         if(collision.gameObject.tag=="Launch" && (movemode==1 ^ movemode==2)){
                     // Strength is the integer in the object's name, applied along the first
                     // contact normal, and a non-numeric name makes int.Parse throw; the mode test
                     // passes for jump or walk form, never ball.
                     rb.AddForce(collision.contacts[0].normal*int.Parse(collision.transform.name));
        }
         if(collision.gameObject.tag=="Conveyor"){
             // A conveyor adds the integer in its name to horizontal speed once, on entering
             // contact.
             rb.velocity = new Vector2(rb.velocity.x+int.Parse(collision.transform.name),rb.velocity.y);
        }

    }
    
    void OnTriggerEnter2D(Collider2D collision){
        if(collision.gameObject.tag=="Accelerator" && movemode==0){
            Vector3 direction = collision.transform.localEulerAngles;
            // The up vector turned by the trigger's z angle is negated, so at 0 degrees the push
            // points down and at 90 degrees it points along +x.
            direction = Quaternion.Euler(0f, 0f, direction.z) *Vector2.up;
            rb.AddForce(direction*int.Parse(collision.transform.name)*(-1),ForceMode2D.Force);
        }
    }

    void OnCollisionExit2D(Collision2D collision){
         if(collision.gameObject.tag=="Floor" ^ collision.gameObject.tag=="Launch" ^ collision.gameObject.tag=="Conveyor"){
             touchingsurface=false;

         }

     }

 // Modes
    void changemode(){
                 // Q steps the counter down and E steps it up until a slot holding 1 is found,
                 // skipping locked modes; with {1, 0, 1} at 300000, E passes 300001 and stops at
                 // 300002, mode 2. The search ends only once some slot holds 1, and every array
                 // modeupdate assigns has slot 0 set.
                 if (Input.GetKeyDown("q")){
                     found=false;
                     while(!found){
                         movecounter--;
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
                Debug.Log(touchingsurface);
        }

    void modeupdate(){
        if(modetoggle==0){
            // A modetoggle outside 0 to 2 leaves the array as it was.
            unlocked = new int[] {1, 0, 0};
        }

        if(modetoggle==1){
            unlocked = new int[] {1, 1, 0};
        }

        if(modetoggle==2){
            unlocked = new int[] {1, 0, 1};
        }
    }
}
