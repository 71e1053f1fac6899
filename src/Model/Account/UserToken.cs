/*
 * Plain holder of sender, user name and password strings, with no change notifications.
 */
namespace Mobile.Model.Account
{
    public class UserToken
    {
        public string Sender { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
    }
}
