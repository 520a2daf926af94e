// Stand-in for the CMS connector framework's data types: the members the add-on uses.
using System;
using System.Collections.Generic;

namespace Episerver.Marketing.Connector.Framework.Data
{
    /// <summary>
    /// One connection's login, stored by <see cref="MarketingConnectorManager" />.
    /// </summary>
    public class ConnectorCredentials
    {
        public string ConnectorName { get; set; }

        public Guid ConnectorId { get; set; }

        public Guid ConnectorInstanceId { get; set; }

        public Dictionary<string, object> CredentialFields { get; set; }
    }

    /// <summary>
    /// A source of entities in the marketing service.
    /// </summary>
    public class ConnectorDataSource
    {
        public long Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// A field of the entities.
    /// </summary>
    public class Field
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public bool IsReadOnly { get; set; }
    }

    /// <summary>
    /// One entity's identifier and field values.
    /// </summary>
    public class EntityProfile
    {
        public string Id { get; set; }

        public Dictionary<string, string> Fields { get; set; }
    }
}
