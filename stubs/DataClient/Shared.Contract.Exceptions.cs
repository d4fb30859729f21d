// Stand-in for the data-sync host's exception contract, not the real library.
namespace Caltevia.Velsatro.DataClient.Shared.Contract.Exceptions;

public interface IExceptionTransformer
{
}

public class ExceptionTransformer : IExceptionTransformer
{
}
