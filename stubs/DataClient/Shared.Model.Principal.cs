// Stand-in for the data-sync host's user models, not the real library.
using System;

namespace Caltevia.Velsatro.DataClient.Shared.Model.Principal;

public class User
{
    public Guid Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string LoginName { get; set; }
    public string AdditionalData { get; set; }
    public DateTime ModifiedAt { get; set; }
}

public class MyUser : User
{
}
