using System.IO;
using Host;
using Xunit;

namespace Mobile.Tests
{
    public class ComposeTests
    {
        /// <summary>
        /// With withAccount, fills the account page with demo/secret/Me first. It waits for the
        /// Messages title after back, so the menu tap lands on that page.
        /// </summary>
        static Phone OpenCompose(bool withAccount)
        {
            var phone = TestPhone.Start();
            if (withAccount)
            {
                TestPhone.OpenAccount(phone, "demo", "secret", "Me");
                phone.Tap("back.png");
                Assert.True(phone.WaitFor("=== Messages ==="));
            }
            phone.Tap("menu.png");
            phone.Tap("Compose");
            Assert.True(phone.WaitFor("=== Compose ==="));
            return phone;
        }

        [Fact]
        public void SendPostsToTheGatewayAndListsMessageAndAnswer()
        {
            var console = new StringWriter();
            using var gateway = TestPhone.PointAtGateway(console, "demo secret 100");
            var phone = OpenCompose(true);

            phone.Type("Recipients:", "08031234567,08059876543");
            phone.Type("Message:", "Hello there");
            // 11 is the length of "Hello there"; the page shows the body's length next to Compose.
            Assert.Contains("Compose(11)", phone.Screen());
            phone.Tap("Send");

            // Worked numbers: 2 recipients times one started 160-character part for the 11
            // characters gives 2 units, so 100 leaves 98.
            Assert.True(phone.WaitFor("(alert) Message: Message sent to 2 recipient(s). Balance: 98 units"));
            // The gateway writes one "Sender -> number: message" line for each recipient to the
            // console it was given.
            Assert.Contains("Me -> 08031234567: Hello there", console.ToString());
            Assert.Contains("Me -> 08059876543: Hello there", console.ToString());
            phone.Tap("back.png");
            // The phone prints a list row as its visible labels joined with " | ".
            Assert.True(phone.WaitFor("To: 08031234567,08059876543 | Hello there"));
            var screen = phone.Screen();
            // The gateway's answer has to come before the message body on the rendered screen.
            Assert.True(screen.IndexOf("Message sent to 2") < screen.IndexOf("Hello there"));
        }

        [Fact]
        public void AnEmptyAnswerStillHidesTheIndicator()
        {
            // The reply is an empty ASMX string element, so the app gets an empty answer text.
            using var server = new TestServer(request => (200, "<string xmlns=\"http://tempuri.org/\" />"));
            var phone = OpenCompose(true);

            phone.Type("Recipients:", "08031234567");
            phone.Type("Message:", "Hello");
            phone.Tap("Send");

            Assert.True(phone.WaitFor("(alert) Message: "));
            // Dialogs prints "(loading hidden)" on HideLoading, so this shows the indicator is
            // hidden even after an empty answer.
            Assert.True(phone.WaitFor("(loading hidden)"));
        }

        [Fact]
        public void SendWithoutCredentialsOpensTheAccountPage()
        {
            // No account was filled in, so Send is expected to open the account page instead of
            // posting.
            var phone = OpenCompose(false);

            phone.Type("Recipients:", "08031234567");
            phone.Type("Message:", "Hello");
            phone.Tap("Send");

            Assert.True(phone.WaitFor("=== Account ==="));
        }

        [Fact]
        public void SendWithoutRecipientsIsRefused()
        {
            TestPhone.PointAtGateway();
            var phone = OpenCompose(true);

            // Recipients stay empty, so the send is refused before any request is made.
            phone.Type("Message:", "Hello");
            phone.Tap("Send");

            Assert.True(phone.WaitFor("(alert) Whoops!: Message body and recipients fields are required"));
        }

        [Fact]
        public void SaveNeedsABodyAndClearEmptiesTheFields()
        {
            var phone = OpenCompose(false);

            // Save with an empty body is refused; the next Save shows that a body with any
            // recipient text is enough.
            phone.Tap("Save");
            Assert.True(phone.WaitFor("(alert) Whoops!: Message body is required"));
            phone.Type("Recipients:", "0803");
            phone.Type("Message:", "Draft");
            phone.Tap("Save");
            Assert.True(phone.WaitFor("(alert) Message: Message saved successfully"));

            phone.Tap("Clear");
            var screen = phone.Screen();
            // An Entry prints as "Placeholder: Text", so an emptied field leaves nothing after the
            // colon and space.
            Assert.Contains("Recipients: \n", screen);
            Assert.Contains("Message: \n", screen);
            // Once the body is cleared, the length shown next to Compose disappears as well.
            Assert.DoesNotContain("Compose(", screen);
        }

        [Fact]
        public void TappedDraftOpensForEditingAndSavesInPlace()
        {
            var phone = OpenCompose(false);
            phone.Type("Recipients:", "0803");
            phone.Type("Message:", "Draft one");
            phone.Tap("Save");
            Assert.True(phone.WaitFor("Message saved successfully"));
            phone.Tap("back.png");
            Assert.True(phone.WaitFor("To: 0803 | Draft one"));

            // This row is not a draft, so it must not open Compose. WaitIdle gives any navigation
            // 0.3 s of main-thread quiet before the title is checked.
            phone.Tap("Hi, you are welcome!");
            phone.WaitIdle(System.TimeSpan.FromSeconds(0.3));
            Assert.StartsWith("=== Messages ===", phone.Screen());
            // Tapping the draft row opens Compose with both fields filled from it.
            phone.Tap("Draft one");
            Assert.True(phone.WaitFor("Message: Draft one"));
            Assert.Contains("Recipients: 0803", phone.Screen());
            phone.Type("Message:", "Draft two");
            phone.Tap("Save");
            phone.Tap("back.png");

            Assert.True(phone.WaitFor("To: 0803 | Draft two"));
            // Saving in place means the edited text replaces the old row instead of adding a
            // second one.
            Assert.DoesNotContain("Draft one", phone.Screen());
        }
    }
}
