// Stand-in for the data-sync host's loader, not the real library: it registers the stand-in
// services in an Autofac container, then the caller's registrations over them.
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;
using Autofac;
using AutoMapper;
using caltevia.Common.Core.Logging;
using caltevia.Common.Logging.NLog;
using Caltevia.Velsatro.DataClient.RESTAccess.Token;
using Caltevia.Velsatro.DataClient.Shared.Contract;
using Caltevia.Velsatro.DataClient.Sync.Token;

namespace Caltevia.Velsatro.DataClient.Sync;

public class LoaderStartupOptions
{
    public bool UseUi { get; set; }
    public bool UseMigrations { get; set; }
    public bool UseInteractiveStartupErrors { get; set; }
    public bool UseLocalDataService { get; set; }
    public bool UseScheduler { get; set; }
    public bool UseUploads { get; set; }
    public bool WaitForAsynchronousStartupTasks { get; set; }
    public Action<ContainerBuilder> AdditionalPopulateContainerAction { get; set; }
    public bool IgnoreMissingConfigFile { get; set; }
    public bool SkipInitialManifestProcessing { get; set; }
    public bool InitializePlugins { get; set; }
}

public class Loader
{
    private FileStream _singleInstanceLock;

    /// <summary>
    /// The container of the last Initialize; it stays usable after Shutdown.
    /// </summary>
    public IContainer ComponentContainer { get; private set; }

    public void PreInitialize()
    {
    }

    public Task<bool> AcquireSingleInstanceLock()
    {
        try
        {
            _singleInstanceLock ??= new FileStream(Path.Combine(Path.GetTempPath(), "velsatro-sync.lock"),
                FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            return Task.FromResult(true);
        }
        catch (IOException)
        {
            return Task.FromResult(false);
        }
    }

    public Task Initialize(LoaderStartupOptions options)
    {
        var builder = new ContainerBuilder();
        builder.RegisterAssemblyTypes(typeof(Loader).Assembly)
            .Where(t => t != typeof(ForeignIdTokenService))
            .AsImplementedInterfaces()
            .SingleInstance();
        builder.RegisterType<ForeignIdTokenService>().Keyed<ITokenService>(TokenRequestType.ForeignId);
        builder.RegisterInstance(new NLogWrapper(typeof(Loader).FullName)).As<ILogWrapper>();
        builder.RegisterInstance(new FileSystem()).As<IFileSystem>();
        builder.RegisterInstance(new MapperConfiguration(_ => { }).CreateMapper()).As<IMapper>();
        options.AdditionalPopulateContainerAction?.Invoke(builder);
        ComponentContainer = builder.Build();
        return Task.CompletedTask;
    }

    public Task Start(LoaderStartupOptions options)
    {
        var syncDirectory = ComponentContainer.Resolve<IServiceConfiguration>().ActiveServerSyncDirectory;
        if (syncDirectory != null)
        {
            Directory.CreateDirectory(syncDirectory);
        }

        return Task.CompletedTask;
    }

    public void Shutdown()
    {
        _singleInstanceLock?.Dispose();
        _singleInstanceLock = null;
    }
}
