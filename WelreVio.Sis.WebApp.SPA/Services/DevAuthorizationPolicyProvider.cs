/*
 * Builds authorization policies without consulting any stored configuration. The default policy
 * holds one OperationAuthorizationRequirement named "dev", and there is no fallback policy. Every
 * policy name yields a new policy with the same single always-true assertion.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authorization.Infrastructure;

namespace WelreVio.Sis.WebApp.SPA.Services;

public class DevAuthorizationPolicyProvider : IAuthorizationPolicyProvider
{
    public async Task<AuthorizationPolicy> GetDefaultPolicyAsync()
    {
        var requirement = new OperationAuthorizationRequirement
        {
            Name = "dev"
        };

        var requirements = new List<IAuthorizationRequirement>() { requirement };

        // The empty scheme list means the policy names no authentication scheme of its own. A new
        // policy object is built on each call.
        var policy = new AuthorizationPolicy(requirements, new List<string>());

        return await Task.FromResult(policy);
    }

    public async Task<AuthorizationPolicy> GetFallbackPolicyAsync()
    {
        // No fallback policy is used.
        return await Task.FromResult<AuthorizationPolicy>(null!);
    }

    public async Task<AuthorizationPolicy> GetPolicyAsync(string policyName)
    {
        // Every policy name resolves to the same policy, whose only requirement always succeeds.
        return await Task.FromResult(new AuthorizationPolicy(new List<IAuthorizationRequirement>() { new AssertionRequirement(_ => true) }, new List<string>()));
    }
}
