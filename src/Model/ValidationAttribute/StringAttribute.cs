/*
 * Validator with regex and length settings. Its defaults are an empty regex, 1 to 100 characters,
 * and order 2 instead of the base order 0.
 */
namespace Mobile.Model.ValidationAttribute
{
    public class StringAttribute : ValidatorAttribute
    {
        public StringAttribute()
        {
            RegEx = "";
            MinimumCharacters = 1;
            MaximumCharacters = 100;
            Order = 2;
        }

        public string RegEx { get; set; }
                
        public int MinimumCharacters { get; set; }

        public int MaximumCharacters { get; set; }
    }
}
