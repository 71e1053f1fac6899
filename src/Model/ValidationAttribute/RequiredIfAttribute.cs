/*
 * Marker with order 2, between RequiredAttribute and the order-3 markers.
 */
namespace Mobile.Model.ValidationAttribute
{
    public class RequiredIfAttribute : ValidatorAttribute
    {
        public RequiredIfAttribute()
        {
            Order = 2;
        }
    }
}
