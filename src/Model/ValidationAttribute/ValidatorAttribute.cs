namespace Mobile.Model.ValidationAttribute
{
    using System;

    /// <summary>
    /// AllowMultiple lets one property carry several validators, each with its own Order,
    /// FriendlyName and ErrorMessage.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class ValidatorAttribute : Attribute
    {
        public ValidatorAttribute()
        {
            FriendlyName = "";
            ErrorMessage = "";
            Order = 0;
        }

        /// <summary>
        /// A name used in the error message.
        /// </summary>
        public string FriendlyName { get; set; }

        /// <summary>
        /// The Message is used in error message for invalidation.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Validation order among all properties of one model.
        /// </summary>
        public int Order { get; set; }
    }
}
