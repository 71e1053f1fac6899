/*
 * Checks the model layer. It covers BaseModel validation through the Required and Email attributes
 * under the Single and All schemes, and the error lists that GetErrors returns. It also covers the
 * one-event range operations of ObservableRangeCollection and the property copying of
 * ExtensionManager.MapObjects. Subscriber is declared here so that a custom ErrorMessage and the
 * default messages can be checked side by side, while UserProfile, UserLogin and UserToken are the
 * app's own models.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Mobile.Model;
using Mobile.Model.Account;
using Mobile.Model.ValidationAttribute;
using Mobile.Utility;
using Xunit;

namespace Mobile.Tests
{
    public class ModelTests
    {
        public class Subscriber : BaseModel
        {
            [Required(ErrorMessage = "Name is needed")]
            public string Name { get; set; }

            [Required]
            [Email]
            public string Email { get; set; }
        }

        /// <summary>
        /// A static constructor runs once, before the first test of this class, so one started
        /// phone serves every test here.
        /// </summary>
        static ModelTests()
        {
            // Models raise their changes on the main thread, so the phone's platform must be there.
            TestPhone.Start();
        }

        /// <summary>
        /// Passing null gives the errors of every property of these models, cast to strings in the
        /// order the model reports them.
        /// </summary>
        static List<string> Errors(BaseModel model) => model.GetErrors(null).Cast<string>().ToList();

        [Fact]
        public void RequiredAndEmailGiveTheirMessages()
        {
            // With the All scheme both properties are checked. A null Email yields only the
            // Required default "Please enter a value", not the Email message, since Required fails
            // first.
            var subscriber = new Subscriber { ValidationSheme = ModelValidationScheme.All };

            Assert.False(subscriber.IsValid);
            Assert.Equal(new[] { "Name is needed", "Please enter a value" }, Errors(subscriber));
            subscriber.Name = "Ann";
            subscriber.Email = "ann.example";
            Assert.False(subscriber.IsValid);
            // Once Email has a value, Required passes and the Email attribute rejects
            // "ann.example".
            Assert.Equal(new[] { "Please enter a valid Email" }, subscriber.GetErrors("Email").Cast<string>());
            // A property with no errors gives null rather than an empty list.
            Assert.Null(subscriber.GetErrors("Name"));
            subscriber.Email = "ann@example.info";
            Assert.True(subscriber.IsValid);
        }

        [Fact]
        public void SingleSchemeStopsAtTheFirstErrorAndAllReportsEach()
        {
            // With no scheme set, a new UserProfile reports a single error, from FirstName. After
            // switching to All, the same empty profile reports four.
            var profile = new UserProfile();

            Assert.False(profile.IsValid);
            Assert.Equal(new[] { "Please enter a value" }, Errors(profile));
            Assert.NotNull(profile.GetErrors("FirstName"));
            // UserLogin needs both fields: with only UserName it is invalid, and setting Password
            // makes it valid and empties the error list.
            var login = new UserLogin { UserName = "kemi" };
            Assert.False(login.IsValid);
            login.Password = "pw1";
            Assert.True(login.IsValid);
            Assert.Empty(Errors(login));
            profile.ValidationSheme = ModelValidationScheme.All;
            Assert.False(profile.IsValid);
            Assert.Equal(4, Errors(profile).Count);
        }

        [Fact]
        public void FilledModelIsValidWithNoErrors()
        {
            var login = new UserLogin { UserName = "demo", Password = "secret" };

            Assert.True(login.IsValid);
            Assert.Empty(Errors(login));
            Assert.False(login.HasErrors);
        }

        [Fact]
        public void RangeOperationsRaiseOneChangeEach()
        {
            // Traced from [1]: adding 2,3 gives [1,2,3] in one Add event, removing 1,3 gives [2]
            // in one Remove event, and replacing gives [7,8] in one Reset event. Only the Add and
            // Remove events are checked for their item lists.
            var collection = new ObservableRangeCollection<int>(new[] { 1 });
            var changes = new List<NotifyCollectionChangedEventArgs>();
            collection.CollectionChanged += (sender, e) => changes.Add(e);

            collection.AddCollection(new[] { 2, 3 });
            collection.RemoveCollection(new[] { 1, 3 });
            collection.ReplaceWithCollection(new[] { 7, 8 });

            Assert.Equal(new[] { 7, 8 }, collection);
            Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Reset },
                changes.Select(c => c.Action));
            Assert.Equal(new[] { 2, 3 }, changes[0].NewItems.Cast<int>());
            Assert.Equal(new[] { 1, 3 }, changes[1].OldItems.Cast<int>());
        }

        [Fact]
        public void MapObjectsCopiesTheSameNamedProperties()
        {
            var source = new UserToken { UserName = "demo", Password = "secret", Sender = "Me" };

            // MapObjects returns the target as object, hence the cast. All three same-named
            // properties end up equal to the source's.
            var copy = (UserToken)ExtensionManager.MapObjects(source, new UserToken());

            Assert.Equal(("demo", "secret", "Me"), (copy.UserName, copy.Password, copy.Sender));
        }
    }
}
