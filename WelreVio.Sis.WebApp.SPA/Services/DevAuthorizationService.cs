/*
 * Approves every authorization request. Both overloads return success without reading the user,
 * resource, requirements or policy name, so no policy's requirements are evaluated here.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;

namespace WelreVio.Sis.WebApp.SPA.Services;

public class DevAuthorizationService : IAuthorizationService
{
    public async Task<AuthorizationResult> AuthorizeAsync(ClaimsPrincipal user, object? resource, IEnumerable<IAuthorizationRequirement> requirements)
    {
        return await Task.FromResult(AuthorizationResult.Success());
    }

    public async Task<AuthorizationResult> AuthorizeAsync(ClaimsPrincipal user, object? resource, string policyName)
    {
        return await Task.FromResult(AuthorizationResult.Success());
    }
}
