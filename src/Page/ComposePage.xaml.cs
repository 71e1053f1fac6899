/*
 * Compose screen whose MsgID setter forwards to the model. Set it in the object initializer,
 * before the page first appears, because the model reads it only in PageLoad.
 */
using Mobile.PageModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Page
{
    public partial class ComposePage : BasePage<ComposePageModel>
    {
        public ComposePage()
        {
            InitializeComponent();
        }

        public int MsgID
        {
            set { CurrentPageModel.MsgID = value; }
        }
    }
}
