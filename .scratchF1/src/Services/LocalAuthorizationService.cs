using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authorization.Infrastructure;

namespace WelreVio.Sis.WebApp.SPA.Services;

public class LocalAuthorizationService : IAuthorizationService
{
    public Task<AuthorizationResult> AuthorizeAsync(ClaimsPrincipal user, object? resource, IEnumerable<IAuthorizationRequirement> requirements)
    {
        var context = new AuthorizationHandlerContext(requirements, user, resource);

        foreach (var requirement in requirements)
        {
            // Only the anonymous-deny requirement is actually evaluated; every other requirement,
            // including claim requirements, is marked as succeeded.
            if (requirement is DenyAnonymousAuthorizationRequirement && !user.Identity!.IsAuthenticated)
            {
                // Fail() makes HasSucceeded false even if other requirements succeed.
                context.Fail();
            }
            else
            {
                context.Succeed(requirement);
            }
        }
        // An empty requirement list leaves the context not succeeded, so the result is Failed.
        return Task.FromResult(context.HasSucceeded ? AuthorizationResult.Success() : AuthorizationResult.Failed());
    }

    public Task<AuthorizationResult> AuthorizeAsync(ClaimsPrincipal user, object? resource, string policyName)
    {
        // This builds the same claim-per-name policy as LocalAuthorizationPolicyProvider, but it
        // still passes because claim requirements are not checked.
        var policy = new AuthorizationPolicyBuilder().RequireClaim(policyName).Build();
        return AuthorizeAsync(user, resource, policy.Requirements);
    }
}
