/*
 * Drives the admin settings page as a browser would: it fetches a new connection's form, copies
 * its hidden state fields, fills in the login and posts it back. The tests then reload the same
 * address to see whether the values were stored.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The admin page over HTTP, against the site that tests/run.sh starts.
    /// </summary>
    public class AdminPageTests
    {
        private static readonly HttpClient Client = new HttpClient { BaseAddress = new Uri(ConfigurationManager.AppSettings["SiteUrl"]) };

        /// <summary>
        /// Opens a new connection's form and saves it with the values; returns its address and the answer.
        /// </summary>
        private static async Task<Tuple<Uri, string>> SaveAsync(string name, string password)
        {
            // HttpClient follows redirects by default, so RequestMessage.RequestUri below is the
            // address finally loaded, which the post and the later reloads reuse.
            var form = await Client.GetAsync("Views/Admin/Settings.aspx");
            // Collects inputs whose names start with two underscores, the page's own state fields,
            // which the postback must send back; the pattern expects the name, id and value
            // attributes in that order.
            var fields = Regex.Matches(await form.Content.ReadAsStringAsync(), "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
            fields["settings$uxConnectorName"] = name;
            fields["settings$uxEmail"] = "admin@acme.example";
            fields["settings$uxPassword"] = password;
            fields["settings$uxAccountName"] = "acme";
            // Names the save button, so the page runs its save handler.
            fields["settings$uxSave"] = "Save";
            var answer = await Client.PostAsync(form.RequestMessage.RequestUri, new FormUrlEncodedContent(fields));
            return Tuple.Create(form.RequestMessage.RequestUri, await answer.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task SavedLoginIsShownAgain()
        {
            // A unique name, because a name that another saved connection already uses is refused.
            var name = "Connection " + Guid.NewGuid();
            var saved = await SaveAsync(name, "secret");
            Assert.Contains("The connection was saved.", saved.Item2);

            var page = await Client.GetStringAsync(saved.Item1);
            Assert.Contains("value=\"" + name + "\"", page);
            Assert.Contains("value=\"admin@acme.example\"", page);
            Assert.Contains("value=\"secret\"", page);
            Assert.Contains("value=\"acme\"", page);
        }

        [Theory]
        [InlineData(" ", "* Required")]
        [InlineData("wrong", "The email service refused this login.")]
        public async Task RefusedSaveShowsWhyAndStoresNothing(string password, string message)
        {
            var saved = await SaveAsync("Connection " + Guid.NewGuid(), password);
            Assert.Contains(message, saved.Item2);
            Assert.Contains("New Connector", await Client.GetStringAsync(saved.Item1));
        }
    }
}
