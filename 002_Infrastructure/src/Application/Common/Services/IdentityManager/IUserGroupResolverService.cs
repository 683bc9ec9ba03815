/*
 * Maps a numeric user id to its user group id, which may be null.
 */
using System.Threading.Tasks;

namespace Application.Common.Services.IdentityManager
{
    public interface IUserGroupResolverService
    {
        Task<int?> GetUserGroupIdAsync(int userId);
    }
}
