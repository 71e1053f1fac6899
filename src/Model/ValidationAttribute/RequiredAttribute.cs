/*
 * Marker given order 1 so BaseModel checks it before any other validator.
 */
using System;

namespace Mobile.Model.ValidationAttribute
{
    [AttributeUsage(AttributeTargets.Property)]
    public class RequiredAttribute : ValidatorAttribute
    {
        public RequiredAttribute()
        {
            Order = 1;
        }
    }
}
