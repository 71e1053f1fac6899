/*
 * Drives the app through taps and screen text to check the home page: the incoming welcome message
 * on first start, and the menu's routes to About, Compose and Settings, with back returning to
 * Messages. Each test starts its own phone, and each WaitFor is asserted true before its page is
 * read.
 */
using Xunit;

namespace Mobile.Tests
{
    public class HomePageTests
    {
        [Fact]
        public void FirstStartShowsTheIncomingWelcomeMessage()
        {
            var phone = TestPhone.Start();

            Assert.True(phone.WaitFor("Hi, you are welcome!"));
            var screen = phone.Screen();
            Assert.StartsWith("=== Messages ===", screen);
            Assert.DoesNotContain("To:", screen);
        }

        [Fact]
        public void MenuOpensAboutAndBackReturnsToMessages()
        {
            var phone = TestPhone.Start();

            phone.Tap("menu.png");
            var menu = phone.Screen();
            // Menu entries are drawn as "[n] Label", so "] About" matches the menu item only, not
            // the About page's heading.
            Assert.Contains("] Settings", menu);
            Assert.Contains("] About", menu);
            phone.Tap("About");
            Assert.True(phone.WaitFor("=== About ==="));
            Assert.Contains("send bulk sms", phone.Screen());

            phone.Tap("back.png");
            Assert.True(phone.WaitFor("=== Messages ==="));
            Assert.DoesNotContain("] About", phone.Screen());
            // Two taps on the menu leave it closed again, so the About entry is still absent.
            phone.Tap("menu.png");
            phone.Tap("menu.png");
            Assert.DoesNotContain("] About", phone.Screen());
        }

        [Fact]
        public void MenuOpensComposeAndSettings()
        {
            var phone = TestPhone.Start();

            phone.Tap("menu.png");
            phone.Tap("Compose");
            Assert.True(phone.WaitFor("=== Compose ==="));
            phone.Tap("back.png");
            Assert.True(phone.WaitFor("=== Messages ==="));
            phone.Tap("menu.png");
            // The Settings entry leads to the page headed Account.
            phone.Tap("Settings");
            Assert.True(phone.WaitFor("=== Account ==="));
        }
    }
}
