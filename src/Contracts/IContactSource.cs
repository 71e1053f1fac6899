/*
 * Contract for any source that exposes a list of Contact models.
 */
namespace Mobile.Contracts
{
    using System.Collections.Generic;

    using Mobile.Model;

    public interface IContactSource
    {
        List<Contact> Contacts { get; }
    }
}
