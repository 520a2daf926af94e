/*
 * Declares asynchronous Delivra data access for categories, member fields and members, with each
 * call scoped by an instance identifier.
 */
using Episerver.Marketing.Connector.Delivra.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Episerver.Marketing.Connector.Delivra.Repositories
{
    public interface IDelivraRepository
    {
        Task<IEnumerable<Category>> GetCategoriesAsync(Guid instanceId);

        Task<IEnumerable<MemberField>> GetMemberFieldsAsync(Guid instanceId);

        /// <summary>
        /// The member is written within the given category, and the call returns a Member.
        /// </summary>
        Task<Member> UpsertMemberAsync(Guid instanceId, long categoryId, Member member);

        Task<Member> GetMemberAsync(Guid instanceId, long memberId);

        Task<bool> IsMemberInCategoryAsync(Guid instanceId, long memberId, long categoryId);

        /// <summary>
        /// This is the only call that takes account credentials instead of an instance identifier.
        /// </summary>
        Task<bool> ValidateCredentialsAsync(string accountName, string userName, string password);
    }
}
