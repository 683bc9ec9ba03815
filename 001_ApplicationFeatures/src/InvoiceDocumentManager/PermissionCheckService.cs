/*
 * Decides whether a user may add, edit or delete for a permission entry named by latinName. Each
 * public method passes one flag selector to HasPermissionAsync. That method resolves the user's
 * group, loads the group's permissions from ISecurityService and reads the chosen flag from the
 * matching entry.
 */
using Application.Common.Services.IdentityManager;
using Application.Common.Services.InvoiceDocumentManager;
using Application.Common.Services.SecurityManager;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Application.Features.InvoiceDocumentManager;

public class PermissionCheckService : IPermissionCheckService
{
    private readonly IUserGroupResolverService _userGroupResolverService;
    private readonly ISecurityService _securityService;
    public PermissionCheckService(
        IUserGroupResolverService userGroupResolverService,
        ISecurityService securityService)
    {
        _userGroupResolverService = userGroupResolverService;
        _securityService = securityService;
    }
    public Task<bool> HasAddPermissionAsync(string latinName, int userId)
        => HasPermissionAsync(latinName, userId, p => p.AddState);

    public Task<bool> HasEditPermissionAsync(string latinName, int userId)
        => HasPermissionAsync(latinName, userId, p => p.EditState);

    public Task<bool> HasDeletePermissionAsync(string latinName, int userId)
        => HasPermissionAsync(latinName, userId, p => p.DeleteState);

    private async Task<bool> HasPermissionAsync(
        string latinName,
        int userId,
        Func<Common.Models.Security.UserPermissionItemDto, bool> stateSelector)
    {
        var userGroupId = await _userGroupResolverService.GetUserGroupIdAsync(userId);
        // A user with no resolved group is denied before any permission lookup is made.
        if (userGroupId is null)
            return false;

        var permissions = await _securityService.GetUserPermissionsAsync(userGroupId.Value);
        // Matching uses C# string equality, which is exact and case-sensitive; when several
        // entries share the name, only the first counts.
        var permission = permissions.FirstOrDefault(p => p.LatinName == latinName);

        // A missing entry means denial; otherwise the answer is the value of the selected
        // AddState, EditState or DeleteState flag.
        return permission is not null && stateSelector(permission);
    }
}
