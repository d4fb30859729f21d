// Stand-in for the data-sync host's thumbnail cache, not the real library.
using System.Collections.Generic;

namespace Caltevia.Velsatro.DataClient.AccessContracts.Caches;

public interface IThumbnailsCache
{
    bool Contains(string elementId);
    void Add(string elementId);
}

public class ThumbnailsCache : IThumbnailsCache
{
    private readonly HashSet<string> _elementIds = [];

    public bool Contains(string elementId) => _elementIds.Contains(elementId);

    public void Add(string elementId) => _elementIds.Add(elementId);
}
