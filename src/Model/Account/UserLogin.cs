/*
 * Login model whose setters raise a property change notification only when the new value differs
 * from the stored one.
 */
namespace Mobile.Model.Account
{
    using System;

    using Mobile.Model.ValidationAttribute;

    public class UserLogin : BaseModel
    {
        private string userName;
        [Required]
        public string UserName { get { return userName; } 
            // The user name is compared case-insensitively: with "bob" stored, setting "Bob" keeps
            // "bob" and raises nothing.
            set { if (string.Equals(userName, value, StringComparison.OrdinalIgnoreCase)) return; userName = value; RaisePropertyChanged("UserName"); } }
        
        private string password;
        [Required]
        public string Password { get { return password; } 
            // The password is compared ordinally, so a change in letter case alone is stored and
            // notified.
            set { if (string.Equals(password, value, StringComparison.Ordinal)) return; password = value; RaisePropertyChanged("Password"); } }
        
        private bool rememberMe;
        public bool RememberMe { get { return rememberMe; } 
            set { if (object.Equals(rememberMe, value)) return; rememberMe = value; RaisePropertyChanged("RememberMe"); } }
    }
}
