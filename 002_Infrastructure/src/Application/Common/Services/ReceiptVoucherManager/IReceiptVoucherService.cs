/*
 * Lookups and submit for the receipt-voucher screen: accounts, bank accounts, bank names, the next
 * receipt number as an int, the user's default-account status, and a submission wrapped in
 * OperationResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.Common.Models;

namespace Application.Common.Services.ReceiptVoucherManager
{
    public interface IReceiptVoucherService
    {
        Task<List<AccountListItemDto>> GetAccountsAsync(int currentUserId);
        Task<List<BankAccountListItemDto>> GetBankAccountsAsync();
        Task<List<BankNameListItemDto>> GetBankNamesAsync();
        Task<int> GetNextReceiptNumberAsync();
        Task<DefaultAccountsStatusDto> GetDefaultAccountsStatusAsync(int currentUserId);
        Task<OperationResult<ReceiptVoucherSubmitResultDto>> SubmitAsync(SubmitReceiptVoucherRequest request, int currentUserId);
    }
}
