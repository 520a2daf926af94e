/*
 * Wraps the service's HTTP API. Each method builds a request under the account's path,
 * authenticates it with Basic auth and reads JSON answers with Json.NET. Calls made by connection
 * id first fetch that connection's login from MarketingConnectorManager, so the login must be
 * saved before them; ValidateCredentialsAsync takes the login as arguments instead. Reads throw
 * HttpRequestException for any non-success status, while the two yes/no checks turn one expected
 * status into false.
 */
using Episerver.Marketing.Connector.Delivra.Models;
using Episerver.Marketing.Connector.Framework;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Episerver.Marketing.Connector.Delivra.Repositories
{
    /// <summary>
    /// Calls the service's web API at the appSettings address "DelivraApiUrl", with the login that
    /// <see cref="MarketingConnectorManager" /> holds for the connection.
    /// </summary>
    public class DelivraRepository : IDelivraRepository
    {
        /// <summary>
        /// Keys of the stored login's fields.
        /// </summary>
        public const string UserNameKey = "username", PasswordKey = "password", AccountNameKey = "listname";

        /// <summary>
        /// One client for all instances and logins; the login goes on each request message, not on
        /// the client's default headers, so calls for different connections don't mix.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        public Task<IEnumerable<Category>> GetCategoriesAsync(Guid instanceId)
        {
            return ReadAsync<IEnumerable<Category>>(instanceId, HttpMethod.Get, "categories");
        }

        public Task<IEnumerable<MemberField>> GetMemberFieldsAsync(Guid instanceId)
        {
            return ReadAsync<IEnumerable<MemberField>>(instanceId, HttpMethod.Get, "fields");
        }

        public async Task<Member> UpsertMemberAsync(Guid instanceId, long categoryId, Member member)
        {
            // The PUT answer is the stored member's field dictionary, from which the service reads
            // the member id.
            var fields = await ReadAsync<Dictionary<string, string>>(instanceId, HttpMethod.Put, $"categories/{categoryId}/members", member.Fields);
            return new Member { Fields = fields };
        }

        public async Task<Member> GetMemberAsync(Guid instanceId, long memberId)
        {
            var fields = await ReadAsync<Dictionary<string, string>>(instanceId, HttpMethod.Get, $"members/{memberId}");
            return new Member { Fields = fields };
        }

        public async Task<bool> IsMemberInCategoryAsync(Guid instanceId, long memberId, long categoryId)
        {
            // 404 means the member is not in that category or doesn't exist; any other failure
            // status throws.
            var response = await SendAsync(instanceId, HttpMethod.Get, $"categories/{categoryId}/members/{memberId}", null);
            return IsSuccess(response, HttpStatusCode.NotFound);
        }

        public async Task<bool> ValidateCredentialsAsync(string accountName, string userName, string password)
        {
            var response = await SendAsync(accountName, userName, password, HttpMethod.Get, "login", null);
            return IsSuccess(response, HttpStatusCode.Unauthorized);
        }

        /// <summary>
        /// False for the expected refusal; any other failure throws.
        /// </summary>
        private static bool IsSuccess(HttpResponseMessage response, HttpStatusCode refusal)
        {
            if (response.StatusCode == refusal)
            {
                return false;
            }

            response.EnsureSuccessStatusCode();
            return true;
        }

        private async Task<T> ReadAsync<T>(Guid instanceId, HttpMethod method, string path, object body = null)
        {
            var response = await SendAsync(instanceId, method, path, body);
            // A 404 here throws as well, so a missing member is not reported as null; the service
            // checks membership first.
            var json = await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<T>(json);
        }

        private Task<HttpResponseMessage> SendAsync(Guid instanceId, HttpMethod method, string path, object body)
        {
            // Read on every call, so a login saved again is used from the next request on; a login
            // lacking any of the three keys throws KeyNotFoundException.
            var credentials = new MarketingConnectorManager().GetConnectorCredentials(DelivraConnector.ConnectorId.ToString(), instanceId.ToString());
            var fields = credentials.CredentialFields;
            return SendAsync(fields[AccountNameKey].ToString(), fields[UserNameKey].ToString(), fields[PasswordKey].ToString(), method, path, body);
        }

        private static Task<HttpResponseMessage> SendAsync(string accountName, string userName, string password, HttpMethod method, string path, object body)
        {
            // A missing DelivraApiUrl setting throws here. Trimming the trailing slash keeps a
            // single slash in the joined address, and the account name is escaped, so "a b"
            // becomes "a%20b".
            var baseUrl = ConfigurationManager.AppSettings["DelivraApiUrl"].TrimEnd('/');
            var request = new HttpRequestMessage(method, $"{baseUrl}/{Uri.EscapeDataString(accountName)}/{path}");
            // Basic credentials are the Base64 of UTF-8 "user:password": user u and password p
            // give "dTpw".
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password)));
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }

            return Client.SendAsync(request);
        }
    }
}
