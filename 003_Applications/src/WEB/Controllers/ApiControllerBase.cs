using System.Security.Claims;
using Application.Common.Models;
using Infrastructure.SecurityManager.AspNetIdentity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Valbero.WINTAP.Web.Controllers;

/// <summary>
/// A signed-in API controller: the caller's user id is the decrypted name-identifier claim.
/// </summary>
[ApiController]
[Authorize]
[Route("api/[controller]")]
public abstract class ApiControllerBase : ControllerBase
{
    protected int CurrentUserId => Convert.ToInt32(Security.DecryptString(User.FindFirstValue(ClaimTypes.NameIdentifier)!));

    /// <summary>
    /// An operation result answers with its own status code.
    /// </summary>
    protected IActionResult Answer<T>(OperationResult<T> result) => StatusCode(result.StatusCode, result);
}
