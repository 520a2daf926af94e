// Stand-in for the CMS's connector manager: keeps the connections' logins in memory for the life
// of the process instead of the CMS's database.
using Episerver.Marketing.Connector.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Episerver.Marketing.Connector.Framework
{
    /// <summary>
    /// A connector that the host creates for one connection.
    /// </summary>
    public interface IMarketingConnector
    {
        Guid Id { get; }

        Guid InstanceId { get; set; }

        string Name { get; set; }
    }

    /// <summary>
    /// Stores logins by connector id and connection (instance) id; every read hands out a copy.
    /// </summary>
    public class MarketingConnectorManager
    {
        private static readonly List<ConnectorCredentials> Store = new List<ConnectorCredentials>();

        /// <summary>
        /// Returns a copy of the saved login, or null when there is none.
        /// </summary>
        public ConnectorCredentials GetConnectorCredentials(string connectorId, string instanceId)
        {
            return GetAll(Guid.Parse(connectorId)).FirstOrDefault(c => c.ConnectorInstanceId == Guid.Parse(instanceId));
        }

        /// <summary>
        /// Adds the login, or replaces the one saved for the same connection.
        /// </summary>
        public bool SaveConnectorCredentials(ConnectorCredentials credentials)
        {
            lock (Store)
            {
                Store.RemoveAll(c => c.ConnectorId == credentials.ConnectorId && c.ConnectorInstanceId == credentials.ConnectorInstanceId);
                Store.Add(Copy(credentials));
            }

            return true;
        }

        /// <summary>
        /// Copies of the connector's logins.
        /// </summary>
        internal List<ConnectorCredentials> GetAll(Guid connectorId)
        {
            lock (Store)
            {
                return Store.Where(c => c.ConnectorId == connectorId).Select(Copy).ToList();
            }
        }

        private static ConnectorCredentials Copy(ConnectorCredentials credentials)
        {
            return new ConnectorCredentials
            {
                ConnectorName = credentials.ConnectorName,
                ConnectorId = credentials.ConnectorId,
                ConnectorInstanceId = credentials.ConnectorInstanceId,
                CredentialFields = new Dictionary<string, object>(credentials.CredentialFields)
            };
        }
    }
}
