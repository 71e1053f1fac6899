/*
 * Supplies the about screen's fixed title and about text as read-only properties, and turns on the
 * left header image in its constructor.
 */
using Xamarin.Forms;

namespace Mobile.PageModel
{
    public class AboutPageModel : BasePageModel
    {
        public AboutPageModel()
        {
            LeftImageIsVisible = true;
        }

        public override string Title
        {
            get { return "About"; }
        }

        public string About
        {
            get { return "This application is a brilliant mobile application to send bulk sms with easy anywhere you are.\n\n Designed and Developed by Northwind Labs Ltd.\nNWLabs http://nwlabs.example"; }
        }
    }
}
