/*
 * Looks up a user's group ID by reading the UserGroupID of the AppUser row with the given ID
 * through the query context.
 */
using Application.Common.Services.IdentityManager;
using Domain.Entities;
using Infrastructure.DataAccessManager.EFCore.Contexts;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Application.Features.IdentityManager;

public class UserGroupResolverService : IUserGroupResolverService
{
    private readonly IQueryContext _context;
    public UserGroupResolverService(IQueryContext context)
    {
        _context = context;
    }
    /// <summary>
    /// When no user matches, FirstOrDefaultAsync yields the default of the selected UserGroupID
    /// type.
    /// </summary>
    public async Task<int?> GetUserGroupIdAsync(int userId)
        => await _context.Set<AppUser>()
            .Where(u => u.ID == userId)
            .Select(u => u.UserGroupID)
            .FirstOrDefaultAsync();
}
