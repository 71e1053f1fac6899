/*
 * Marker checked by BaseModel against a regex; a RegEx named argument overrides this default
 * pattern.
 */
using System;

namespace Mobile.Model.ValidationAttribute
{
    [AttributeUsage(AttributeTargets.Property)]
    public class EmailAttribute:StringAttribute
    {
        public EmailAttribute()
        {
            RegEx = string.IsNullOrWhiteSpace(RegEx) ? @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$" : RegEx;
            Order = 3;
        }
    }
}
