// Stand-in for the data-sync host's application info, not the real library.
using System;
using System.IO;
using System.IO.Abstractions;
using caltevia.velsatro.DataClient.Common.Contracts;

namespace caltevia.velsatro.DataClient.Common.Info;

public class ApplicationInfo : IApplicationInfo
{
    public ApplicationInfo(IFileSystem fileSystem, IRegistryAccessor registryAccessor, IApplicationPathProvider applicationPathProvider)
    {
    }

    public virtual string GetApplicationDataPath(bool machineWideApplicationDataPath) => Path.Combine(
        Environment.GetFolderPath(machineWideApplicationDataPath
            ? Environment.SpecialFolder.CommonApplicationData
            : Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
        "velsatro");
}
