/*
 * Drives one networked ball through aiming and shooting in a two-player turn game. A first press
 * near the ball starts aiming. Dragging moves a shared marker, clamped to within 5 units of the
 * ball, and redraws an aim line plus a five-point predicted path bent by myKatOffset. Releasing
 * turns the pull into a force, which goes to the current player's MYCharacter2 with myKatOffset.
 * The Rpc methods reset the ball each turn, load per-player ball stats and size effects, and fire
 * the shot 0.3 s after an animation starts. State is shared through the TurnBaseMultiPlayer,
 * GameParameter and TutorialManager singletons, and on the server FixedUpdate advances the turn
 * once the ball slows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

public partial class PushTheBall : NetworkBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently awakened instance, so other scripts reach the ball through
	/// it.
	/// </summary>
	public static PushTheBall myThis;

	private Rigidbody myBallRB;								//Rigid Body Toop.
	/// <summary>
	/// True from a press accepted by MyFirstTouchDown until MyFirstTouchUp or RpcMyTurnChanged
	/// clears it; MyFirstTouchDrag does nothing while it is false.
	/// </summary>
	public bool myFirstClick;
	/// <summary>
	/// Set by MySecondTouchDown and cleared by MySecondTouchUp; while true, MySecondTouchDrag
	/// changes myKatOffset.
	/// </summary>
	public bool mySecondClick;
	public LayerMask myBallTrigerMask;
	public LayerMask myGroundMask;							//Rooye koja Click Krdam.
	private LineRenderer myLineRenderer;					//Khethy ke az opject ball miad paeen.
	private LineRenderer myFleshLineRenderer;				//Khethy ke az toop miad Joloye.
	private TrailRenderer myTrailRenderer;
	/// <summary>
	/// RpcMyChangeBallSettings recomputes it as myDefaultShootPower plus 0.18 per point of the
	/// player's myGodrat.
	/// </summary>
	private float myCharPower = 5f;							//Ye adadi ke gozashte mishe, toppo paroot mikone.
	public BallProperties[] myBalls;                        //Time haye toop
	public bool myFlesh;									//Toop flesh mikone?
	public bool myShooted;									//Shotesho zade?
	/// <summary>
	/// Index into myBalls, taken from the player's myToop. It also widens the path bend through
	/// myInitialKat + myMultiplierKat * myBallNum.
	/// </summary>
	public int myBallNum;									//Shomare toopome.
    private PlaySound myPS;									//Play Sound
	/// <summary>
	/// Every change clamps it to [-1, 1], and RpcMyTurnChanged resets it to 0. It bends the
	/// predicted path sideways and is sent along with the shot force.
	/// </summary>
	public float myKatOffset;
    /// <summary>
    /// Last pointer data from a first-touch drag, which Update replays when arrow keys redraw the
    /// path; while it is still null, MyFirstTouchDrag ignores the call.
    /// </summary>
    private PointerEventData myData1;
    private float myDefaultShootPower = 3.5f;
	/// <summary>
	/// Final multiplier on the release vector. Example: myPowerMul 1 and myGodrat 5 give 1 × (3.5 +
	/// 0.9) = 4.4.
	/// </summary>
	private float myShootPower = 2.7f;
	public float myCenterOfBall = 0.5f;
	private float myDefaultKhata = 3f;						//Ehtemal e kheta'
	/// <summary>
	/// Scales the random yaw spread on release, which grows with pull length. It is myDefaultKhata
	/// minus 0.3 per point of myDeghat, so myDeghat 5 gives 3 − 1.5 = 1.5.
	/// </summary>
	private float myKhata = 3f;
	public float myMinDistanceForce = 0.5f;					//Agar farghe'm khaditeri kamtar az in bud hatto nazan
	public bool myBallIsStop = true;                        //Aya Toop ist gerefte?!
	public Color myHiddenMaterialColor;                     //Agar makhfi bood'n ye rangi ru bapto bede.
    private GameObject myBall;
    /// <summary>
    /// Marker object shared through GameParameter; the pull vector is measured from its position to
    /// the ball.
    /// </summary>
    private GameObject myForceFromObject;
    /// <summary>
    /// Pull from the ball to the marker, set during drag and release. MySecondTouchDrag reuses the
    /// last value to find the sideways direction.
    /// </summary>
    private Vector3 myForce;




    /// <summary>
    /// Base and per-ball-index scale of the sideways bend. Ball 0 uses 0.9, and ball 3 uses 0.9 + 3
    /// × 0.1 = 1.2.
    /// </summary>
    private float myInitialKat = 0.9f;
    private float myMultiplierKat = 0.1f;
    /// <summary>
    /// Caches this object's Rigidbody and PlaySound and publishes myThis before any Start runs.
    /// </summary>
    void Awake()
    {
        myThis = this;
        myBall = gameObject;
		myBallRB = myBall.GetComponent<Rigidbody> ();
        myPS = GetComponent<PlaySound>();
    }
    void Start ()
	{
        // Needs GameParameter.myThis already assigned; the marker and its line renderer start
        // hidden until a press shows them.
        myForceFromObject = GameParameter.myThis.myFromPointerGO;
        myLineRenderer = GameParameter.myThis.myFromPointerLR;
        myTrailRenderer = GetComponent<TrailRenderer>();

        myForceFromObject.GetComponent<MeshRenderer>().enabled = false;
        myLineRenderer.enabled = false;

        myFleshLineRenderer = GetComponent<LineRenderer>();
        myFleshLineRenderer.enabled = false;

        myBall.GetComponent<Renderer>().sortingOrder = 20;
    }  
	/// <summary>
	/// Arrow keys move myKatOffset by one unit per second, so crossing the full −1 to 1 range takes
	/// two seconds. The path is then redrawn through the cached pointer data.
	/// </summary>
	void Update()
	{
		if (Input.GetKey (KeyCode.LeftArrow)) 
		{
			myKatOffset += Time.deltaTime;
			myKatOffset = Mathf.Clamp (myKatOffset, -1, 1);
            MyFirstTouchDrag(myData1);
		}
		if (Input.GetKey (KeyCode.RightArrow)) 
		{
			myKatOffset -= Time.deltaTime;
			myKatOffset = Mathf.Clamp (myKatOffset, -1, 1);
            MyFirstTouchDrag(myData1);
		}
	}

	/// <summary>
	/// Runs on every client at a turn change. It ends any pending press, clears the flesh flag and
	/// the bend, puts the ball on layer 12, hides the aim visuals, and stops the Rigidbody held by
	/// GameParameter.
	/// </summary>
	[ClientRpc]
	public void RpcMyTurnChanged()
    {
        myFirstClick = false;
        myFlesh = false;
        myKatOffset = 0;

        gameObject.layer = 12;

        myForceFromObject.gameObject.GetComponent<MeshRenderer>().enabled = false;
        myForceFromObject.gameObject.GetComponent<LineRenderer>().enabled = false;
        myFleshLineRenderer.enabled = false;
        myBallIsStop = true;

        GameParameter.myThis.myBallRB.velocity = Vector3.zero;
        GameParameter.myThis.myBallRB.angularVelocity = Vector3.zero;

        GameParameter.myThis.myGrandpa.SetActive(false);
    }
    /// <summary>
    /// Loads the ball and character stats of player 1 or player 2 onto this ball. Both branches do
    /// the same steps and differ only in which player and flags they read.
    /// </summary>
    [ClientRpc]
    public void RpcMyChangeBallSettings(bool my1Player)
    {
        GetComponent<MeshRenderer>().enabled = true;
        myBallIsStop = true;
        GetComponent<CheckScore>().MyResetFlags();

        if (my1Player)
        {
            myBallNum = TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().myToop;
            myBall.GetComponent<Renderer>().material = myBalls[myBallNum].myMaterial;
            myBallRB.mass = myBalls[myBallNum].myWeight;
			// Example: myDeghat 4 gives 3 − 4 × 0.3 = 1.8.
			myKhata = myDefaultKhata - TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().myDeghat * 0.3f;
            myShootPower = myBalls[myBallNum].myPowerMul;
			myCharPower = myDefaultShootPower + TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().myGodrat * 0.18f;
            // Ball multiplier times character power, e.g. myPowerMul 1.2 and myCharPower 4.4 give
            // 5.28.
            myShootPower *= myCharPower;
            myBallRB.velocity = Vector3.zero;
            myBallRB.angularVelocity = Vector3.zero;

            // When myFlesh is set, MyFirstTouchUp skips the random yaw spread.
            if (TurnBaseMultiPlayer.myThis.myP1Flesh)
            {
                myFlesh = true;
            }
            else
            {
                myFlesh = false;
            }

            // A hidden ball moves to layer 14, takes myHiddenMaterialColor and plays sound 14;
            // otherwise it returns to layer 12 and white.
            if (TurnBaseMultiPlayer.myThis.myP1Hidden)
            {
                this.gameObject.layer = 14;
                myBall.GetComponent<Renderer>().material.color = myHiddenMaterialColor;
                myPS.MyPlay(1, 1, 14);
            }
            else
            {
                this.gameObject.layer = 12;
                myBall.GetComponent<Renderer>().material.color = Color.white;
            }
        }
        else
        {
            myBallNum = TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().myToop;
            myBall.GetComponent<Renderer>().material = myBalls[myBallNum].myMaterial;
            myBallRB.mass = myBalls[myBallNum].myWeight;
			myKhata = myDefaultKhata - TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().myDeghat * 0.3f;
			myShootPower = myBalls[myBallNum].myPowerMul;
			myCharPower = myDefaultShootPower + TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().myGodrat * 0.18f;
			myShootPower *= myCharPower;
            myBallRB.velocity = Vector3.zero;
            myBallRB.angularVelocity = Vector3.zero;

            if (TurnBaseMultiPlayer.myThis.myP2Flesh)
            {
                myFlesh = true;
            }
            else
            {
                myFlesh = false;
            }

            if (TurnBaseMultiPlayer.myThis.myP2Hidden)
            {
                this.gameObject.layer = 14;
                myBall.GetComponent<Renderer>().material.color = myHiddenMaterialColor;
                myPS.MyPlay(1, 1, 14);
            }
            else
            {
                this.gameObject.layer = 12;
                myBall.GetComponent<Renderer>().material.color = Color.white;
            }
        }

    } 
    /// <summary>
    /// Applies at most one size effect, checked in the order P1 big, P2 big, P1 little, P2 little.
    /// It clears the flag it uses, so each effect applies once. With no flag set, scale returns to
    /// 1. Trail start width and aim line end width follow the scale.
    /// </summary>
    [ClientRpc]
    public void RpcMyChangeSize()
    {
        if (TurnBaseMultiPlayer.myThis.myP1BigBall)
        {
            transform.localScale = Vector3.one * 2;
            TurnBaseMultiPlayer.myThis.myP1BigBall = false;
            myTrailRenderer.startWidth = 2; 
            myLineRenderer.endWidth = 2; 
            myPS.MyPlay(1, 1, 12);
        }
        else if (TurnBaseMultiPlayer.myThis.myP2BigBall)
        {
            transform.localScale = Vector3.one * 2;
            TurnBaseMultiPlayer.myThis.myP2BigBall = false;
            myTrailRenderer.startWidth = 2; 
            myLineRenderer.endWidth = 2; 
            myPS.MyPlay(1, 1, 12);
        }
        else if (TurnBaseMultiPlayer.myThis.myP1LittleBall)
        {
            transform.localScale = Vector3.one / 2;
            TurnBaseMultiPlayer.myThis.myP1LittleBall = false;
            myTrailRenderer.startWidth = .5f;
            myLineRenderer.endWidth = .5f;
            myPS.MyPlay(1, 1, 13);
        }
        else if (TurnBaseMultiPlayer.myThis.myP2LittleBall)
        {
            transform.localScale = Vector3.one / 2;
            TurnBaseMultiPlayer.myThis.myP2LittleBall = false;
            myTrailRenderer.startWidth = .5f;
            myLineRenderer.endWidth = .5f;
            myPS.MyPlay(1, 1, 13);
        }
        else
        {
            transform.localScale = Vector3.one;
            myTrailRenderer.startWidth = 1;
            myLineRenderer.endWidth = 1;
        }
    }

    #region Dragging
    /// <summary>
    /// Called per pointer drag and by Update with the cached data; it acts only during an accepted
    /// first press.
    /// </summary>
    public void MyFirstTouchDrag(PointerEventData data)
    {
        if (myFirstClick && data != null)
        {
            // Cached so that arrow-key bending in Update can redraw from the same pointer
            // position.
            myData1 = data;
            Ray ray = Camera.main.ScreenPointToRay(data.position);
            RaycastHit hit;
            hit = new RaycastHit();
            Physics.Raycast(ray, out hit, 150, myGroundMask);

            // The ground hit is lifted to myCenterOfBall height so the marker sits level with the
            // ball centre.
            Vector3 tmpVec = new Vector3(hit.point.x, myCenterOfBall, hit.point.z);

            // Clamps the marker to 5 units from the ball; a ground point 8 units away lands 5
            // units away in the same direction.
            myForceFromObject.transform.position = Vector3.ClampMagnitude(tmpVec - myBall.transform.position, 5) + myBall.transform.position;

            myLineRenderer.SetPosition(0, myForceFromObject.transform.position);
            myFleshLineRenderer.SetPosition(0, myBall.transform.position);
            myFleshLineRenderer.enabled = true;
            myForce = myForceFromObject.transform.position - myBall.transform.position;
            // The y part is dropped so the pull and its perpendicular stay horizontal.
            myForce = new Vector3(myForce.x, 0, myForce.z);
            // Unit vector perpendicular to the pull in the XZ plane, along which the path bends.
            Vector3 kat = new Vector3(-myForce.z, 0, myForce.x).normalized;
            // The path runs opposite the pull. With B the bend vector, points 1 to 4 sit at 1/4,
            // 2/4, 3/4 and all of −myForce and are offset by B/12, B/4, 3B/4 and 2B. The sideways
            // offset therefore grows faster than the distance.
            myFleshLineRenderer.SetPosition(1, myBall.transform.position + (-myForce + kat * -myKatOffset * (myInitialKat + myMultiplierKat * myBallNum) / 3) * 1f/4);
            myFleshLineRenderer.SetPosition(2, myBall.transform.position + (-myForce + kat * -myKatOffset * (myInitialKat + myMultiplierKat * myBallNum) / 2) * 2f/4);
            myFleshLineRenderer.SetPosition(3, myBall.transform.position + (-myForce + kat * -myKatOffset * (myInitialKat + myMultiplierKat * myBallNum) / 1) * 3f/4);
            myFleshLineRenderer.SetPosition(4, myBall.transform.position + (-myForce + kat * -myKatOffset * (myInitialKat + myMultiplierKat * myBallNum) * 2));

            // Without both players, the path is still drawn but the shooter's facing is not set.
            if (TurnBaseMultiPlayer.myThis.myPlayer2 == null || TurnBaseMultiPlayer.myThis.myPlayer1 == null)
            {
                return;
            }

            // Facing follows which half of the screen Input.mousePosition is on, not
            // data.position.
            if (TurnBaseMultiPlayer.myThis.myIsP1Turn)
            {
                if (Input.mousePosition.x < Screen.width / 2)
                {
                    TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<GoToPosition>().MySetToShootToLeft(false);
                }
                else
                {
                    TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<GoToPosition>().MySetToShootToLeft(true);
                }
            }
            else
            {
                if (Input.mousePosition.x < Screen.width / 2)
                {
                    TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<GoToPosition>().MySetToShootToLeft(false);
                }
                else
                {
                    TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<GoToPosition>().MySetToShootToLeft(true);
                }
            }
        }
    }
	/// <summary>
	/// Accepts a press only when the tutorial is not in state 4, both players exist, and it is the
	/// local current player's turn with mySituation 0. Play must also be allowed, and the ground
	/// must be hit within 50 units at a point less than 5 units from the ball.
	/// </summary>
	public void MyFirstTouchDown()
    {
        if (TutorialManager.myThis.myState == 4)
        {
            return;
        }

        if (TurnBaseMultiPlayer.myThis.myPlayer2 == null || TurnBaseMultiPlayer.myThis.myPlayer1 == null)
        {
            return;
        }

        if (TurnBaseMultiPlayer.myThis.myIsP1Turn)
        {
            if (!TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().myTurn ||
            TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().mySituation != 0
            || !TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().isLocalPlayer)
            {
                return;
            }
        }
        else
        {
            if (!TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().myTurn ||
            TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().mySituation != 0
            || !TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().isLocalPlayer)
            {
                return;
            }
        } 
        if (TurnBaseMultiPlayer.myThis.myIsAllowPlay)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            hit = new RaycastHit();
            Physics.Raycast(ray, out hit, 50, myGroundMask);
            if (hit.collider == null)
            {
				return;
            }
            if (Vector3.Distance(hit.point, myBall.transform.position) < 5)
            {
                // The ball is stopped while aiming begins.
                myBallRB.velocity = Vector3.zero;
                myBallRB.angularVelocity = Vector3.zero;

                myFirstClick = true;
                myForceFromObject.gameObject.GetComponent<MeshRenderer>().enabled = true;
                myForceFromObject.gameObject.GetComponent<LineRenderer>().enabled = true;

                // The aim line runs from the marker to the ball. All path points collapse onto the
                // ball until the first drag spreads them.
                myLineRenderer.SetPosition(1, myBall.transform.position);
                myForceFromObject.transform.position = new Vector3(hit.point.x, myCenterOfBall, hit.point.z);
                myLineRenderer.SetPosition(0, myForceFromObject.transform.position);
                myFleshLineRenderer.SetPosition(0, myBall.transform.position);
                myFleshLineRenderer.SetPosition(1, myBall.transform.position);
                myFleshLineRenderer.SetPosition(2, myBall.transform.position);
                myFleshLineRenderer.SetPosition(3, myBall.transform.position);
                myFleshLineRenderer.SetPosition(4, myBall.transform.position);
                
                myFleshLineRenderer.enabled = true;

                // Tutorial step 2 moves to 3 once a valid press starts.
                if (TutorialManager.myThis.myState == 2)
                {
                    TutorialManager.myThis.myState = 3;
                }
            }
        }
    }
    public void MyFirstTouchUp()
    {
        // In tutorial states 2, 3 and 4 the release is ignored entirely, so the aim visuals stay
        // visible.
        if (TutorialManager.myThis.myState == 2 || TutorialManager.myThis.myState == 3 || TutorialManager.myThis.myState == 4)
        {
            return;
        }

        // The visuals are hidden before the permission checks, so even a refused release hides
        // them.
        myForceFromObject.gameObject.GetComponent<MeshRenderer>().enabled = false;
        myForceFromObject.gameObject.GetComponent<LineRenderer>().enabled = false;
        myFleshLineRenderer.enabled = false;
        if (!TurnBaseMultiPlayer.myThis.myIsAllowPlay)
        {
            return;
        }

        if (TurnBaseMultiPlayer.myThis.myPlayer2 == null || TurnBaseMultiPlayer.myThis.myPlayer1 == null)
        {
            return;
        }

        if (TurnBaseMultiPlayer.myThis.myIsP1Turn)
        {
            if (!TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().myTurn ||
            TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().mySituation != 0
            || !TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().isLocalPlayer)
            {
                return;
            }
        }
        else
        {
            if (!TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().myTurn ||
            TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().mySituation != 0)
            {
                return;
            }
            // Player 2's release is also accepted from a non-local object when myIsFake is set.
            if (!TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().myIsFake &&
            !TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().isLocalPlayer)
            {
                return;
            }
        }

        if (myFirstClick)
        {
            myFirstClick = false;
            // myFirstClick is already cleared, so a pull shorter than myMinDistanceForce cancels
            // the shot and needs a new press.
            if (Vector3.Distance(myForceFromObject.transform.position, myBall.transform.position) < myMinDistanceForce)
            {
                return;
            }
            myForce = myForceFromObject.transform.position - myBall.transform.position;
            // Adds a downward y equal to half the pull length, e.g. a pull of (3, 0, 4) becomes
            // (3, −2.5, 4).
            myForce = new Vector3(myForce.x, myForce.magnitude / -2, myForce.z);
            float tmp = myForce.magnitude;
            // The vector becomes Euler angles so that its yaw can be perturbed; the next steps
            // rebuild it with the original length tmp.
            Vector3 tmpVec = Quaternion.LookRotation(myForce).eulerAngles;
            if (!myFlesh)
            {
                // The spread widens with pull length, e.g. myKhata 1.5 and magnitude 5.7 allow
                // about ±8.6 degrees.
                tmpVec.y += Random.Range(-myKhata * myForce.magnitude, myKhata * myForce.magnitude);
            }
            myForce = Quaternion.Euler(tmpVec) * Vector3.forward * tmp;
            // Horizontal parts are negated and scaled by myShootPower. The y part is minus the
            // vector length times myShootPower^0.8. With no spread, (3, −2.5, 4) at power 4.4
            // gives about (−13.2, −18.6, −17.6).
            MyAddForceBall(new Vector3(myForce.x * -myShootPower, -myForce.magnitude * Mathf.Pow(myShootPower, 0.8f), myForce.z * -myShootPower));
            myForceFromObject.gameObject.GetComponent<MeshRenderer>().enabled = false;
            myForceFromObject.gameObject.GetComponent<LineRenderer>().enabled = false;
            myShooted = true;
            // Tutorial progress on a shot: state 1 moves to 2, 33 to 4, and 5 to 6.
            if (TutorialManager.myThis.myState == 1)
            {
                TutorialManager.myThis.myState = 2;
            }
            if (TutorialManager.myThis.myState == 33)
            {
                TutorialManager.myThis.myState = 4;
            }
            if (TutorialManager.myThis.myState == 5)
            {
                TutorialManager.myThis.myState = 6;
            }
        }
    }

	/// <summary>
	/// Horizontal swipes change the bend, with a rightward swipe lowering myKatOffset. At 60 fps, a
	/// one-frame swipe of 10% of the screen width moves it by about 0.1 × 300 × 0.0167 ≈ 0.5. The
	/// path is redrawn from the myForce kept by the last drag.
	/// </summary>
	public void MySecondTouchDrag (PointerEventData data)
	{
		if (mySecondClick) 
		{
			myKatOffset -= (data.delta.x / Screen.width) * 300 * Time.deltaTime;
			myKatOffset = Mathf.Clamp (myKatOffset, -1, 1);
			Vector3 kat = new Vector3(-myForce.z, 0, myForce.x).normalized;
            // Tutorial step 3 moves to 33 on the first bend swipe.
            if (TutorialManager.myThis.myState == 3)
            {
                TutorialManager.myThis.myState = 33;
            }
            myFleshLineRenderer.SetPosition(1, myBall.transform.position + (-myForce + kat * -myKatOffset * (myInitialKat + myMultiplierKat * myBallNum) / 3) * 1f / 4);
            myFleshLineRenderer.SetPosition(2, myBall.transform.position + (-myForce + kat * -myKatOffset * (myInitialKat + myMultiplierKat * myBallNum) / 2) * 2f / 4);
            myFleshLineRenderer.SetPosition(3, myBall.transform.position + (-myForce + kat * -myKatOffset * (myInitialKat + myMultiplierKat * myBallNum) / 1) * 3f / 4);
            myFleshLineRenderer.SetPosition(4, myBall.transform.position + (-myForce + kat * -myKatOffset * (myInitialKat + myMultiplierKat * myBallNum) * 2));
        }
    }
    public void MySecondTouchDown(PointerEventData data)
    {
        mySecondClick = true;
    }
    public void MySecondTouchUp()
    {
        if (mySecondClick)
        {
            mySecondClick = false;
        }
    }
    #endregion

    /// <summary>
    /// Clears all four size flags and passes the force and current myKatOffset to the shooting
    /// player's MYCharacter2. It also consumes that player's flesh and hidden flags so they last
    /// one shot.
    /// </summary>
    public void MyAddForceBall(Vector3 myFrc)
    {
        TurnBaseMultiPlayer.myThis.myP1BigBall = false;
        TurnBaseMultiPlayer.myThis.myP1LittleBall = false;
        TurnBaseMultiPlayer.myThis.myP2BigBall = false;
        TurnBaseMultiPlayer.myThis.myP2LittleBall = false;

        if (TurnBaseMultiPlayer.myThis.myIsP1Turn)
        {
            TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().MyAddForceBall(myFrc, myKatOffset);
			TurnBaseMultiPlayer.myThis.myP1Flesh = false;
			TurnBaseMultiPlayer.myThis.myP1Hidden = false;
        }
        else
        {
            TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().MyAddForceBall(myFrc, myKatOffset);
            TurnBaseMultiPlayer.myThis.myP2Flesh = false;
            TurnBaseMultiPlayer.myThis.myP2Hidden = false;
        }
    }
    /// <summary>
    /// Starts the shooter's animation 5 and adopts the sent myKatOffset so every client bends the
    /// same way. The impulse itself comes later from MyShootAfterAnimation.
    /// </summary>
    [ClientRpc]
    public void RpcMyAddForce(Vector3 myFrc, float myKat)
    {
        if (TurnBaseMultiPlayer.myThis.myIsP1Turn)
        {
            TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().MySetAnimation(5);
        }
        else
        {
            TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().MySetAnimation(5);
        }

        myKatOffset = myKat;
        StartCoroutine("MyShootAfterAnimation", myFrc);

        myBallRB.drag = 0;
        myBallRB.angularDrag = 0.1f;
    }

    /// <summary>
    /// A pending mirror flag for the shooting player flips the force's x, is cleared, and hides
    /// that player's myDampaeeImage before the delay.
    /// </summary>
    IEnumerator MyShootAfterAnimation(Vector3 myFrc)
    {
        if (TurnBaseMultiPlayer.myThis.myP1Mirror && TurnBaseMultiPlayer.myThis.myIsP1Turn)
        {
            if (TurnBaseMultiPlayer.myThis.myIsP1Turn)
            {
                myFrc = new Vector3(-myFrc.x, myFrc.y, myFrc.z);
                TurnBaseMultiPlayer.myThis.myP1Mirror = false;
                TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().myDampaeeImage.SetActive(false);
            }
        }
        else if (TurnBaseMultiPlayer.myThis.myP2Mirror && !TurnBaseMultiPlayer.myThis.myIsP1Turn)
        {
            myFrc = new Vector3(-myFrc.x, myFrc.y, myFrc.z);
            TurnBaseMultiPlayer.myThis.myP2Mirror = false;
            TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().myDampaeeImage.SetActive(false);
        }

        // Waits 0.3 s after the animation starts before pushing the ball.
        yield return new WaitForSeconds(0.3f);
        myBallRB.drag = 0;
        myBallRB.angularDrag = 0.1f;
        // The first argument scales with force magnitude over 16, so harder shots pass a larger
        // value.
        myPS.MyPlay(myFrc.magnitude / 16, 1, 7);
        myBallRB.AddForce(myFrc, ForceMode.Impulse);
        // After the impulse, KatBegir gets the ball index and bend, and Wind is started;
        // myBallIsStop is false until a turn reset sets it again.
        KatBegir.myThis.MyKatStart(myBallNum, myKatOffset);
        Wind.myThis.MyWindStart();
        myBallIsStop = false;
    }

    /// <summary>
    /// On the server only: once a turn end is pending and speed falls to 0.9 or less, the ball is
    /// stopped and the turn advances. The flag is cleared before MyNextTurn so later physics steps
    /// do not advance again.
    /// </summary>
    void FixedUpdate()
    {
        if (isServer)
        {
            if (TurnBaseMultiPlayer.myThis.myGoToNextTurn)
            {
                if (myBallRB.velocity.magnitude <= 0.9f)
                {
                    myBallRB.velocity = Vector3.zero;
                    myBallRB.angularVelocity = Vector3.zero;

                    TurnBaseMultiPlayer.myThis.NetworkmyGoToNextTurn = false;
                    TurnBaseMultiPlayer.myThis.MyNextTurn();
                }
            }
        }
    }

    /// <summary>
    /// Plain wrappers so other scripts can trigger these ClientRpc calls.
    /// </summary>
    public void CallRpcMyTurnChanged() { RpcMyTurnChanged(); }
    public void CallRpcMyChangeBallSettings(bool my1Player) { RpcMyChangeBallSettings(my1Player); }
    public void CallRpcMyChangeSize() { RpcMyChangeSize(); }
}
