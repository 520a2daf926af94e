/*
 * Turns the connector's entity operations into category and member calls on the repository: data
 * sources are categories, entities are members, and create and update both become one upsert into
 * a category. The async methods do the mapping, and each synchronous method wraps its async twin
 * in Run so that the blocking framework interface can call it. ValidateCredentials alone works
 * from the login it is given rather than from one looked up by connection id.
 */
using Episerver.Marketing.Connector.Delivra.Adapters;
using Episerver.Marketing.Connector.Delivra.Models;
using Episerver.Marketing.Connector.Delivra.Repositories;
using Episerver.Marketing.Connector.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Episerver.Marketing.Connector.Delivra.Services
{
    /// <summary>
    /// Maps connector operations onto the repository's categories and members.
    /// </summary>
    public class DelivraService : IDelivraService
    {
        private readonly IDelivraRepository repository;

        public DelivraService(IDelivraRepository repository)
        {
            this.repository = repository;
        }

        public async Task<IEnumerable<ConnectorDataSource>> GetDataSourcesAsync(Guid instanceId)
        {
            var categories = await repository.GetCategoriesAsync(instanceId);
            // ToList runs the mapping now, so the caller gets a finished list rather than a query
            // over the repository's result.
            return categories.Select(category => new ConnectorDataSource { Id = category.Id, Name = category.Name }).ToList();
        }

        public async Task<IEnumerable<Field>> GetFieldsAsync(Guid instanceId)
        {
            var fields = await repository.GetMemberFieldsAsync(instanceId);
            return fields.Select(MemberFieldAdapter.Adapt).ToList();
        }

        public async Task<EntityProfile> GetEntityProfileAsync(Guid instanceId, long dataSourceId, long entityId)
        {
            // Membership is checked first. It returns false for a member outside the category or
            // absent altogether, whereas fetching an absent member would throw. The repository
            // takes the member id before the category id.
            if (!await repository.IsMemberInCategoryAsync(instanceId, entityId, dataSourceId))
            {
                return null;
            }

            return MemberAdapter.Adapt(await repository.GetMemberAsync(instanceId, entityId));
        }

        public Task<string> CreateEntityAsync(Guid instanceId, long dataSourceId, Dictionary<string, string> entityFields)
        {
            // Create and update share the upsert; only update sets the member id below.
            return UpsertAsync(instanceId, dataSourceId, MemberAdapter.Adapt(entityFields));
        }

        public Task<string> UpdateEntityAsync(Guid instanceId, string entityId, long dataSourceId, Dictionary<string, string> entityFields)
        {
            var member = MemberAdapter.Adapt(entityFields);
            // Overwrites any member id in the supplied fields, so the entity id argument alone
            // decides which member is updated.
            member.Fields[MemberFields.MemberId] = entityId;
            return UpsertAsync(instanceId, dataSourceId, member);
        }

        public IEnumerable<ConnectorDataSource> GetDataSources(Guid instanceId)
        {
            return Run(() => GetDataSourcesAsync(instanceId));
        }

        public IEnumerable<Field> GetFields(Guid instanceId)
        {
            return Run(() => GetFieldsAsync(instanceId));
        }

        public EntityProfile GetEntityProfile(Guid instanceId, long dataSourceId, long entityId)
        {
            return Run(() => GetEntityProfileAsync(instanceId, dataSourceId, entityId));
        }

        public string CreateEntity(Guid instanceId, long dataSourceId, Dictionary<string, string> entityFields)
        {
            return Run(() => CreateEntityAsync(instanceId, dataSourceId, entityFields));
        }

        public string UpdateEntity(Guid instanceId, string entityId, long dataSourceId, Dictionary<string, string> entityFields)
        {
            return Run(() => UpdateEntityAsync(instanceId, entityId, dataSourceId, entityFields));
        }

        public bool ValidateCredentials(ConnectorCredentials connectorCredentials)
        {
            var fields = connectorCredentials.CredentialFields;
            // Reads the three keys from the login passed in, which need not be saved yet; a
            // missing key throws KeyNotFoundException.
            return Run(() => repository.ValidateCredentialsAsync(
                fields[DelivraRepository.AccountNameKey].ToString(),
                fields[DelivraRepository.UserNameKey].ToString(),
                fields[DelivraRepository.PasswordKey].ToString()));
        }

        private async Task<string> UpsertAsync(Guid instanceId, long categoryId, Member member)
        {
            var stored = await repository.UpsertMemberAsync(instanceId, categoryId, member);
            // Returns the id from the member the service stored, which is how create learns a new
            // member's id; an answer without that field throws.
            return stored.Fields[MemberFields.MemberId];
        }

        /// <summary>
        /// Runs the task on the thread pool, away from the caller's synchronization context (an
        /// ASP.NET request's, say), so that waiting for it cannot deadlock.
        /// </summary>
        private static T Run<T>(Func<Task<T>> action)
        {
            // GetResult rethrows the task's own exception, such as HttpRequestException, not an
            // AggregateException.
            return Task.Run(action).GetAwaiter().GetResult();
        }
    }
}
