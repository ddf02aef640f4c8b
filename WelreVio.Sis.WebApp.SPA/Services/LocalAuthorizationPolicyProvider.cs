/*
 * The default policy only requires an authenticated user, and there is no fallback policy. Each
 * named policy requires a claim whose type is the policy name, with any value accepted.
 */
using Microsoft.AspNetCore.Authorization;

namespace WelreVio.Sis.WebApp.SPA.Services;

public class LocalAuthorizationPolicyProvider : IAuthorizationPolicyProvider
{
    public Task<AuthorizationPolicy> GetDefaultPolicyAsync()
    {
        return Task.FromResult(new AuthorizationPolicyBuilder().RequireAuthenticatedUser().Build());
    }

    public Task<AuthorizationPolicy?> GetFallbackPolicyAsync()
    {
        return Task.FromResult<AuthorizationPolicy?>(null);
    }

    public Task<AuthorizationPolicy?> GetPolicyAsync(string policyName)
    {
        return Task.FromResult<AuthorizationPolicy?>(new AuthorizationPolicyBuilder().RequireClaim(policyName).Build());
    }
}
