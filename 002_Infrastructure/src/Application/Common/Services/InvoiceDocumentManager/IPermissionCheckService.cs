/*
 * Yes/no checks of add, edit and delete rights for an item named by latinName and a numeric user
 * id.
 */
using System.Threading.Tasks;

namespace Application.Common.Services.InvoiceDocumentManager
{
    public interface IPermissionCheckService
    {
        Task<bool> HasAddPermissionAsync(string latinName, int userId);
        Task<bool> HasEditPermissionAsync(string latinName, int userId);
        Task<bool> HasDeletePermissionAsync(string latinName, int userId);
    }
}
