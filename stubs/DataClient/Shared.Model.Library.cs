// Stand-in for the data-sync host's library models, not the real library.
using System.Collections.Generic;
using caltevia.velsatro.DataClient.Common.Model;
using Caltevia.Velsatro.DataClient.Shared.Enums.Library;

namespace Caltevia.Velsatro.DataClient.Shared.Model.Library;

public class Folder
{
    public PrefixId Id { get; set; }
    public PrefixId ParentId { get; set; }
    public string Name { get; set; }
    public SyncBinaryDataMode SyncBinaryData { get; set; }
    public List<string> ProductIds { get; set; } = [];
    public SpecialFolderType SpecialFolderType { get; set; }
    public bool HasCorporateDesign { get; set; }
    public List<PresentationElement> Presentations { get; set; } = [];
}

public class PresentationElement
{
    public string Id { get; set; }
    public string Name { get; set; }

    /// <summary>
    /// Relative to the sync directory, once the file is synced.
    /// </summary>
    public string FilePath { get; set; }
}
