namespace Episerver.Marketing.Connector.Delivra.Models
{
    /// <summary>
    /// A member field as the service describes it.
    /// </summary>
    public class MemberField
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public bool IsVisible { get; set; }
    }
}
