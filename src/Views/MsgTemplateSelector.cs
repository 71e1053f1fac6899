/*
 * Picks a list cell per message: outgoing messages get OutgoingViewCell, incoming ones get
 * IncomingViewCell. Both templates are built once in the constructor and reused for each item.
 */
using Mobile.Model;
using Xamarin.Forms;

namespace Mobile.Views
{
    public class MsgTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate incomingDataTemplate;
        readonly DataTemplate outgoingDataTemplate;

        public MsgTemplateSelector()
        {
            this.incomingDataTemplate = new DataTemplate(typeof(IncomingViewCell));
            this.outgoingDataTemplate = new DataTemplate(typeof(OutgoingViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var msg = item as Message;

            // Items that are not a Message get no template.
            if (msg == null) return null;

            if (!msg.IsIncoming) return outgoingDataTemplate;

            return incomingDataTemplate;
        }
    }
}
