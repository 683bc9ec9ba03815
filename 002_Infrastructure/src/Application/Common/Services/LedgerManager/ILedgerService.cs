/*
 * Reads for the ledger page: financial years, one account that may be null, the user's accounts,
 * and ledger rows for an account with an optional year and optional date strings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.Common.Models;

namespace Application.Common.Services.LedgerManager
{
    public interface ILedgerService
    {
        Task<List<FinancialYearItemDto>> GetFinancialYearsAsync();
        Task<AccountItemDto?> GetAccountAsync(int accountId);
        Task<List<AccountListItemDto>> GetAccountsAsync(int currentUserId);
        Task<LedgerDetailResultDto> GetLedgerDetailAsync(int accountId, int? financialYearId, string? dateFrom, string? dateTo);
    }
}
