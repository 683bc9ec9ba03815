/*
 * Identity user with first and last names added, stored in AspNetUsers.
 */
using Microsoft.AspNetCore.Identity;

namespace Infrastructure.SecurityManager.AspNetIdentity
{
    public class ApplicationUser : IdentityUser
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
