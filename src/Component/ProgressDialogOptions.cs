/*
 * Settings for a progress dialog, which hold only its text and a default.
 */
namespace Mobile.Component
{
    public class ProgressDialogOptions
    {
        public ProgressDialogOptions()
        {
            Text = "Please wait...";
        }

        public string Text { get; set; }
    }
}
