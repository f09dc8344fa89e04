/*
 * Moves a networked character between a shooting spot beside the ball and waiting spots, and fires
 * an automatic shot for characters flagged as fake. MyGoToShootPosition, MyGoToWaitPosition and
 * RpcMyGoToWaitPositionAutomatick each raise one movement flag. Update then steps the transform
 * toward myTargetPos every frame, and on arrival it clears the flag, sets the character's
 * NetworkmySituation and collider, and returns the animator to Idle. FixedUpdate keeps the sign of
 * the WalkSpeed animator value matched to the direction of travel relative to the ball. Banana
 * throws and shoot-side changes go from a client to the server as commands and back to clients as
 * RPCs, all registered by numeric id in the static constructor.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class GoToPosition : NetworkBehaviour
{
    /// <summary>
    /// Holds the most recently awakened instance; with several characters each Awake overwrites it,
    /// so it refers to only one of them.
    /// </summary>
    public static GoToPosition myThis;
    Transform myGoalTrans;
    /// <summary>
    /// Distance from the ball at which MyTargetPos places the character; it scales a unit
    /// direction, so at 2 the spot is 2 units from the ball in the XZ plane.
    /// </summary>
    public float myCharDistanceToBall;
    /// <summary>
    /// Base walking speed in units per second; the walk loops add a third of the character's
    /// mySpeed, so mySpeed 3 gives 2.5 + 0.99 = 3.49 units per second.
    /// </summary>
    float myDefaultSpeed = 2.5f;

    Transform myTrans;
    Transform myBall;
    MYCharacter2 myParentCharacter;
    /// <summary>
    /// Ground marker shown at the chosen wait spot for the local player only; hidden at Start and
    /// whenever a wait walk ends or is cancelled.
    /// </summary>
    public GameObject myMovToPositionGO;
    GameObject myBanana;
    /// <summary>
    /// Destination of the current walk; Update re-derives it every frame while going to the ball
    /// but keeps it fixed for both wait walks.
    /// </summary>
    Vector3 myTargetPos;

    /// <summary>
    /// The three entry methods set exactly one of these movement flags true and the other two
    /// false; Update tests them in this order and serves only the first true one.
    /// </summary>
    public bool myGoToBallPos;
    public bool myGoToWaitPos;
    public bool myGoToWaitPosAuto;
    public bool myGoToBanana;
    /// <summary>
    /// Side last chosen for the shooting spot, true meaning MyTargetPos(1); MySetToShootToLeft
    /// compares against it so a command is sent only when the side changes.
    /// </summary>
    bool myLastShootToLeft;

    CapsuleCollider myCapsuleCollider;

    public Animator myBananaAnimator;

    /// <summary>
    /// Gates Update and FixedUpdate until Start has fetched its references; the entry methods do
    /// not check it, so they need Start to have completed before they are called.
    /// </summary>
    bool myStartCompleted;

    /// <summary>
    /// Ids for the remote calls, assigned and registered in the static constructor; each sender
    /// writes the same id that its receiver was registered under.
    /// </summary>
    static int kCmdCmdMyThrowBananaToMe;

    static int kRpcRpcMyThrowBananaToMe;

    static int kRpcRpcMyGoToWaitPositionAutomatick;

    static int kCmdCmdMySetToShootToLeft;

    static int kRpcRpcMySetToShootToLeft;

    void Awake()
    {
        myThis = this;
    }

    // Use this for initialization
    void Start()
    {
        // GameParameter may not exist yet, so Start re-invokes itself by name every half second
        // until it does, leaving myStartCompleted false meanwhile.
        if (GameParameter.myThis == null)
        {
            Invoke("Start", 0.5f);
            return;
        }

        myTrans = GetComponent<Transform>();
        myParentCharacter = myTrans.GetComponent<MYCharacter2>();
        myBall = GameParameter.myThis.myBallTrans;
        myCapsuleCollider = GetComponent<CapsuleCollider>();

        myBanana = GameParameter.myThis.myBanana;
        myMovToPositionGO = GameParameter.myThis.myMovToPositionGO;
        myGoalTrans = GameParameter.myThis.myGoalTargetTrans;

        // The marker starts hidden and appears only when MyGoToWaitPosition places it.
        myMovToPositionGO.SetActive(false);

        myStartCompleted = true;
    }

    void Update()
    {
        if (!myStartCompleted)
        {
            return;
        }

        // Losing the turn cancels the ball walk and restores situation 1 with the collider on, but
        // the rest of this block still runs for the current frame.
        if (myGoToBallPos)
        {
            if (!myParentCharacter.myTurn)
            {
                myGoToBallPos = false;
                myParentCharacter.NetworkmySituation = 1;
                myCapsuleCollider.enabled = true;

                myParentCharacter.myAnimator.Play("Idle");
                myParentCharacter.myAnimator.SetBool("Walk", false);
            }

            // This test uses the target from the previous frame. While the character is more than
            // 6 units away and the opponent's banana flag is set, the flag is consumed at once so
            // only one throw is scheduled, and MyShowBanana runs a second later. Player 1 consumes
            // myP2Banana and any other player number consumes myP1Banana.
            if (Vector3.Distance(myTrans.position, myTargetPos) > 6)
            {
                if (myParentCharacter.myPlayerNum == 1)
                {
                    if (TurnBaseMultiPlayer.myThis.myP2Banana)
                    {
                        TurnBaseMultiPlayer.myThis.myP2Banana = false;
                        Invoke("MyShowBanana", 1);
                    }
                }
                else {
                    if (TurnBaseMultiPlayer.myThis.myP1Banana)
                    {
                        TurnBaseMultiPlayer.myThis.myP1Banana = false;
                        Invoke("MyShowBanana", 1);
                    }
                }
            }

            // Within 0.3 units of the banana, the walk is interrupted by the Fall trigger, the
            // ground-hit sound is delayed 0.8 s and the banana is hidden; clearing myGoToBanana
            // makes this fire once per throw.
            if (myGoToBanana && Vector3.Distance(myBanana.transform.position, myTrans.position) < 0.3)
            {
                myParentCharacter.myAnimator.Play("Idle");
                myParentCharacter.myAnimator.SetTrigger("Fall");
                Invoke("MyPlaySoundHitGround", 0.8f);
                MyHideBanana();
                myGoToBanana = false;
                return;
            }

            // Movement pauses while the base layer is in the Fall or Stand state, so walking
            // resumes only after those states end.
            if (myParentCharacter.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Fall"))
            {
                return;
            }

            if (myParentCharacter.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Stand"))
            {
                return;
            }

            // The spot is recomputed every frame because the ball can move; ball x above 0 picks
            // MyTargetPos(1), and any other x, including 0, picks MyTargetPos(-1).
            if (myBall.transform.position.x > 0)
            {
                myTargetPos = MyTargetPos(1);
                myLastShootToLeft = true;
            }
            else {
                myTargetPos = MyTargetPos(-1);
                myLastShootToLeft = false;
            }

            // MoveTowards never overshoots the target, so the 0.1 arrival test below is reached
            // instead of being circled.
            myTrans.position = Vector3.MoveTowards(myTrans.position, myTargetPos, (myDefaultSpeed + myParentCharacter.mySpeed * 0.33f) * Time.deltaTime);

            // On arrival the situation becomes 0 and the collider stays disabled, unlike the wait
            // walks, which re-enable it.
            if (Vector3.Distance(myTrans.position, myTargetPos) < 0.1f)
            {
                myGoToBallPos = false;
                myParentCharacter.NetworkmySituation = 0;
                myCapsuleCollider.enabled = false;

                myParentCharacter.myAnimator.Play("Idle");
                myParentCharacter.myAnimator.SetBool("Walk", false);
                
                // A fake character schedules its shot from the turn time: under 4 it fires at turn
                // time minus 0.2 (3 gives 2.8 s), above 10 at a random 4 to 10 s, and otherwise at
                // a random time from 4 s to turn time minus 0.5 (8 gives 4 to 7.5 s).
                if (myParentCharacter.myIsFake) {
                    float myInvoke = 0;
                    if (TurnBaseMultiPlayer.myThis.myTurnTime < 4)
                    {
                        myInvoke = TurnBaseMultiPlayer.myThis.myTurnTime - 0.2f;
                    }
                    else
                    if (TurnBaseMultiPlayer.myThis.myTurnTime > 10)
                    {
                        myInvoke = Random.Range(4f, 10f);
                    }
                    else {
                        myInvoke = Random.Range(4, TurnBaseMultiPlayer.myThis.myTurnTime - 0.5f);
                    }

                    Invoke("MyCallShoot", myInvoke);
                }
            }
        }
        else
        if (myGoToWaitPos)
        {
            // Losing the turn during a wait walk cancels it the same way as the ball walk and also
            // hides the marker.
            if (!myParentCharacter.myTurn)
            {
                myGoToWaitPos = false;
                myParentCharacter.NetworkmySituation = 1;
                myCapsuleCollider.enabled = true;

                myParentCharacter.myAnimator.Play("Idle");
                myParentCharacter.myAnimator.SetBool("Walk", false);

                myMovToPositionGO.SetActive(false);
            }

            myTrans.position = Vector3.MoveTowards(myTrans.position, myTargetPos, (myDefaultSpeed + myParentCharacter.mySpeed * 0.33f) * Time.deltaTime);

            if (Vector3.Distance(myTrans.position, myTargetPos) < 0.1f)
            {
                // Reaching the wait spot also clears myTurn, then restores situation 1 and the
                // collider.
                myParentCharacter.myTurn = false;
                myGoToWaitPos = false;
                myParentCharacter.NetworkmySituation = 1;
                myCapsuleCollider.enabled = true;

                myParentCharacter.myAnimator.Play("Idle");
                myParentCharacter.myAnimator.SetBool("Walk", false);

                myMovToPositionGO.SetActive(false);
            }
        } else
        if (myGoToWaitPosAuto)
        {
            // The automatic wait walk ignores myTurn and leaves it untouched on arrival.
            myTrans.position = Vector3.MoveTowards(myTrans.position, myTargetPos, (myDefaultSpeed + myParentCharacter.mySpeed * 0.33f) * Time.deltaTime);

            if (Vector3.Distance(myTrans.position, myTargetPos) < 0.1f)
            {
                myGoToWaitPosAuto = false;
                myParentCharacter.NetworkmySituation = 1;
                myCapsuleCollider.enabled = true;

                myParentCharacter.myAnimator.Play("Idle");
                myParentCharacter.myAnimator.SetBool("Walk", false);

                myMovToPositionGO.SetActive(false);
            }
        }
    }

    void FixedUpdate() {
        if (!myStartCompleted)
        {
            return;
        }

        // WalkSpeed turns negative when the step along x takes the character farther from the
        // ball's x, and positive when it moves closer or x is unchanged; the absolute value of the
        // current parameter keeps its magnitude. Example: ball at x 0, character at x 2 and target
        // at x 3 give a negative value.
        if (myGoToBallPos || myGoToWaitPos || myGoToWaitPosAuto)
        {
            if (myTargetPos.x > myTrans.position.x)
            {
                if (myTrans.position.x > myBall.position.x)
                {
                    myParentCharacter.myAnimator.SetFloat("WalkSpeed", -Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
                }
                else
                {
                    myParentCharacter.myAnimator.SetFloat("WalkSpeed", Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
                }
            }
            else if(myTargetPos.x < myTrans.position.x)
            {
                if (myTrans.position.x < myBall.position.x)
                {
                    myParentCharacter.myAnimator.SetFloat("WalkSpeed", -Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
                }
                else
                {
                    myParentCharacter.myAnimator.SetFloat("WalkSpeed", Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
                }
            }
            else
            {
                myParentCharacter.myAnimator.SetFloat("WalkSpeed", Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
            }
        }   
    }

    void MyPlaySoundHitGround() {
        myParentCharacter.MyPlaySound(3, 0.6f);
    }

    /// <summary>
    /// Invoked by name from Update one second after the banana flag is consumed; it forwards to the
    /// command so the server can send the throw to clients.
    /// </summary>
    void MyShowBanana()
    {
        CallCmdMyThrowBananaToMe();
    }

    [Command]
    void CmdMyThrowBananaToMe() {
        // Runs on the server and relays the throw to clients through the RPC.
        CallRpcMyThrowBananaToMe();
    }

    [ClientRpc]
    void RpcMyThrowBananaToMe()
    {
        // The banana stays inactive while it is repositioned; its first child is set to world
        // height 11.7 above the origin before the banana itself moves.
        myBanana.SetActive(false);
        myBanana.transform.GetChild(0).transform.position = Vector3.up * 11.7f;

        // The banana is placed 5.9 units from the character along the line to this client's
        // myTargetPos, or on the target if it is nearer; with the target 8 units away, it lies 2.1
        // units short of it.
        myBanana.transform.position = Vector3.MoveTowards(myTrans.position, myTargetPos, 5.9f);
        myBanana.SetActive(true);

        // Arms the banana proximity check in Update.
        myGoToBanana = true;
    }

    void MyHideBanana() {
        myBanana.SetActive(false);
    }

    /// <summary>
    /// Starts a player-chosen wait walk to myTargetV3; it does nothing if the character has no
    /// animator.
    /// </summary>
    public void MyGoToWaitPosition(Vector3 myTargetV3)
    {
        if (myParentCharacter.myAnimator == null)
        {
            return;
        }

        myParentCharacter.myAnimator.Play("Idle");
        myParentCharacter.myAnimator.SetBool("Walk", true);

        // Only the owning client shows the marker, placed at the target's x and z with y 0.05.
        if (isLocalPlayer) {
            myMovToPositionGO.transform.position = new Vector3(myTargetV3.x, 0.05f, myTargetV3.z);
            myMovToPositionGO.SetActive(true);
        }

        myTargetPos = myTargetV3;

        // Applies the WalkSpeed sign rule from FixedUpdate at once, so the walk starts with the
        // right sign before the next physics step.
        if (myTargetPos.x > myTrans.position.x)
        {
            if (myTrans.position.x > myBall.position.x)
            {
                myParentCharacter.myAnimator.SetFloat("WalkSpeed", -Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
            }
            else
            {
                myParentCharacter.myAnimator.SetFloat("WalkSpeed", Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
            }
        }
        else if (myTargetPos.x < myTrans.position.x)
        {
            if (myTrans.position.x < myBall.position.x)
            {
                myParentCharacter.myAnimator.SetFloat("WalkSpeed", -Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
            }
            else
            {
                myParentCharacter.myAnimator.SetFloat("WalkSpeed", Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
            }
        }
        else
        {
            myParentCharacter.myAnimator.SetFloat("WalkSpeed", Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
        }

        // The collider stays off while walking; situation 33 marks this walk until the arrival
        // code in Update sets 1.
        myCapsuleCollider.enabled = false;
        myGoToWaitPos = true;
        myGoToBallPos = false;
        myGoToWaitPosAuto = false;

        myParentCharacter.NetworkmySituation = 33;
    }

    /// <summary>
    /// Received on clients from the server; it walks the character to a fixed spot on the opposite
    /// side of the ball, ball x above 0 giving (-2.5, 0, -5) and otherwise (2.5, 0, -5).
    /// </summary>
    [ClientRpc]
    public void RpcMyGoToWaitPositionAutomatick() {
        if (myParentCharacter.myAnimator == null)
        {
            return;
        }

        myParentCharacter.myAnimator.Play("Idle");
        myParentCharacter.myAnimator.SetBool("Walk", true);

        if (myBall.transform.position.x > 0)
        {
            myTargetPos = new Vector3(-2.5f, 0, -5);
        }
        else
        {
            myTargetPos = new Vector3(2.5f, 0, -5);
        }

        if (myTargetPos.x > myTrans.position.x)
        {
            if (myTrans.position.x > myBall.position.x)
            {
                myParentCharacter.myAnimator.SetFloat("WalkSpeed", -Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
            }
            else
            {
                myParentCharacter.myAnimator.SetFloat("WalkSpeed", Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
            }
        }
        else if (myTargetPos.x < myTrans.position.x)
        {
            if (myTrans.position.x < myBall.position.x)
            {
                myParentCharacter.myAnimator.SetFloat("WalkSpeed", -Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
            }
            else
            {
                myParentCharacter.myAnimator.SetFloat("WalkSpeed", Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
            }
        }
        else
        {
            myParentCharacter.myAnimator.SetFloat("WalkSpeed", Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
        }

        myCapsuleCollider.enabled = false;
        myGoToWaitPos = false;
        myGoToBallPos = false;
        myGoToWaitPosAuto = true;

        // Unlike the player-chosen wait walk, the situation becomes 1 immediately instead of on
        // arrival.
        myParentCharacter.NetworkmySituation = 1;
    }

    /// <summary>
    /// Starts the walk to the shooting spot and gives the character the turn; myTurn must be set
    /// true here because Update cancels the ball walk whenever it is false.
    /// </summary>
    public void MyGoToShootPosition()
    {
        if (myParentCharacter.myAnimator != null)
        {
            myParentCharacter.myAnimator.Play("Idle");
            myParentCharacter.myAnimator.SetBool("Walk", true);
        }

        if (myBall.transform.position.x > 0)
        {
            myTargetPos = MyTargetPos(1);
            myLastShootToLeft = true;
        }
        else
        {
            myTargetPos = MyTargetPos(-1);
            myLastShootToLeft = false;
        }

        if (myTargetPos.x > myTrans.position.x)
        {
            if (myTrans.position.x > myBall.position.x)
            {
                myParentCharacter.myAnimator.SetFloat("WalkSpeed", -Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
            }
            else
            {
                myParentCharacter.myAnimator.SetFloat("WalkSpeed", Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
            }
        }
        else if (myTargetPos.x < myTrans.position.x)
        {
            if (myTrans.position.x < myBall.position.x)
            {
                myParentCharacter.myAnimator.SetFloat("WalkSpeed", -Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
            }
            else
            {
                myParentCharacter.myAnimator.SetFloat("WalkSpeed", Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
            }
        }
        else
        {
            myParentCharacter.myAnimator.SetFloat("WalkSpeed", Mathf.Abs(myParentCharacter.myAnimator.GetFloat("WalkSpeed")));
        }

        myCapsuleCollider.enabled = false;
        myGoToBallPos = true;
        myGoToWaitPos = false;
        myGoToWaitPosAuto = false;

        myParentCharacter.myTurn = true;

        // Situation 2 lasts while the character walks; Update sets 0 on arrival.
        myParentCharacter.NetworkmySituation = 2;
    }

    /// <summary>
    /// The local value is updated before sending, and nothing is sent when the requested side
    /// matches the current one.
    /// </summary>
    public void MySetToShootToLeft(bool myShootToLeft) {
        if (myLastShootToLeft != myShootToLeft)
        {
            myLastShootToLeft = myShootToLeft;

            CallCmdMySetToShootToLeft(myShootToLeft);
        }
    }

    [Command]
    public void CmdMySetToShootToLeft(bool myShootToLeft) {
        // Runs on the server and relays the chosen side to clients.
        CallRpcMySetToShootToLeft(myShootToLeft);
    }

    [ClientRpc]
    public void RpcMySetToShootToLeft(bool myShootToLeft)
    {
        // Each client snaps the character straight onto the chosen spot, true giving
        // MyTargetPos(1), and stops the walk animation instead of walking there.
        myParentCharacter.myAnimator.Play("Idle");
        myParentCharacter.myAnimator.SetBool("Walk", false);

        if (myShootToLeft)
        {
            myTrans.position = MyTargetPos(1);
        }
        else {
            myTrans.position = MyTargetPos(-1);
        }
    }

    /// <summary>
    /// Chooses a shot for a fake character: a point myFrom near the ball, placed on the pointer
    /// object, and an offset in PushTheBall.myKatOffset. Both depend on the ball's position
    /// relative to GameParameter's transform, and each later branch overwrites what earlier ones
    /// set.
    /// </summary>
    public void MyCallShoot()
    {
        Vector3 myFrom = new Vector3(Random.Range(-1, 1), 0, Random.Range(-1, 1));
        
        // Int Random.Range excludes its upper bound, so Random.Range(5, 10) / 10f gives 0.5 to 0.9
        // in steps of 0.1 and a score of 1 or more widens it to 0.0 to 0.9; the 0 to 10 draw takes
        // the positive side for 6 of its 11 values.
        if (Random.Range(0, 11) >= 5)
        {
            PushTheBall.myThis.myKatOffset = Random.Range(5, 10) / 10f;
            if(myParentCharacter.myScore >= 1) {
                PushTheBall.myThis.myKatOffset = Random.Range(0, 10) / 10f;
            }
        }
        else {
            PushTheBall.myThis.myKatOffset = Random.Range(-10, -5) / 10f;
            if (myParentCharacter.myScore >= 1)
            {
                PushTheBall.myThis.myKatOffset = Random.Range(-10, 0) / 10f;
            }
        }

        // Within 20 units, the point is the ball plus the ball's offset from GameParameter's
        // position, jittered by up to 2 on x and z and clamped to length 4, and the offset is 0.
        if (Vector3.Distance(myBall.position, GameParameter.myThis.transform.position) < 20)
        {
            myFrom = myBall.position - GameParameter.myThis.transform.position + new Vector3(Random.Range(-2f, 2f), 0, Random.Range(-2f, 2f));

            myFrom = Vector3.ClampMagnitude(myFrom, 4f) + myBall.transform.position;

            PushTheBall.myThis.myKatOffset = 0 ;
        }
        else
        if (Vector3.Distance(myBall.position, GameParameter.myThis.transform.position) < 35)
        {
            // Between 20 and 35 units, the offset is pushed 12 units, plus or minus 2, toward
            // positive x when the ball has negative x and toward negative x otherwise, then
            // clamped to 5; a score of 1 or more makes the offset 0.0 to 0.9 on either side.
            if (myBall.position.x < 0)
            {
                PushTheBall.myThis.myKatOffset = -Random.Range(5, 10) / 10f;
                if (myParentCharacter.myScore >= 1)
                {
                    PushTheBall.myThis.myKatOffset = Random.Range(0, 10) / 10f;
                }
                myFrom = myBall.position - GameParameter.myThis.transform.position + new Vector3(12 + Random.Range(-2f, 2f), 0, 0);

                myFrom = Vector3.ClampMagnitude(myFrom, 5f) + myBall.transform.position;
            }
            else
            {
                PushTheBall.myThis.myKatOffset = Random.Range(5, 10) / 10f;
                if (myParentCharacter.myScore >= 1)
                {
                    PushTheBall.myThis.myKatOffset = Random.Range(0, 10) / 10f;
                }
                myFrom = myBall.position - GameParameter.myThis.transform.position + new Vector3(-12 + Random.Range(-2f, 2f), 0, 0);

                myFrom = Vector3.ClampMagnitude(myFrom, 5f) + myBall.transform.position;
            }

            // When the ball's z is within 6 of GameParameter's z, the sideways choice is replaced
            // by a jittered point clamped to 5 and a zero offset.
            if (Mathf.Abs(myBall.position.z - GameParameter.myThis.transform.position.z) < 6)
            {
                myFrom = myBall.position - GameParameter.myThis.transform.position + new Vector3(Random.Range(-2f, 2f), 0, Random.Range(-2f, 2f));

                myFrom = Vector3.ClampMagnitude(myFrom, 5f) + myBall.transform.position;
                PushTheBall.myThis.myKatOffset = 0;
            }
        }
        else
        {
            // At 35 units or more, 7 of 10 draws aim from a spot 10 units, plus or minus 2, toward
            // negative z of GameParameter's position, clamped to half the ball's absolute x and at
            // most 3. With the ball at x 4, the point is at most 2 from the ball; at x 0, it is
            // the ball itself.
            if (Random.Range(0, 10) >= 3)
            {
                {
                    myFrom = myBall.position - (GameParameter.myThis.transform.position - Vector3.forward * (10 + Random.Range(-2f, 2f)));

                    myFrom = Vector3.ClampMagnitude(myFrom, Mathf.Clamp(Mathf.Abs(myBall.position.x) / 2, 0, 3)) + myBall.transform.position;
                    PushTheBall.myThis.myKatOffset = Random.Range(-10, 10) / 10f;
                    if (myParentCharacter.myScore >= 1)
                    {
                        PushTheBall.myThis.myKatOffset = Random.Range(-5, 5) / 10f;
                    }
                }
            }
            else
            {
                // The other 3 in 10 repeat the sideways choice of the 20 to 35 band with an 18
                // unit push instead of 12, including the override when z is within 6.
                if (myBall.position.x < 0)
                {
                    PushTheBall.myThis.myKatOffset = -Random.Range(5, 10) / 10f;
                    if (myParentCharacter.myScore >= 1)
                    {
                        PushTheBall.myThis.myKatOffset = Random.Range(0, 10) / 10f;
                    }
                    myFrom = myBall.position - GameParameter.myThis.transform.position + new Vector3(18 + Random.Range(-2f, 2f), 0, 0);

                    myFrom = Vector3.ClampMagnitude(myFrom, 5f) + myBall.transform.position;
                }
                else
                {
                    PushTheBall.myThis.myKatOffset = Random.Range(5, 10) / 10f;
                    if (myParentCharacter.myScore >= 1)
                    {
                        PushTheBall.myThis.myKatOffset = Random.Range(0, 10) / 10f;
                    }
                    myFrom = myBall.position - GameParameter.myThis.transform.position + new Vector3(-18 + Random.Range(-2f, 2f), 0, 0);

                    myFrom = Vector3.ClampMagnitude(myFrom, 5f) + myBall.transform.position;
                }

                if (Mathf.Abs(myBall.position.z - GameParameter.myThis.transform.position.z) < 6)
                {
                    myFrom = myBall.position - GameParameter.myThis.transform.position + new Vector3(Random.Range(-2f, 2f), 0, Random.Range(-2f, 2f));

                    myFrom = Vector3.ClampMagnitude(myFrom, 5f) + myBall.transform.position;
                    PushTheBall.myThis.myKatOffset = 0;
                }
            }
        }

        // A ball within 3 units of x 0 overrides everything above. One draw in 10 keeps the offset
        // and takes a jittered point clamped to 1.5. Otherwise a fresh draw sends 8 in 10 of the
        // rest (0.72 overall) to a 10 unit sideways push and the remaining 0.18 to a push toward
        // negative x with an offset of -1.0 to 0.9.
        if (Mathf.Abs(myBall.position.x) < 3)
        {
            if (Random.Range(0, 10) >= 9)
            {
                myFrom = myBall.position - GameParameter.myThis.transform.position + new Vector3(Random.Range(-2f, 2f), 0, Random.Range(-2f, 2f));

                myFrom = Vector3.ClampMagnitude(myFrom, 1.5f) + myBall.transform.position;
            }
            else
            if (Random.Range(0, 10) >= 2)
            {
                // 6 of 11 draws pair a push toward negative x with an offset of 0.7 to 0.9 (0.2 to
                // 0.9 with score); the rest pair a push toward positive x with -1.0 to -0.8 (-1.0
                // to -0.3 with score).
                if (Random.Range(0, 11) <= 5)
                {
                    PushTheBall.myThis.myKatOffset = Random.Range(7, 10) / 10f;
                    if (myParentCharacter.myScore >= 1)
                    {
                        PushTheBall.myThis.myKatOffset = Random.Range(2, 10) / 10f;
                    }
                    myFrom = myBall.position - GameParameter.myThis.transform.position + new Vector3(-10 + Random.Range(-2f, 2f), 0, 0);

                    myFrom = Vector3.ClampMagnitude(myFrom, 5f) + myBall.transform.position;
                }
                else
                {
                    PushTheBall.myThis.myKatOffset = Random.Range(-10, -7) / 10f;
                    if (myParentCharacter.myScore >= 1)
                    {
                        PushTheBall.myThis.myKatOffset = Random.Range(-10, -2) / 10f;
                    }
                    myFrom = myBall.position - GameParameter.myThis.transform.position + new Vector3(10 + Random.Range(-2f, 2f), 0, 0);

                    myFrom = Vector3.ClampMagnitude(myFrom, 5f) + myBall.transform.position;
                }
            }
            else
            {
                PushTheBall.myThis.myKatOffset = Random.Range(-10, 10) / 10f;

                // Subtracting GameParameter's position minus Vector3.left * 15 equals adding (-15,
                // 0, 0) to the ball's offset.
                myFrom = myBall.position - (GameParameter.myThis.transform.position - Vector3.left * 15) + new Vector3(Random.Range(-2f, 2f), 0, Random.Range(-2f, 2f));

                myFrom = Vector3.ClampMagnitude(myFrom, 5f) + myBall.transform.position;
            }
        }

        // The point goes to the shared pointer object, then the ball's first-click flag is set and
        // MyFirstTouchUp is called, in that order, to run the shot from code.
        GameParameter.myThis.myFromPointerGO.transform.position = myFrom;
        myBall.GetComponent<PushTheBall>().myFirstClick = true;
        myBall.GetComponent<PushTheBall>().MyFirstTouchUp();
    }

    /// <summary>
    /// Returns the shooting spot for side myDir, 1 or -1: the flat goal-to-ball vector is turned
    /// about y by -80 degrees times myDir, normalized, scaled by myCharDistanceToBall and added to
    /// the ball, with y half a unit below the ball. Example: ball (0, 0.5, 0), goal (0, 0, 10),
    /// distance 2 and myDir 1 turn (0, 0, -10) into about (9.85, 0, -1.74), giving about (1.97, 0,
    /// -0.35). A ball directly over the goal gives a zero vector and a spot under the ball.
    /// </summary>
    Vector3 MyTargetPos(int myDir) {
        Vector3 myBallToGoal = new Vector3(myBall.position.x - myGoalTrans.position.x, 0, myBall.position.z - myGoalTrans.position.z);
        Vector3 myV = Quaternion.Euler(0, -myDir * 80, 0) * (myBallToGoal);

        Vector3 myMovePos = new Vector3(myBall.position.x + myV.normalized.x * myCharDistanceToBall, myBall.position.y - 0.5f, myBall.position.z + myV.normalized.z * myCharDistanceToBall);

        return myMovePos;
    }

    private void UNetVersion ()
    {
    }

    /// <summary>
    /// Server-side handler for the throw command, found through its registered id; without an
    /// active server it only logs and returns.
    /// </summary>
    protected static void InvokeCmdCmdMyThrowBananaToMe(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdMyThrowBananaToMe called on client.");
            return;
        }
        ((GoToPosition)obj).CmdMyThrowBananaToMe();
    }

    /// <summary>
    /// Reads the single bool that CallCmdMySetToShootToLeft writes after the id and netId.
    /// </summary>
    protected static void InvokeCmdCmdMySetToShootToLeft(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdMySetToShootToLeft called on client.");
            return;
        }
        ((GoToPosition)obj).CmdMySetToShootToLeft(reader.ReadBoolean());
    }

    /// <summary>
    /// A host (isServer) runs the command directly; any other client writes two header values, the
    /// command id and this object's netId, then sends them on channel 0.
    /// </summary>
    public void CallCmdMyThrowBananaToMe()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdMyThrowBananaToMe called on server.");
            return;
        }

        if (isServer)
        {
            CmdMyThrowBananaToMe();
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)5);
        writer.WritePackedUInt32((uint)kCmdCmdMyThrowBananaToMe);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(writer, 0, "CmdMyThrowBananaToMe");
    }

    public void CallCmdMySetToShootToLeft(bool myShootToLeft)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdMySetToShootToLeft called on server.");
            return;
        }

        if (isServer)
        {
            CmdMySetToShootToLeft(myShootToLeft);
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)5);
        writer.WritePackedUInt32((uint)kCmdCmdMySetToShootToLeft);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        // The bool is written last, matching the single ReadBoolean in
        // InvokeCmdCmdMySetToShootToLeft.
        writer.Write(myShootToLeft);
        SendCommandInternal(writer, 0, "CmdMySetToShootToLeft");
    }

    /// <summary>
    /// Client-side handlers for RPCs received by id; each returns after logging if no client is
    /// active.
    /// </summary>
    protected static void InvokeRpcRpcMyThrowBananaToMe(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcMyThrowBananaToMe called on server.");
            return;
        }
        ((GoToPosition)obj).RpcMyThrowBananaToMe();
    }

    protected static void InvokeRpcRpcMyGoToWaitPositionAutomatick(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcMyGoToWaitPositionAutomatick called on server.");
            return;
        }
        ((GoToPosition)obj).RpcMyGoToWaitPositionAutomatick();
    }

    protected static void InvokeRpcRpcMySetToShootToLeft(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcMySetToShootToLeft called on server.");
            return;
        }
        ((GoToPosition)obj).RpcMySetToShootToLeft(reader.ReadBoolean());
    }

    /// <summary>
    /// RPC senders use the same layout as the command senders with a different second header value,
    /// and return after logging if no server is active.
    /// </summary>
    public void CallRpcMyThrowBananaToMe()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcMyThrowBananaToMe called on client.");
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)2);
        writer.WritePackedUInt32((uint)kRpcRpcMyThrowBananaToMe);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcMyThrowBananaToMe");
    }

    public void CallRpcMyGoToWaitPositionAutomatick()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcMyGoToWaitPositionAutomatick called on client.");
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)2);
        writer.WritePackedUInt32((uint)kRpcRpcMyGoToWaitPositionAutomatick);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 0, "RpcMyGoToWaitPositionAutomatick");
    }

    public void CallRpcMySetToShootToLeft(bool myShootToLeft)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcMySetToShootToLeft called on client.");
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)2);
        writer.WritePackedUInt32((uint)kRpcRpcMySetToShootToLeft);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(myShootToLeft);
        SendRPCInternal(writer, 0, "RpcMySetToShootToLeft");
    }

    /// <summary>
    /// Registers each id with its handler for this type; an id changed here must also match what
    /// the senders write, or the message will not reach its method.
    /// </summary>
    static GoToPosition()
    {
        kCmdCmdMyThrowBananaToMe = -1557399834;
        NetworkBehaviour.RegisterCommandDelegate(typeof(GoToPosition), kCmdCmdMyThrowBananaToMe, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdMyThrowBananaToMe));
        kCmdCmdMySetToShootToLeft = 771074940;
        NetworkBehaviour.RegisterCommandDelegate(typeof(GoToPosition), kCmdCmdMySetToShootToLeft, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdMySetToShootToLeft));
        kRpcRpcMyThrowBananaToMe = -163890736;
        NetworkBehaviour.RegisterRpcDelegate(typeof(GoToPosition), kRpcRpcMyThrowBananaToMe, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcMyThrowBananaToMe));
        kRpcRpcMyGoToWaitPositionAutomatick = -948759985;
        NetworkBehaviour.RegisterRpcDelegate(typeof(GoToPosition), kRpcRpcMyGoToWaitPositionAutomatick, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcMyGoToWaitPositionAutomatick));
        kRpcRpcMySetToShootToLeft = 1020184018;
        NetworkBehaviour.RegisterRpcDelegate(typeof(GoToPosition), kRpcRpcMySetToShootToLeft, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcMySetToShootToLeft));
        NetworkCRC.RegisterBehaviour("GoToPosition", 0);
    }

    /// <summary>
    /// Writes nothing and returns false, so this component syncs no state; flags and targets on
    /// each machine change only through local calls and the RPCs above.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState) {
    }
}
