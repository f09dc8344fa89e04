/*
 * Gives a ball sound and visual feedback. Every collision plays a sound scaled by impact speed,
 * and hard impacts move a dust particle system to the contact point. A client RPC hides and stops
 * the ball and plays an explosion tinted with a chosen material. The particle objects come from
 * GameParameter in Start, so every ball using this shares them.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class CreateDust : NetworkBehaviour
{

	private Transform myDustParticleTrans;
	private ParticleSystem myDustParticleSystem;
	private Transform myExplodeParticleTrans;
	private ParticleSystem myExplodeParticleSystem;
	private ParticleSystem myExplodePicesParticlePS;
	public Material[] myBallsMat;
	public GameObject myDustParticleGO, myExplodeParticleGO;
	PlaySound myPS;
	PushTheBall myPTB;
	void Awake()
	{
		myPS = GetComponent<PlaySound>();
		myPTB = GetComponent<PushTheBall>();
	}

	void Start()
	{
		myDustParticleGO= GameParameter.myThis.myDustGO;
		myDustParticleTrans = myDustParticleGO.transform;
		myDustParticleSystem = myDustParticleGO.GetComponent<ParticleSystem>();

		myExplodeParticleGO= GameParameter.myThis.myExplodeGO;
		myExplodeParticleTrans = myExplodeParticleGO.transform;
		myExplodeParticleSystem = myExplodeParticleGO.GetComponent<ParticleSystem>();

		myExplodePicesParticlePS = myExplodeParticleGO.transform.GetChild (0).GetComponent<ParticleSystem> ();
	}

	void OnCollisionEnter(Collision MyC)
	{
		if (MyC.collider.CompareTag ("Player"))
		{
			// The first argument is impact speed over 15, so 7.5 gives 0.5. Player hits use sound
			// 11, and other surfaces use the ball's own number.
			myPS.MyPlay(MyC.relativeVelocity.magnitude/15f,1f,11);
		}
		else
		{
			myPS.MyPlay(MyC.relativeVelocity.magnitude/15f,1f,myPTB.myBallNum);
		}
		
		// In low-graphics mode only the sound plays.
		if (!MYGamerProperties.myThis.myLowGraphic)
		{
			
			if(MyC.relativeVelocity.magnitude> 5f)
			{
				// The dust is placed 0.3 units off the surface along the first contact's normal
				// and faces along that normal.
				Vector3 myDustPosition = MyC.contacts [0].point+MyC.contacts [0].normal*0.3f;
				Vector3 myHitNormal = MyC.contacts [0].normal;


				// The square root compresses the range, so an impact speed of 16 gives a start
				// speed of 10.
				float myPsPower = Mathf.Sqrt(MyC.relativeVelocity.magnitude)*2.5f;

				// A dust burst that is still playing is left alone, so rapid hits don't restart or
				// move it.
				if (!myDustParticleSystem.isPlaying)
				{
					myDustParticleSystem.Stop ();
					myDustParticleTrans.position = myDustPosition;
					myDustParticleTrans.rotation = Quaternion.LookRotation(myHitNormal);
					myDustParticleSystem.startSpeed = myPsPower;

					myDustParticleSystem.Play();


				}

			}}
	}

	[ClientRpc]
	public void RpcMyPlayExplodeParticle(int myToop)
	{
		myPS.MyPlay(1,1f,10);

		// In low-graphics mode the ball is not hidden or stopped either; only the sound plays.
		if (!MYGamerProperties.myThis.myLowGraphic)
		{
			if (!myExplodeParticleSystem.isPlaying)
			{
				myExplodeParticleSystem.Stop();
				GameParameter.myThis.myParticleOut.transform.position = GameParameter.myThis.myBallTrans.position;
				GameParameter.myThis.myParticleOut.SetActive(true);
				// This hides the mesh and zeroes the shared ball rigidbody's velocity; this method
				// never turns them back on.
				GetComponent<MeshRenderer>().enabled = false;
				GameParameter.myThis.myBallRB.velocity = Vector3.zero;
				myExplodeParticleTrans.position = GameParameter.myThis.myBallTrans.position;
				myExplodeParticleTrans.rotation = Quaternion.identity;
				// myToop indexes myBallsMat to colour the debris child, so it must be inside the
				// array's range.
				myExplodePicesParticlePS.GetComponent<Renderer>().material = myBallsMat[myToop];
				myExplodeParticleSystem.Play();
			}
		}
	}

}
