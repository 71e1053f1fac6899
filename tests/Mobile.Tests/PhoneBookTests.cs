/*
 * Opens the phone book from Compose, with contacts read from contacts.vcf beside the test
 * binaries. It checks permission denial, number cleanup and ordering, ticked numbers carried back
 * to Recipients, and search. Rows read "[n] Name | number (#colour)", where #FFD6EAF8 marks a
 * ticked row and #FFFFFFFF an unticked one.
 */
using System;
using System.IO;
using Host;
using Xunit;

namespace Mobile.Tests
{
    public class PhoneBookTests
    {
        /// <summary>
        /// The helper returns only once the shown text appears. By default that is a listed
        /// contact, so the list has loaded; a test expecting no contacts passes another text to
        /// wait for.
        /// </summary>
        static Phone OpenPhoneBook(string recipients, string permission = null, string shown = "Musa Bello")
        {
            Environment.SetEnvironmentVariable("DEVICE_CONTACTS", Path.Combine(AppContext.BaseDirectory, "contacts.vcf"));
            // Setting null removes the variable, so a test without a permission value does not
            // inherit one set by an earlier test.
            Environment.SetEnvironmentVariable("DEVICE_CONTACTS_PERMISSION", permission);
            var phone = TestPhone.Start();
            phone.Tap("menu.png");
            phone.Tap("Compose");
            Assert.True(phone.WaitFor("=== Compose ==="));
            phone.Type("Recipients:", recipients);
            phone.Tap("Phone book");
            Assert.True(phone.WaitFor(shown));
            return phone;
        }

        [Fact]
        public void DeniedPermissionShowsNoContactsAndHidesTheIndicator()
        {
            // With the permission denied no contact appears, so the test waits for "(loading
            // hidden)" instead.
            var phone = OpenPhoneBook("", "denied", "(loading hidden)");

            Assert.Contains("=== Phone Book ===", phone.Screen());
            Assert.DoesNotContain("Ada Obi", phone.Screen());
        }

        [Fact]
        public void NumbersAreReadWithoutSeparatorsSortedAndShortOnesLeftOut()
        {
            var phone = OpenPhoneBook("");

            var screen = phone.Screen();
            // Numbers appear without separators and rows are sorted by name. Chinedu Eze's two
            // numbers become two rows, 0805 before 0701, so the order within a name is not by
            // number.
            Assert.Contains("[6] Ada Obi | 08031234567 (#FFFFFFFF)\n[7] Chinedu Eze | 08059876543 (#FFFFFFFF)\n" +
                "[8] Chinedu Eze | 07015550100 (#FFFFFFFF)\n[9] Musa Bello | +2348120001111 (#FFFFFFFF)\n", screen);
            // Both of these entries in the file are left out of the list.
            Assert.DoesNotContain("Bola Ade", screen);
            Assert.DoesNotContain("08090000000", screen);
        }

        [Fact]
        public void TickedNumbersComeBackToComposeBeforeTheTypedOnes()
        {
            // 0701 is typed first, so the test can see that ticked numbers are placed ahead of
            // typed text, joined by commas without spaces.
            var phone = OpenPhoneBook("0701");

            phone.Tap("08059876543");
            Assert.True(phone.WaitFor("08059876543 (#FFD6EAF8)"));
            phone.Tap("back.png");
            // Going back shows a toast with the count of ticked contacts before Recipients is
            // updated.
            Assert.True(phone.WaitFor("(toast) 1 contact(s) selected"));
            Assert.True(phone.WaitFor("08059876543,0701"));

            phone.Tap("Phone book");
            // Reopening the list shows the earlier tick again. After Ada Obi is also ticked, both
            // ticked numbers come back ahead of 0701.
            Assert.True(phone.WaitFor("08059876543 (#FFD6EAF8)"));
            phone.Tap("Ada Obi");
            phone.Tap("back.png");
            Assert.True(phone.WaitFor("08031234567,08059876543,0701"));
        }

        [Fact]
        public void SearchShowsMatchesAndRefreshShowsAll()
        {
            var phone = OpenPhoneBook("");

            // "EZE" matches "Eze", so the search ignores case; it runs when the Search: field is
            // tapped.
            phone.Type("Search:", "EZE");
            phone.Tap("Search:");
            Assert.True(phone.WaitFor("[7] Chinedu Eze | 07015550100"));
            Assert.DoesNotContain("Ada Obi", phone.Screen());
            // Check all ticks only the rows left by the search.
            phone.Tap("Check all");
            Assert.True(phone.WaitFor("07015550100 (#FFD6EAF8)"));

            // Refresh brings back the full list with no row ticked.
            phone.Tap("refresh.png");
            Assert.True(phone.WaitFor("[9] Musa Bello"));
            Assert.DoesNotContain("#FFD6EAF8", phone.Screen());
        }
    }
}
