using Xunit;

namespace Mobile.Tests
{
    public class AccountTests
    {
        [Fact]
        public void CredentialsAreStoredOnBackAndShownAgain()
        {
            var phone = TestPhone.Start();

            TestPhone.OpenAccount(phone, "demo", "secret", "Me");
            phone.Tap("back.png");
            Assert.True(phone.WaitFor("=== Messages ==="));
            phone.Tap("menu.png");
            phone.Tap("Settings");

            Assert.True(phone.WaitFor("UserName: demo"));
            var screen = phone.Screen();
            // Six asterisks, because the phone prints a password Entry as one * for each character
            // of "secret".
            Assert.Contains("Password: ******", screen);
            Assert.Contains("Sender: Me", screen);
        }

        [Fact]
        public void BalanceIsTheGatewaysAnswer()
        {
            using var gateway = TestPhone.PointAtGateway(null, "demo secret 42");
            var phone = TestPhone.Start();

            TestPhone.OpenAccount(phone, "demo", "secret", "Me");
            phone.Tap("Balance");

            // Dialogs prints an alert as "(alert) Title: Message", so the title is Account and the
            // message is the gateway's reply.
            Assert.True(phone.WaitFor("(alert) Account: Balance: 42 units"));
        }

        [Fact]
        public void EmptyFieldIsRefusedWithoutPosting()
        {
            TestPhone.PointAtGateway();
            var phone = TestPhone.Start();

            // Sender is left empty to trigger the required-fields check.
            TestPhone.OpenAccount(phone, "demo", "secret", "");
            phone.Tap("Balance");

            Assert.True(phone.WaitFor("(alert) Whoops!: All fields are required"));
        }

        [Fact]
        public void StoppedGatewayShowsAnError()
        {
            TestPhone.PointAtGateway();
            var phone = TestPhone.Start();

            TestPhone.OpenAccount(phone, "demo", "secret", "Me");
            phone.Tap("Balance");

            Assert.True(phone.WaitFor("(alert) Error!: An error occured, please try again."));
        }
    }
}
