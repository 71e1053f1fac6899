/*
 * Property marker with order 3, after RequiredAttribute's order 1.
 */
using System;

namespace Mobile.Model.ValidationAttribute
{
    [AttributeUsage(AttributeTargets.Property)]
    public class NameAttribute : StringAttribute
    {
        public NameAttribute()
        {
            Order = 3;
        }
    }
}
