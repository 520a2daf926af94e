/*
 * Declares the connector-facing service for data sources, fields, entity profiles and entity
 * creation and update, offered in both async and synchronous forms. It uses connector framework
 * types, not Delivra models.
 */
using Episerver.Marketing.Connector.Framework.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Episerver.Marketing.Connector.Delivra.Services
{
    public interface IDelivraService
    {
        Task<IEnumerable<ConnectorDataSource>> GetDataSourcesAsync(Guid instanceId);

        Task<IEnumerable<Field>> GetFieldsAsync(Guid instanceId);

        Task<EntityProfile> GetEntityProfileAsync(Guid instanceId, long dataSourceId, long entityId);

        /// <summary>
        /// Returns the entity's identifier as a string.
        /// </summary>
        Task<string> CreateEntityAsync(Guid instanceId, long dataSourceId, Dictionary<string, string> entityFields);

        /// <summary>
        /// The entity identifier is a string here, as CreateEntity returns, but GetEntityProfile
        /// takes a long.
        /// </summary>
        Task<string> UpdateEntityAsync(Guid instanceId, string entityId, long dataSourceId, Dictionary<string, string> entityFields);

        IEnumerable<ConnectorDataSource> GetDataSources(Guid instanceId);

        IEnumerable<Field> GetFields(Guid instanceId);

        EntityProfile GetEntityProfile(Guid instanceId, long dataSourceId, long entityId);

        string CreateEntity(Guid instanceId, long dataSourceId, Dictionary<string, string> entityFields);

        string UpdateEntity(Guid instanceId, string entityId, long dataSourceId, Dictionary<string, string> entityFields);

        /// <summary>
        /// Credential validation has no async form here and takes a credentials object instead of
        /// an instance identifier.
        /// </summary>
        bool ValidateCredentials(ConnectorCredentials connectorCredentials);
    }
}
