/*
 * Curves a rigidbody's path from the moment MyKatStart is called until its next collision.
 */
using UnityEngine;
using UnityEngine.Networking;

public class KatBegir : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, so the last instance to wake wins.
	/// </summary>
	public static KatBegir myThis;
	private Rigidbody myRB;
	private bool  myOnKat= false ;
	private float  myKatAmount;

	private float myCharPower;


	public int myToopNum;

	public float[] myKatMulFloat;


	void Awake()
	{
		myThis = this;
		myRB = GetComponent<Rigidbody>();


	}
	void FixedUpdate()
	{
		if (myOnKat)
		{
			// The force is velocity rotated 90 degrees in the XZ plane, (-vz, 0, vx). It is scaled
			// by the amount and by myKatMulFloat[myToopNum], which must exist.
			myRB.AddForce(-myRB.velocity.z*myKatAmount*myKatMulFloat [myToopNum],0,myRB.velocity.x*myKatAmount*myKatMulFloat [myToopNum],ForceMode.Acceleration);
			myRB.AddTorque(0,myKatAmount*1000*myRB.mass,0,ForceMode.Acceleration);
		}
	}

	public void MyKatStart(int mytoopNum,float myKtAmnt)
	{
		myToopNum = mytoopNum;
		myKatAmount = myKtAmnt;
		myOnKat = true;
	}

	void OnCollisionEnter(Collision MyC)
	{
		// Any collision ends the curl.
		myOnKat = false ;

	}
}
