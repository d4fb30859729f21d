// Stand-in for the data-sync host's helpers, not the real library.
namespace caltevia.Common.Core.Helper;

public interface IStringAnonymizer
{
}

public class StringAnonymizer : IStringAnonymizer
{
}
