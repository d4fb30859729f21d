/*
 * Returns all settings, either from the local settings repository or from the settings REST
 * client. Both are resolved from the loader's component container at the time of the call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Autofac;

using caltevia.velsatro.DataClient.AccessContracts.Rest;
using Caltevia.Velsatro.DataClient.AccessContracts.LocalRepositories;
using Caltevia.Velsatro.DataClient.Shared.Model;
using Caltevia.Velsatro.DataClient.Sync;

namespace caltevia.velsatro.DataClient.CommandLine.Helpers;

/// <summary>
/// Reads the settings that the last sync stored (Local) or asks the server for them (Remote).
/// </summary>
internal class SettingsReader
{
    private readonly Loader _loader;

    public SettingsReader(CliSyncOptions options, Loader loader)
    {
        _loader = loader;
    }

    public async Task<IEnumerable<Setting>> GetAllSettings(SettingsSource source)
    {
        switch (source)
        {
            case SettingsSource.Local:
                // The local read is synchronous, and its result is returned directly from the
                // async method.
                return _loader.ComponentContainer.Resolve<ISettingsLocalRepository>().GetAll();
            case SettingsSource.Remote:
                return await _loader.ComponentContainer.Resolve<ISettingsRestClient>().GetAllSettings();
            default:
                // Any value outside the two cases, such as an integer cast to the enum, throws.
                throw new ArgumentOutOfRangeException(nameof(source));
        }
    }
}
