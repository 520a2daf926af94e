/*
 * Field keys that the adapters use to find a member's identifier.
 */
namespace Episerver.Marketing.Connector.Delivra
{
    public static class MemberFields
    {
        public const string MemberId = "MemberID";
        public const string EmailAddress = "EmailAddress";
    }
}
