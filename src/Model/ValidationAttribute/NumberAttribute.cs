/*
 * Numeric range marker whose bounds default to the full double range, so an unset bound never
 * limits.
 */
namespace Mobile.Model.ValidationAttribute
{
    public class NumberAttribute:ValidatorAttribute
    {
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public NumberAttribute()
        {
            MinValue = double.MinValue;
            MaxValue = double.MaxValue;
            Order = 2;
        }
    }
}
