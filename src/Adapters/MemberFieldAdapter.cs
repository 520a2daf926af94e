/*
 * Maps a Delivra member field definition onto the connector framework's Field type.
 */
using Episerver.Marketing.Connector.Delivra.Models;
using Episerver.Marketing.Connector.Framework.Data;

namespace Episerver.Marketing.Connector.Delivra.Adapters
{
    public static class MemberFieldAdapter
    {
        public static Field Adapt(MemberField field)
        {
            return new Field
            {
                Name = field.Name,
                DisplayName = field.DisplayName,
                IsReadOnly = !field.IsVisible
            };
        }
    }
}
