// Stand-in for the data-sync host's id type, not the real library.
namespace caltevia.velsatro.DataClient.Common.Model;

public record PrefixId(string Prefix, string Id);
