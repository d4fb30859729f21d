// Stand-in for the data-sync host's local database: one JSON file a type in the active sync directory.
using System.Collections.Generic;
using System.IO;
using Caltevia.Velsatro.DataClient.Shared.Contract;
using Caltevia.Velsatro.DataClient.Shared.Enums;
using Caltevia.Velsatro.DataClient.Shared.Model;
using Caltevia.Velsatro.DataClient.Shared.Model.Library;
using Newtonsoft.Json;

namespace Caltevia.Velsatro.DataClient.AccessContracts.LocalRepositories;

public interface ILocalRepository<T>
{
    IEnumerable<T> GetAll();
    void SaveAll(IEnumerable<T> items);
}

public interface IElementLocalRepository : ILocalRepository<PresentationElement>
{
}

public interface IPresentationElementLocalRepository : ILocalRepository<PresentationElement>
{
}

public interface IFolderLocalRepository : ILocalRepository<Folder>
{
}

public interface ISettingsLocalRepository : ILocalRepository<Setting>
{
}

public class JsonFileRepository<T> : ILocalRepository<T>
{
    private readonly IServiceConfiguration _serviceConfiguration;

    public JsonFileRepository(IServiceConfiguration serviceConfiguration)
    {
        _serviceConfiguration = serviceConfiguration;
    }

    private string FilePath => Path.Combine(_serviceConfiguration.ActiveServerSyncDirectory, typeof(T).Name + ".json");

    public IEnumerable<T> GetAll() =>
        File.Exists(FilePath) ? JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(FilePath)) : [];

    public void SaveAll(IEnumerable<T> items) =>
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(items, Formatting.Indented));
}

/// <summary>
/// The stored elements are the presentations.
/// </summary>
public class PresentationElementLocalRepository : JsonFileRepository<PresentationElement>, IElementLocalRepository, IPresentationElementLocalRepository
{
    public PresentationElementLocalRepository(IServiceConfiguration serviceConfiguration, DbFileProviderType providerType = DbFileProviderType.LiteDb)
        : base(serviceConfiguration)
    {
    }
}

public class FolderLocalRepository : JsonFileRepository<Folder>, IFolderLocalRepository
{
    public FolderLocalRepository(IServiceConfiguration serviceConfiguration, DbFileProviderType providerType = DbFileProviderType.LiteDb)
        : base(serviceConfiguration)
    {
    }
}

public class SettingsLocalRepository : JsonFileRepository<Setting>, ISettingsLocalRepository
{
    public SettingsLocalRepository(IServiceConfiguration serviceConfiguration, DbFileProviderType providerType = DbFileProviderType.LiteDb)
        : base(serviceConfiguration)
    {
    }
}
