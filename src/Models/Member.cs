using System.Collections.Generic;

namespace Episerver.Marketing.Connector.Delivra.Models
{
    /// <summary>
    /// A member of the service, as its field names and values.
    /// </summary>
    public class Member
    {
        public Dictionary<string, string> Fields { get; set; }
    }
}
