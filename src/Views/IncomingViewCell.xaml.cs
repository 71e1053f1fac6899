/*
 * List cell for incoming messages, chosen by MsgTemplateSelector; its constructor only loads the
 * XAML.
 */
using Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Views
{
    public partial class IncomingViewCell : ViewCell
    {
        public IncomingViewCell()
        {
            InitializeComponent();
        }
    }
}
