/*
 * Binds the connector framework's operations to one connection. Each call passes the connection's
 * InstanceId, with its arguments, to a DelivraService and returns the answer unchanged, blocking
 * until the service's web calls finish. InstanceId must be set before any call other than
 * ValidateCredentials, because the login is looked up by it.
 */
using Episerver.Marketing.Connector.Delivra.Repositories;
using Episerver.Marketing.Connector.Delivra.Services;
using Episerver.Marketing.Connector.Framework;
using Episerver.Marketing.Connector.Framework.Data;
using System;
using System.Collections.Generic;

namespace Episerver.Marketing.Connector.Delivra
{
    /// <summary>
    /// The connector the host calls for one connection (<see cref="InstanceId" />); every operation
    /// runs through <see cref="IDelivraService" /> with that connection.
    /// </summary>
    public class DelivraConnector : IMarketingConnector
    {
        /// <summary>
        /// The fixed identifier of this connector; logins are stored under it.
        /// </summary>
        public static readonly Guid ConnectorId = new Guid("5b0c8f3e-2d7a-4e51-9c1b-7f4a3d2e6c10");

        /// <summary>
        /// Each connector gets its own service and repository; they keep no per-connection state,
        /// so the InstanceId passed on each call is what picks the login.
        /// </summary>
        private readonly IDelivraService service = new DelivraService(new DelivraRepository());

        public Guid Id => ConnectorId;

        public Guid InstanceId { get; set; }

        public string Name { get; set; }

        public IEnumerable<ConnectorDataSource> GetDataSources()
        {
            return service.GetDataSources(InstanceId);
        }

        public IEnumerable<Field> GetFields()
        {
            return service.GetFields(InstanceId);
        }

        public EntityProfile GetEntityProfile(long dataSourceId, long entityId)
        {
            return service.GetEntityProfile(InstanceId, dataSourceId, entityId);
        }

        public string CreateEntity(long dataSourceId, Dictionary<string, string> entityFields)
        {
            return service.CreateEntity(InstanceId, dataSourceId, entityFields);
        }

        /// <summary>
        /// Takes the entity id first and as a string, unlike GetEntityProfile; the id returned is
        /// the one the service stored.
        /// </summary>
        public string UpdateEntity(string entityId, long dataSourceId, Dictionary<string, string> entityFields)
        {
            return service.UpdateEntity(InstanceId, entityId, dataSourceId, entityFields);
        }

        public bool ValidateCredentials(ConnectorCredentials connectorCredentials)
        {
            return service.ValidateCredentials(connectorCredentials);
        }
    }
}
