// Stand-in for the Xam.Plugin.Contacts package, which NuGet does not serve here. The phone's address
// book is the vCard file named by the environment variable DEVICE_CONTACTS (FN gives DisplayName,
// each TEL a phone number); with no such file the address book is empty. The phone's owner grants
// the permission, unless DEVICE_CONTACTS_PERMISSION is "denied".
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Plugin.Contacts.Abstractions;

namespace Plugin.Contacts
{
    public static class CrossContacts
    {
        public static IContacts Current { get; } = new VCardContacts();
    }

    class VCardContacts : IContacts
    {
        public bool PreferContactAggregation { get; set; }

        public IEnumerable<Contact> Contacts
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("DEVICE_CONTACTS");
                return string.IsNullOrEmpty(path) || !File.Exists(path) ? new List<Contact>() : Read(File.ReadAllLines(path));
            }
        }

        public Task<bool> RequestPermission()
        {
            return Task.FromResult(Environment.GetEnvironmentVariable("DEVICE_CONTACTS_PERMISSION") != "denied");
        }

        static List<Contact> Read(string[] lines)
        {
            var contacts = new List<Contact>();
            Contact contact = null;
            // A line that starts with a space or a tab continues the line before it.
            var unfolded = new List<string>();
            foreach (var line in lines)
            {
                if ((line.StartsWith(" ") || line.StartsWith("\t")) && unfolded.Count > 0)
                    unfolded[unfolded.Count - 1] += line.Substring(1);
                else
                    unfolded.Add(line);
            }
            foreach (var line in unfolded)
            {
                var colon = line.IndexOf(':');
                if (colon < 0) continue;
                var name = line.Substring(0, colon).Split(';')[0];
                name = name.Substring(name.LastIndexOf('.') + 1).ToUpperInvariant();
                var value = line.Substring(colon + 1).Trim();
                if (name == "BEGIN" && value.Equals("VCARD", StringComparison.OrdinalIgnoreCase))
                    contact = new Contact();
                else if (contact == null)
                    continue;
                else if (name == "END")
                {
                    contacts.Add(contact);
                    contact = null;
                }
                else if (name == "FN")
                    contact.DisplayName = value.Replace("\\,", ",").Replace("\\;", ";").Replace("\\\\", "\\");
                else if (name == "TEL")
                    contact.Phones.Add(new Phone { Number = value.StartsWith("tel:", StringComparison.OrdinalIgnoreCase) ? value.Substring(4) : value });
            }
            return contacts;
        }
    }
}

namespace Plugin.Contacts.Abstractions
{
    public interface IContacts
    {
        bool PreferContactAggregation { get; set; }

        IEnumerable<Contact> Contacts { get; }

        Task<bool> RequestPermission();
    }

    public class Contact
    {
        public string DisplayName { get; set; }

        public List<Phone> Phones { get; } = new List<Phone>();
    }

    public class Phone
    {
        public string Number { get; set; }
    }
}
