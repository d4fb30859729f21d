/*
 * Wraps the user REST client so that every returned user takes the selected profile's replacement
 * first name, last name and login name, with AdditionalData cleared. This covers users from full
 * lists, by id, by id list, by time interval, and the current user. Each override awaits the base
 * method and maps the results through TransformUser or TransformMyUser, which change the returned
 * objects in place. SelectProfile must have run, and the profile needs AnonymizedUser set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Caltevia.Velsatro.DataClient.AccessContracts;
using Caltevia.Velsatro.DataClient.RESTAccess.Services;
using Caltevia.Velsatro.DataClient.Shared.Contract;
using Caltevia.Velsatro.DataClient.Shared.Model;
using Caltevia.Velsatro.DataClient.Shared.Model.Principal;

namespace caltevia.velsatro.DataClient.CommandLine.Branding;

internal class BrandingsUserMutatorRestClient : UserRestClient
{
    public BrandingsUserMutatorRestClient(IRestClientAccessor restClientAccessor, IManifestConfigurationProvider manifestConfigurationProvider) : base(restClientAccessor, manifestConfigurationProvider)
    {
    }

    public override async Task<List<User>> GetAllUsersAsync()
    {
        return (await base.GetAllUsersAsync()).Select(TransformUser).ToList();
    }

    public override async Task<List<MyUser>> GetMyUserAsync()
    {
        // The current-user call returns a list of MyUser, so it goes through the MyUser transform.
        return (await base.GetMyUserAsync()).Select(TransformMyUser).ToList();
    }

    public override async Task<User> GetUserByIdAsync(Guid userId)
    {
        var user = await base.GetUserByIdAsync(userId);

        // TransformUser dereferences its argument, so this path expects a user back from the base
        // call.
        return TransformUser(user);
    }

    public override async Task<List<User>> GetUserByTimeInterval(DateTime from, DateTime to)
    {
        return (await base.GetUserByTimeInterval(from, to)).Select(TransformUser).ToList();
    }

    public override async Task<IEnumerable<User>> GetUsersByIdsAsync(IEnumerable<Guid> ids)
    {
        return (await base.GetUsersByIdsAsync(ids)).Select(TransformUser).ToList();
    }

    /// <summary>
    /// Every user receives the same values, so afterwards all users share one name and one login
    /// name. Fields other than the four set here keep what was sent.
    /// </summary>
    private User TransformUser(User user)
    {
        user.FirstName = BrandingConfiguration.CurrentProfile.AnonymizedUser.FirstName;
        user.LastName = BrandingConfiguration.CurrentProfile.AnonymizedUser.LastName;
        user.AdditionalData = null;
        user.LoginName = BrandingConfiguration.CurrentProfile.AnonymizedUser.LoginName;

        return user;
    }

    /// <summary>
    /// Mirrors TransformUser for MyUser. A field changed in one must be changed in the other to
    /// keep both paths alike.
    /// </summary>
    private MyUser TransformMyUser(MyUser user)
    {
        user.FirstName = BrandingConfiguration.CurrentProfile.AnonymizedUser.FirstName;
        user.LastName = BrandingConfiguration.CurrentProfile.AnonymizedUser.LastName;
        user.AdditionalData = null;
        user.LoginName = BrandingConfiguration.CurrentProfile.AnonymizedUser.LoginName;

        return user;
    }
}
