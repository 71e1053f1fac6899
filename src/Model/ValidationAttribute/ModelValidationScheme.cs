/*
 * Validation scheme choices, numbered from 1, so a zero value matches no member.
 */
namespace Mobile.Model.ValidationAttribute
{
    public enum ModelValidationScheme
    {
        All = 1,
        Single = 2
    }
}
