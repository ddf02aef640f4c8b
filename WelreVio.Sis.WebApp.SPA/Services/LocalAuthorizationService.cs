/*
 * Checks requirements inline instead of through registered authorization handlers. Each outcome is
 * recorded on an AuthorizationHandlerContext, whose HasSucceeded decides the result. The
 * policy-name overload builds its requirements and passes them to the first overload.
 */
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
            // Anonymous-deny and claim requirements are evaluated; every other requirement
            // is marked as succeeded.
            if (requirement is DenyAnonymousAuthorizationRequirement && !user.Identity!.IsAuthenticated)
            {
                // Once Fail is called, HasSucceeded stays false, so one failing requirement fails
                // the whole check even if the others succeed.
                context.Fail();
            }
            else if (requirement is ClaimsAuthorizationRequirement claimRequirement
                && !user.Claims.Any(c => string.Equals(c.Type, claimRequirement.ClaimType, StringComparison.OrdinalIgnoreCase)
                    && (claimRequirement.AllowedValues == null || !claimRequirement.AllowedValues.Any() || claimRequirement.AllowedValues.Contains(c.Value))))
            {
                // The claim type is matched ignoring case, while values must match exactly. For
                // example, type "Admin" with no allowed values passes for a claim "admin" with any
                // value.
                context.Fail();
            }
            else
            {
                context.Succeed(requirement);
            }
        }
        // An empty requirement list never calls Succeed, so HasSucceeded is false and the result
        // is Failed.
        return Task.FromResult(context.HasSucceeded ? AuthorizationResult.Success() : AuthorizationResult.Failed());
    }

    public Task<AuthorizationResult> AuthorizeAsync(ClaimsPrincipal user, object? resource, string policyName)
    {
        // This builds the same claim-per-name policy as LocalAuthorizationPolicyProvider, and it
        // also requires an authenticated user.
        var policy = new AuthorizationPolicyBuilder().RequireAuthenticatedUser().RequireClaim(policyName).Build();
        return AuthorizeAsync(user, resource, policy.Requirements);
    }
}
