/*
 * Converts connector field dictionaries into Member objects and Members into EntityProfile
 * objects, so the connector framework and the Delivra models can exchange member data.
 */
using Episerver.Marketing.Connector.Delivra.Models;
using Episerver.Marketing.Connector.Framework.Data;
using System.Collections.Generic;
using System.Linq;

namespace Episerver.Marketing.Connector.Delivra.Adapters
{
    public static class MemberAdapter
    {
        public static Member Adapt(Dictionary<string, string> entityFields)
        {
            return new Member
            {
                Fields = new Dictionary<string, string>(entityFields)
            };
        }

        /// <summary>
        /// The member-ID field becomes Id and is left out of Fields; a Member without that key
        /// throws KeyNotFoundException.
        /// </summary>
        public static EntityProfile Adapt(Member member)
        {
            return new EntityProfile
            {
                Id = member.Fields[MemberFields.MemberId],
                Fields = member.Fields
                    .Where(pair => pair.Key != MemberFields.MemberId)
                    .ToDictionary(pair => pair.Key, pair => pair.Value)
            };
        }
    }
}
