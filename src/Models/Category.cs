namespace Episerver.Marketing.Connector.Delivra.Models
{
    /// <summary>
    /// A category of members; a connector data source.
    /// </summary>
    public class Category
    {
        public long Id { get; set; }

        public string Name { get; set; }
    }
}
