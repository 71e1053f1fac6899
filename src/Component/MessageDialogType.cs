namespace Mobile.Component
{
    /// <summary>
    /// The type of Message dialog to display.
    /// </summary>
    public enum MessageDialogType
    {
        /// <summary>
        /// A Toast message.
        /// </summary>
        Toast,

        /// <summary>
        /// A single button Alert message.
        /// </summary>
        SingleButton,

        /// <summary>
        /// A Alert message with two buttons.
        /// </summary>
        DualButtons,

        /// <summary>
        /// No button should be shown.
        /// </summary>
        NoButon
    }
}
