/*
 * Profile model in which each setter returns early when the new value equals the old one.
 * Otherwise it stores the value and raises a change notification named after the property.
 */
namespace Mobile.Model.Account
{
    using System;

    using Mobile.Model.ValidationAttribute;

    public class UserProfile : BaseModel
    {
        private string firstName;
        
        [Name]
        [Required]
        public string FirstName { get { return firstName; }
            // Names and email are compared case-insensitively, so changing only the case, such as
            // "ann" to "Ann", keeps the old value and notifies nothing.
            set { if (string.Equals(firstName, value, StringComparison.OrdinalIgnoreCase)) return; firstName = value; RaisePropertyChanged("FirstName"); } }
        
        private string lastName;
        
        [Name]
        [Required]
        public string LastName { get { return lastName; } 
            set { if (string.Equals(lastName, value, StringComparison.OrdinalIgnoreCase)) return; lastName = value; RaisePropertyChanged("LastName"); } }
        
        private string password;
        [Required]
        public string Password { get { return password; } 
            // Password and ConfirmPassword are compared ordinally, so every character change,
            // including case, is stored and notified.
            set { if (string.Equals(password, value, StringComparison.Ordinal)) return; password = value; RaisePropertyChanged("Password"); } }
        
        private string confirmPassword;
        /// <summary>
        /// ConfirmPassword carries no validation attributes, unlike the other properties here.
        /// </summary>
        public string ConfirmPassword { get { return confirmPassword; } 
            set { if (string.Equals(confirmPassword, value, StringComparison.Ordinal)) return; confirmPassword = value; RaisePropertyChanged("ConfirmPassword"); } }
        
        private string email;
        [Required]
        public string Email { get { return email; } 
            set { if (string.Equals(email, value, StringComparison.OrdinalIgnoreCase)) return; email = value; RaisePropertyChanged("Email"); } }
    }
}
