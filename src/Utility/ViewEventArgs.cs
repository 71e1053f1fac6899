/*
 * Event arguments carrying a single Hidden flag.
 */
using System;
using Xamarin.Forms;

namespace Mobile.Utility
{
    public class ViewEventArgs : EventArgs
    {
        public bool Hidden { get; set; }
    }
}
