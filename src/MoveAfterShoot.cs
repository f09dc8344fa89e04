/*
 * Turns a mouse click into a move request during a networked, turn-based match. MyWaitTurn first
 * checks that it is the current player's turn, that this is the local player and that its
 * mySituation is 3 or 33. It then raycasts from the mouse and passes a ground point to that
 * player's CmdMyWaitTurn. A click on an object tagged NotToMove instead shows the forbidden-area
 * meshes, which MyShowAriaes hides again one second later.
 */
using UnityEngine;
using UnityEngine.Networking;
public class MoveAfterShoot : NetworkBehaviour
{

  public MeshRenderer[] myMeshesNotToMoveTo;
  void Start()
  {
    // The area meshes are hidden 0.8 seconds after start.
    Invoke("MyHideAriaes", 0.8f);
  }
  public void MyWaitTurn()
  {
    // Tutorial states 1 to 5 ignore clicks, while state 6 advances to 7 on a valid ground click.
    if (TutorialManager.myThis.myState > 0 && TutorialManager.myThis.myState < 6) { return; }
    if (TurnBaseMultiPlayer.myThis.myIsP1Turn == true)
    {
      if (TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().myTurn == false) { return; }
      if ((TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().mySituation != 3 && TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().mySituation != 33) || TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<NetworkIdentity>().isLocalPlayer == false) { return; }
    }
    else
    {
      if (TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().myTurn == false) { return; }
      if ((TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().mySituation != 3 && TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().mySituation != 33) || TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<NetworkIdentity>().isLocalPlayer == false) { return; }
    }
    Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
    RaycastHit mouseHit = new RaycastHit();
    // The range is 50 units, and a miss leaves the collider null, so the method returns.
    Physics.Raycast(mouseRay, out mouseHit, 50);
    if (mouseHit.collider == null) { return; }
    if (mouseHit.collider.CompareTag("NotToMove") == true)
    {
      MyShowAriaes();
      return;
    }
    if (mouseHit.collider.CompareTag("Zamin") == false) { return; }

    if (TutorialManager.myThis.myState == 6)
    {
      TutorialManager.myThis.myState = 7;
    }
    // Height is flattened to 0, so a hit at (3, 1.2, -4) sends (3, 0, -4).
    Vector3 myPos = new Vector3(mouseHit.point.x, 0, mouseHit.point.z);
    if (TurnBaseMultiPlayer.myThis.myIsP1Turn == true) { TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().CmdMyWaitTurn(myPos); }
    else { TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().CmdMyWaitTurn(myPos); }
  }


  public void MyShowAriaes()
  {
    foreach (MeshRenderer mesh in myMeshesNotToMoveTo)
    {
      mesh.enabled = true;
    }
    Invoke("MyHideAriaes", 1f);
  }
  public void MyHideAriaes()
  {
    foreach (MeshRenderer mesh in myMeshesNotToMoveTo)
    {
      mesh.enabled = false;
    }
  }

}
