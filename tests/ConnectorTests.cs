/*
 * Exercises DelivraConnector against the running API with a real login for the account "acme".
 * xUnit builds a new class instance for each test, so every test saves its own login under a new
 * connection id and shares no connector.
 */
using Episerver.Marketing.Connector.Delivra;
using Episerver.Marketing.Connector.Framework;
using Episerver.Marketing.Connector.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The connector's operations against the running API stand-in (account "acme" of its seed).
    /// </summary>
    public class ConnectorTests
    {
        private readonly DelivraConnector connector;

        public ConnectorTests()
        {
            var credentials = Login("secret");
            new MarketingConnectorManager().SaveConnectorCredentials(credentials);
            connector = new DelivraConnector { InstanceId = credentials.ConnectorInstanceId };
        }

        /// <summary>
        /// The keys must be the ones DelivraRepository reads; the connection id is new on every
        /// call.
        /// </summary>
        private static ConnectorCredentials Login(string password)
        {
            return new ConnectorCredentials
            {
                ConnectorId = DelivraConnector.ConnectorId,
                ConnectorInstanceId = Guid.NewGuid(),
                CredentialFields = new Dictionary<string, object> { { "listname", "acme" }, { "username", "admin@acme.example" }, { "password", password } }
            };
        }

        private static Dictionary<string, string> NewMember(string firstName)
        {
            // A fresh address every time, so no earlier member shares it.
            return new Dictionary<string, string> { { "EmailAddress", Guid.NewGuid() + "@test.example" }, { "FirstName", firstName } };
        }

        [Fact]
        public void DataSourcesAreTheCategories()
        {
            Assert.Equal(new[] { "1 Newsletter", "2 Offers" }, connector.GetDataSources().Select(s => s.Id + " " + s.Name));
        }

        [Fact]
        public void HiddenFieldsAreReadOnly()
        {
            var fields = connector.GetFields().ToDictionary(f => f.Name);
            Assert.True(fields["MemberID"].IsReadOnly);
            Assert.False(fields["EmailAddress"].IsReadOnly);
        }

        [Fact]
        public void CreatedEntityHasAProfileInItsSourceOnly()
        {
            var fields = NewMember("Ann");
            var id = long.Parse(connector.CreateEntity(1, fields));

            var profile = connector.GetEntityProfile(1, id);
            Assert.Equal(id.ToString(), profile.Id);
            // Dictionary equality here compares the pairs, so the profile must hold exactly the
            // two fields sent.
            Assert.Equal(fields, profile.Fields);
            // The member was put only in category 1, so source 2 gives null rather than throwing.
            Assert.Null(connector.GetEntityProfile(2, id));
        }

        [Fact]
        public void UpdateKeepsTheIdAndChangesTheFields()
        {
            var id = connector.CreateEntity(1, NewMember("Ann"));

            // Updating into source 2 also puts the member in that category, which is why the
            // profile in source 2 is found afterwards.
            Assert.Equal(id, connector.UpdateEntity(id, 2, new Dictionary<string, string> { { "FirstName", "Bob" } }));
            Assert.Equal("Bob", connector.GetEntityProfile(2, long.Parse(id)).Fields["FirstName"]);
        }

        [Fact]
        public void NewEntityWithoutEmailAddressFails()
        {
            // The API refuses the new member, and the exception from EnsureSuccessStatusCode
            // reaches the caller unwrapped.
            Assert.Throws<HttpRequestException>(() => connector.CreateEntity(1, new Dictionary<string, string> { { "FirstName", "Ann" } }));
        }

        [Fact]
        public void LoginCheckRefusesAWrongPassword()
        {
            // Both logins are checked as given; neither is saved, and the connector's own saved
            // login is not used.
            Assert.True(connector.ValidateCredentials(Login("secret")));
            Assert.False(connector.ValidateCredentials(Login("wrong")));
        }
    }
}
