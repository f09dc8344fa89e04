// Stand-in for the Backtory backend SDK: user accounts (register, log in, guests, update, password, log out).
using System;

namespace Backtory.Core.Public
{
    /// <summary>
    /// Except for logout, each request copies or checks its input, then hands its work to
    /// BacktoryServer.Answer, so the store and CurrentUser change only when the answer runs. A
    /// successful register, login or guest login sets CurrentUser to a new BacktoryUser holding the
    /// plain password; update, password change and guest completion act only on the stored account
    /// of the user now logged in.
    /// </summary>
    public class BacktoryUser
    {
        public string UserId { get; private set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }

        /// <summary>The logged-in user, or null.</summary>
        public static BacktoryUser CurrentUser { get; private set; }

        public class GuestCompletionParam
        {
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Email { get; set; }
            public string NewUsername { get; set; }
            public string NewPassword { get; set; }
        }

        static BacktoryUser LogIn(Account account, string password)
        {
            CurrentUser = new BacktoryUser
            {
                UserId = account.UserId, Username = account.Username, Password = password, FirstName = account.FirstName,
                LastName = account.LastName, Email = account.Email, PhoneNumber = account.PhoneNumber
            };
            return CurrentUser;
        }

        static bool NameTaken(string username, string userId)
        {
            Account other = BacktoryServer.FindUser(username);
            return other != null && other.UserId != userId;
        }

        Account LoggedInAccount()
        {
            // Matches by UserId, not by reference, so after logout, or for a user other than
            // CurrentUser, this is null and the request gets 401.
            return CurrentUser != null && CurrentUser.UserId == UserId ? BacktoryServer.FindUserById(UserId) : null;
        }

        public void RegisterInBackground(Action<IBacktoryResponse<BacktoryUser>> callback)
        {
            // Fields are copied now, so later edits to this object don't change a registration
            // already sent.
            var account = new Account { Username = Username, FirstName = FirstName, LastName = LastName, Email = Email, PhoneNumber = PhoneNumber };
            string password = Password;
            BacktoryServer.Answer(callback, () =>
            {
                if (string.IsNullOrEmpty(account.Username) || string.IsNullOrEmpty(password))
                {
                    return BacktoryServer.Error<BacktoryUser>(400, "Username and password are required");
                }
                if (BacktoryServer.FindUser(account.Username) != null)
                {
                    return BacktoryServer.Error<BacktoryUser>(409, "Username already exists");
                }
                account.UserId = BacktoryServer.NewId();
                account.PasswordHash = BacktoryServer.Hash(password);
                BacktoryServer.Data.Users.Add(account);
                BacktoryServer.Save();
                UserId = account.UserId;
                return BacktoryServer.Ok(LogIn(account, password));
            });
        }

        public static void LoginInBackground(string username, string password, Action<IBacktoryResponse> callback)
        {
            BacktoryServer.Answer(callback, () =>
            {
                Account account = BacktoryServer.FindUser(username);
                if (account == null || account.PasswordHash != BacktoryServer.Hash(password))
                {
                    return BacktoryServer.Error<object>(401, "Wrong username or password");
                }
                return BacktoryServer.Ok<object>(LogIn(account, password));
            });
        }

        public static void LoginAsGuestInBackground(Action<IBacktoryResponse> callback)
        {
            BacktoryServer.Answer(callback, () =>
            {
                string id = BacktoryServer.NewId();
                string password = BacktoryServer.NewId();
                // The random password exists only in CurrentUser.Password; the store keeps just
                // its hash.
                var account = new Account { UserId = id, Username = "guest_" + id, PasswordHash = BacktoryServer.Hash(password), Guest = true };
                BacktoryServer.Data.Users.Add(account);
                BacktoryServer.Save();
                return BacktoryServer.Ok<object>(LogIn(account, password));
            });
        }

        public void CompleteRegistrationInBackgrond(GuestCompletionParam param, Action<IBacktoryResponse<BacktoryUser>> callback)
        {
            BacktoryServer.Answer(callback, () =>
            {
                Account account = LoggedInAccount();
                if (account == null)
                {
                    return BacktoryServer.Error<BacktoryUser>(401, "Not logged in");
                }
                if (!account.Guest)
                {
                    return BacktoryServer.Error<BacktoryUser>(400, "Not a guest user");
                }
                if (string.IsNullOrEmpty(param.NewUsername) || string.IsNullOrEmpty(param.NewPassword))
                {
                    return BacktoryServer.Error<BacktoryUser>(400, "Username and password are required");
                }
                if (NameTaken(param.NewUsername, UserId))
                {
                    return BacktoryServer.Error<BacktoryUser>(409, "Username already exists");
                }
                account.Guest = false;
                account.Username = Username = param.NewUsername;
                account.PasswordHash = BacktoryServer.Hash(Password = param.NewPassword);
                account.FirstName = FirstName = param.FirstName;
                account.LastName = LastName = param.LastName;
                account.Email = Email = param.Email;
                BacktoryServer.Save();
                return BacktoryServer.Ok(this);
            });
        }

        /// <summary>Stores the names, e-mail and phone number; the password changes only through ChangePasswordInBackground.</summary>
        public void UpdateUserInBackground(Action<IBacktoryResponse<BacktoryUser>> callback)
        {
            var changed = new Account { Username = Username, FirstName = FirstName, LastName = LastName, Email = Email, PhoneNumber = PhoneNumber };
            BacktoryServer.Answer(callback, () =>
            {
                Account account = LoggedInAccount();
                if (account == null)
                {
                    return BacktoryServer.Error<BacktoryUser>(401, "Not logged in");
                }
                if (string.IsNullOrEmpty(changed.Username))
                {
                    return BacktoryServer.Error<BacktoryUser>(400, "Username is required");
                }
                if (NameTaken(changed.Username, UserId))
                {
                    return BacktoryServer.Error<BacktoryUser>(409, "Username already exists");
                }
                account.Username = changed.Username;
                account.FirstName = changed.FirstName;
                account.LastName = changed.LastName;
                account.Email = changed.Email;
                account.PhoneNumber = changed.PhoneNumber;
                BacktoryServer.Save();
                return BacktoryServer.Ok(this);
            });
        }

        public void ChangePasswordInBackground(string oldPassword, string newPassword, Action<IBacktoryResponse> callback)
        {
            BacktoryServer.Answer(callback, () =>
            {
                Account account = LoggedInAccount();
                if (account == null)
                {
                    return BacktoryServer.Error<object>(401, "Not logged in");
                }
                if (account.PasswordHash != BacktoryServer.Hash(oldPassword))
                {
                    return BacktoryServer.Error<object>(403, "Old password is wrong");
                }
                if (string.IsNullOrEmpty(newPassword))
                {
                    return BacktoryServer.Error<object>(400, "New password is required");
                }
                account.PasswordHash = BacktoryServer.Hash(newPassword);
                Password = newPassword;
                BacktoryServer.Save();
                return BacktoryServer.Ok<object>(null);
            });
        }

        public static void LogoutInBackground()
        {
            // Only clears CurrentUser: there is no callback, and the account stays in the store.
            CurrentUser = null;
        }
    }
}
