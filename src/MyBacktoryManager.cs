/*
 * Wraps Backtory user accounts and records of the Game class for a Unity scene. Account methods
 * sign users in, register them, upgrade guests, and edit profiles and passwords. On success they
 * store the server's current user in myUser. The data methods read and write through three
 * BacktoryObject fields, which exist only once the Start coroutine has waited five seconds. That
 * coroutine saves an update twice, twenty seconds apart, then deletes the same object. Results
 * arrive later in callbacks, which mostly just log them.
 */
using UnityEngine;
using Backtory.Core.Public;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MyBacktoryManager : MonoBehaviour {
    public static MyBacktoryManager myThis;
    /// <summary>
    /// Set from BacktoryUser.CurrentUser after a successful login, registration or upgrade.
    /// MyCreateUser sets it directly before its request. MyUpdateUser, MyUpdatePassword and
    /// MyWriteData dereference it, so one of those must have run first.
    /// </summary>
    public BacktoryUser myUser;
    /// <summary>
    /// These three fields stay null until MyAfterLoggin passes its first wait, and all three target
    /// the Game class.
    /// </summary>
    BacktoryObject myCreateBO;
    BacktoryObject myUpdateBO;
    BacktoryObject myQueryBO;

    void Awake () {

        }

    void Start () {
        // Only the coroutine's fixed waits decide when data calls begin; nothing here checks that
        // a user is signed in.
        StartCoroutine(MyAfterLoggin());
        }

    IEnumerator MyAfterLoggin() // درخواست هایی که باید در ابتدای اجرای برنامه و بعد از لاگین انجام گیرند
        {
        // With waits of 5, 20 and 20 seconds, the first save happens about 5s after Start, the
        // second about 25s, and the delete about 45s.
        yield return new WaitForSeconds(5);
        myCreateBO = new BacktoryObject("Game");
        myUpdateBO = new BacktoryObject("Game");
        myQueryBO = new BacktoryObject("Game");
        MyUpdateData();

        yield return new WaitForSeconds(20);
        // Saves the same myUpdateBO instance again, with a new time in firstPlayer.
        MyUpdateData();

        yield return new WaitForSeconds(20);
        // Deletes myUpdateBO, the object the two earlier saves wrote.
        MyDeleteData();
    }

    public void MyLoginGuest() // Login as a guest 
        {
        BacktoryUser.LoginAsGuestInBackground(
            delegate(IBacktoryResponse loginResponse) // The login success or failure callback returns a response to us
            {
                if (loginResponse.Successful) {
                    var myGuestUserName = BacktoryUser.CurrentUser.Username;
                    Debug.Log("your guest username: " + myGuestUserName);

                    // Keeping the guest as myUser lets the later profile and password methods act
                    // on it.
                    myUser = BacktoryUser.CurrentUser;
                    }

                else
                    {
                    Debug.Log("Login failed for other reasons like network issues.");
                    }

                return;

            }
        );
    }

    public void MyUpgradeGuestToUser(string myUserName, string myFirstName, string myLastName, string myEmail, string myPassword) // Upgrade a guest user
        {
        var additionalUserInfo = new BacktoryUser.GuestCompletionParam {
            FirstName = myFirstName,
            LastName = myLastName,
            Email = myEmail,
            NewPassword = myPassword,
            NewUsername = myUserName
        };
        
        // Acts on BacktoryUser.CurrentUser, so a guest must already be logged in, for example
        // through MyLoginGuest.
        BacktoryUser.CurrentUser.CompleteRegistrationInBackgrond(additionalUserInfo,
            delegate(IBacktoryResponse<BacktoryUser> completedUserResponse) //  you get back another user object
            {
            if (completedUserResponse.Successful)
                {
                    var name = completedUserResponse.Body.FirstName;
                    Debug.Log(name + ", thanks for registration.");
                    myUser = BacktoryUser.CurrentUser;
                }
            else if (completedUserResponse.Code == 409) // bad username!
                {
                    Debug.Log("A user with this username already exists.");
                }
            else
                {
                    Debug.Log("Registration failed.");
                }
            return;
        });
    }

    public void MyCreateUser(string myUserName, string myFirstName, string myLastName, string myEmail, string myPassword) // Create a user 
        {
        // myUser is replaced before the request is sent. If registration fails, it still holds
        // this unregistered object, and every user gets the same fixed phone number.
        myUser = new BacktoryUser {
            FirstName = myFirstName,
            LastName = myLastName,
            Username = myUserName,
            Email = myEmail,
            Password = myPassword,
            PhoneNumber = "09120000000"
        };


        myUser.RegisterInBackground(
            delegate(IBacktoryResponse<BacktoryUser> response) {
                if (response.Successful) {
                    Debug.Log("Register Success; new username is " + response.Body.Username);
                    // On success the local object is swapped for the server's current user.
                    myUser = BacktoryUser.CurrentUser;
                }
                else if (response.Code == 409) // bad username!
                    {
                    Debug.Log("Bad username; a user with this username already exists.");
                }
                else
                    {
                    Debug.Log("Registration failed; for network or some other reasons.");
                }
                return;
            }
        );
    }

    public void MyLoginUser(string myUserName, string myPassword) // Login a user 
        {

        BacktoryUser.LoginInBackground(myUserName, myPassword,
            delegate(IBacktoryResponse loginResponse) // The login success or failure callback returns a response to us
            {
                if (loginResponse.Successful) {
                    Debug.Log("Welcome " + myUserName);
                    myUser = BacktoryUser.CurrentUser;
                }
                else if (loginResponse.Code == 401) {
                    Debug.Log("Either username or password is wrong.");
                }
                else
                    {
                    Debug.Log("Login failed for other reasons like network issues.");
                }
                return;
            }
        );
    }

    public void MyUpdateUser(string myUserName, string myFirstName, string myLastName, string myEmail, string myPassword) // Update a user
        {
        // Fields change on the local myUser before the request. They stay changed even if the
        // update fails, and myUser must not be null.
        myUser.FirstName = myFirstName;
        myUser.LastName = myLastName;
        myUser.Username = myUserName;
        myUser.Email = myEmail;
        myUser.Password = myPassword;


        myUser.UpdateUserInBackground(
            delegate(IBacktoryResponse<BacktoryUser> updatedUserResponse) // you get back another user object
            {
                if (updatedUserResponse.Successful) {
                    Debug.Log("Your user updated successfully.");
                }
                else
                    {
                    Debug.Log("Request failed.");
                }
                return;
            }
        );
    }

    public void MyUpdatePassword(string myOldPassword, string myNewPassword) // Update password of user
        {
        // Uses myUser rather than CurrentUser, so the two must refer to the same signed-in
        // account.
        myUser.ChangePasswordInBackground(myOldPassword, myNewPassword,
            delegate(IBacktoryResponse changePassResponse)
            {
                if (changePassResponse.Successful) {
                    Debug.Log("Your password successfully changed.");
                }
                else if (changePassResponse.Code == 403) {
                    Debug.Log("Old password was incorrect.");
                }
                else
                    {
                    Debug.Log("Request failed.");
                }
                return;
            }
        );
    }

    public void MyLogOutUser() // Logging out a user
        {
        // myUser is not cleared here and keeps referring to the previous user after logout.
        BacktoryUser.LogoutInBackground();
    }

    public void MyWriteData() // Create data
        {
        // Needs myCreateBO, which exists only after the coroutine's first wait, and a non-null
        // myUser. The coroutine never calls this method.
        myCreateBO["firstPlayer"] = myUser.Username;
        myCreateBO.SaveInBackground(
            delegate(IBacktoryResponse response)
            {
                if (response.Successful) {
                    Debug.Log(response.Message);
                    // ObjectId is read only after a successful save; a failed save logs nothing.
                    Debug.Log(myCreateBO.ObjectId);
                }
                else {
                }
                return;
            }
        );
    }

    public void MyReadData() // Read data
        {
        BacktoryQuery query = new BacktoryQuery("Game");
        // Always fetches one fixed object id from Game; on failure only the server message is
        // logged.
        query.GetInBackground(
            "5947fb433a42bc0001e7c41d",
            delegate(IBacktoryResponse<BacktoryObject> response) {
                if (response.Successful) {
                    // Replaces the instance the coroutine created with the fetched object.
                    myQueryBO = response.Body;
                    Debug.Log(response.Body);
                    Debug.Log(myQueryBO);
                    Debug.Log(myQueryBO["firstPlayer"]);
                }
                else {
                    Debug.Log(response.Message);
                }
                return;
            }
        );
    }

    public void MyUpdateData() // Update data
        {
        myUpdateBO["haveOpponent"] = true;
        // Time.time is seconds since startup, so from the coroutine this holds text near 5, then
        // near 25. MyWriteData stores a username in the same field.
        myUpdateBO["firstPlayer"] = Time.time.ToString();
        myUpdateBO.SaveInBackground(
            delegate(IBacktoryResponse response)
            {
                if (response.Successful) {
                    Debug.Log(response.Message);
                }
                else {
                    Debug.Log(response.Message);
                }
                return;
            }
        );
    }

    public void MyDeleteData() // Delete data
        {
        // Targets myUpdateBO, so it deletes what MyUpdateData saved; the callback ignores both
        // outcomes.
        myUpdateBO.DeleteInBackground(
            delegate(IBacktoryResponse response)
            {
                if (response.Successful) {
                }
                else {
                }
                return;
            }
        );
    }
}
