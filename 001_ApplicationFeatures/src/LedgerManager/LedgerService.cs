/*
 * Reads accounting data for a ledger screen through the EF Core DataContext. Financial years and
 * single accounts come from LINQ queries, while the account list and the per-account ledger rows
 * come from stored procedures run on the context's own SqlConnection. Both stored-procedure
 * methods open that connection only if it was closed, and close it again only in that case, so a
 * connection the caller already opened stays open. GetAccountsAsync first resolves the user's
 * group and returns an empty list when there is none. GetLedgerDetailAsync reads every column into
 * dictionaries, lifts out the carried-forward balance row, and maps the remaining rows using
 * fallback column names.
 */
using Application.Common.Enums;
using Application.Common.Models;
using Application.Common.Services.LedgerManager;
using Infrastructure.DataAccessManager.EFCore.Contexts;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace Application.Features.LedgerManager;

/// <summary>
/// کوئری دفتر حساب تفصیلی: HesabView و SP _Select_rizHesab2
/// </summary>
public class LedgerService : ILedgerService
{
    /// <summary>
    /// Shared by every method; the raw ADO.NET methods borrow its connection instead of creating
    /// their own.
    /// </summary>
    private readonly DataContext _context;

    public LedgerService(DataContext context)
    {
        _context = context;
    }

    /// <summary>لیست سال‌های مالی برای دراپ‌داون.</summary>
    public async Task<List<FinancialYearItemDto>> GetFinancialYearsAsync()
    {
        // Sorts newest TitleDate first, turns null start and end dates into empty strings, and
        // casts the stored integer State to the enum.
        return await _context.FinancialYear
            .OrderByDescending(x => x.TitleDate)
            .Select(x => new FinancialYearItemDto
            {
                Id = x.ID,
                TitleDate = x.TitleDate,
                StartDate = x.StartDate ?? "",
                EndDate = x.EndDate ?? "",
                State = (FinancialYearState)x.State
            })
            .ToListAsync();
    }

    /// <summary>یافتن حساب با شناسه از نمای HesabView.</summary>
    public async Task<AccountItemDto?> GetAccountAsync(int accountId)
    {
        // Yields null when no HesabView row has the given ID.
        return await _context.Set<Domain.Entities.HesabView>()
            .Where(x => x.ID == accountId)
            .Select(x => new AccountItemDto { ID = x.ID, Code = x.Code, FullName = x.FullName })
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// لیست حساب‌های تفصیلی از HesabView: ابتدا UserGroupID از Users، سپس dbo._Select_HesabView با پارامترهای استاندارد.
    /// </summary>
    public async Task<List<AccountListItemDto>> GetAccountsAsync(int currentUserId)
    {
        var rows = new List<AccountListItemDto>();
        // The cast requires the context to be configured with the SQL Server provider.
        var conn = (SqlConnection)_context.Database.GetDbConnection();
        // Records whether this method opened the connection, so the outer finally closes only what
        // this method opened.
        var shouldClose = conn.State != ConnectionState.Open;
        if (shouldClose)
            await conn.OpenAsync();
        try
        {
            const string getUserGroupSql = "SELECT UserGroupID FROM dbo.Users WHERE ID = @UserId";
            int? userGroupId;
            using (var userCmd = new SqlCommand(getUserGroupSql, conn))
            {
                userCmd.CommandTimeout = 30;
                userCmd.Parameters.Add("@UserId", SqlDbType.Int).Value = currentUserId;
                var raw = await userCmd.ExecuteScalarAsync();
                // ExecuteScalarAsync gives null when no user row matches and DBNull when
                // UserGroupID is null; both cases become null here.
                userGroupId = raw != null && raw != DBNull.Value ? Convert.ToInt32(raw) : null;
            }

            // An unknown user, or a user without a group, gets an empty list and the procedure is
            // never called.
            if (userGroupId == null)
                return rows;

            using var cmd = new SqlCommand("dbo._Select_HesabView", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 30;
            cmd.Parameters.Add("@UserGroup", SqlDbType.Int).Value = userGroupId.Value;
            // Every call sends blank name and code filters, IsVisible true and TypeID -1.
            cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 200).Value = "";
            cmd.Parameters.Add("@Code", SqlDbType.NVarChar, 50).Value = "";
            cmd.Parameters.Add("@IsVisible", SqlDbType.Bit).Value = true;
            cmd.Parameters.Add("@TypeID", SqlDbType.Int).Value = -1;
            var reader = await cmd.ExecuteReaderAsync();
            try
            {
                // Finds a column by name, ignoring case, and returns -1 when it is absent. Each
                // field below then falls back to 0 or "" instead of throwing when the result set
                // lacks that column.
                int GetOrdinal(string name)
                {
                    for (var i = 0; i < reader.FieldCount; i++)
                        if (string.Equals(reader.GetName(i), name, StringComparison.OrdinalIgnoreCase))
                            return i;
                    return -1;
                }

                var idOrdinal = GetOrdinal("ID");
                var codeOrdinal = GetOrdinal("Code");
                var nameOrdinal = GetOrdinal("FullName");
                var kolTitleOrdinal = GetOrdinal("HesabKolTitle");
                var kolFatherTitleOrdinal = GetOrdinal("HesabKolFatherTitle");
                while (await reader.ReadAsync())
                {
                    // Code and the two title columns go through GetValue().ToString(), so they
                    // accept any column type. FullName uses GetString and needs a string column.
                    // ID is read with GetInt32 without a DBNull check.
                    rows.Add(new AccountListItemDto
                    {
                        Id = idOrdinal >= 0 ? reader.GetInt32(idOrdinal) : 0,
                        AccountCode = codeOrdinal >= 0 && !reader.IsDBNull(codeOrdinal) ? reader.GetValue(codeOrdinal)?.ToString() ?? "" : "",
                        AccountName = nameOrdinal >= 0 && !reader.IsDBNull(nameOrdinal) ? reader.GetString(nameOrdinal) : "",
                        GeneralAccount = kolTitleOrdinal >= 0 && !reader.IsDBNull(kolTitleOrdinal) ? reader.GetValue(kolTitleOrdinal)?.ToString() ?? "" : "",
                        SubAccount = kolFatherTitleOrdinal >= 0 && !reader.IsDBNull(kolFatherTitleOrdinal) ? reader.GetValue(kolFatherTitleOrdinal)?.ToString() ?? "" : ""
                    });
                }
            }
            finally
            {
                // Disposes the reader before the outer finally closes the connection.
                reader?.Dispose();
            }
        }
        finally
        {
            if (shouldClose)
                await conn.CloseAsync();
        }
        return rows;
    }

    /// <summary>
    /// Checks only the shape of four, two and two digits separated by slashes, such as
    /// "1402/07/15". It does not check that month or day values are in range.
    /// </summary>
    private static readonly Regex JalaliDateRegex = new(@"^\d{4}/\d{2}/\d{2}$", RegexOptions.Compiled);

    /// <summary>
    /// گزارش دفتر تفصیلی از SP _Select_rizHesab2 با پارامترهای استاندارد و مانده از قبل از ردیف «مانده از قبل».
    /// </summary>
    public async Task<LedgerDetailResultDto> GetLedgerDetailAsync(int accountId, int? financialYearId, string? dateFrom, string? dateTo)
    {
        // An empty date, or one that does not match the pattern, becomes null and is later sent as
        // DBNull.
        var fDate = !string.IsNullOrEmpty(dateFrom) && JalaliDateRegex.IsMatch(dateFrom) ? dateFrom : null;
        var lDate = !string.IsNullOrEmpty(dateTo) && JalaliDateRegex.IsMatch(dateTo) ? dateTo : null;
        var where = "1=1";
        // The RDate range is added to @Where only when both dates are valid. For example, dateFrom
        // "1402/01/01" with an empty dateTo leaves where as "1=1", sets FDate and sends LDate as
        // DBNull.
        if (fDate != null && lDate != null)
            where = $"RDate >= '{fDate}' and RDate <= '{lDate}'";
        // The year id is sent as text for @FinancialYearList, or as an empty string when no year
        // is given.
        var financialYearList = financialYearId.HasValue ? financialYearId.Value.ToString() : "";

        var results = new List<Dictionary<string, object?>>();
        var conn = (SqlConnection)_context.Database.GetDbConnection();
        var shouldClose = conn.State != ConnectionState.Open;
        if (shouldClose)
            await conn.OpenAsync();
        try
        {
            using var cmd = new SqlCommand("[dbo].[_Select_rizHesab2]", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 60;
            cmd.Parameters.AddWithValue("@Where", where);
            cmd.Parameters.AddWithValue("@OrderBy", "");
            cmd.Parameters.AddWithValue("@FDate", fDate ?? (object)DBNull.Value);
            cmd.Parameters.AddWithValue("@LDate", lDate ?? (object)DBNull.Value);
            cmd.Parameters.AddWithValue("@FinantionalYearId", financialYearId ?? (object)DBNull.Value);
            cmd.Parameters.AddWithValue("@Path", (object)DBNull.Value);
            cmd.Parameters.AddWithValue("@FinancialYearList", financialYearList);
            cmd.Parameters.AddWithValue("@HesabId", accountId);
            cmd.Parameters.Add(new SqlParameter("@res", SqlDbType.Int) { Direction = ParameterDirection.Output });

            using var reader = await cmd.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                // Each row becomes a dictionary keyed by column name, with DBNull stored as null.
                // If two columns share a name, the later one overwrites the earlier.
                var row = new Dictionary<string, object?>();
                for (var i = 0; i < reader.FieldCount; i++)
                {
                    var name = reader.GetName(i);
                    row[name] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                }
                results.Add(row);
            }
        }
        finally
        {
            if (shouldClose)
                await conn.CloseAsync();
        }
        // Stays 0 when no carried-forward row exists.
        object? previousBalance = 0;
        // Matches the first row whose AccDesc is exactly the carried-forward text. A non-string or
        // missing AccDesc never matches.
        var previousBalanceRow = results.FirstOrDefault(r =>
            (r.TryGetValue("AccDesc", out var desc) ? desc as string : null) == "مانده از قبل");
        if (previousBalanceRow != null)
        {
            // Its Man value becomes PreviousBalance, which is 0 when the column is absent but null
            // when Man was a database null. The row is then removed so it does not appear among
            // the ledger items.
            previousBalance = previousBalanceRow.TryGetValue("Man", out var man) ? man : 0;
            results.Remove(previousBalanceRow);
        }

        // Each field tries a preferred column, then a fallback through ??. Because database nulls
        // were stored as null, a null preferred value also falls through; for example, a null
        // RNumberFinal yields RNumber. Absent columns give null.
        var data = results.Select(r => new LedgerDetailItemDto
        {
            DocumentNo = r.GetValueOrDefault("RNumberFinal") ?? r.GetValueOrDefault("RNumber"),
            Date = r.GetValueOrDefault("Date") ?? r.GetValueOrDefault("RDate"),
            Description = r.GetValueOrDefault("Description") ?? r.GetValueOrDefault("DescDocumen"),
            Debit = r.GetValueOrDefault("PriceBedehkar"),
            Credit = r.GetValueOrDefault("PriceBestankar"),
            Type = r.GetValueOrDefault("T"),
            Balance = r.GetValueOrDefault("Mandah") ?? r.GetValueOrDefault("Man"),
            Notes = r.GetValueOrDefault("TafsiliName")
        }).ToList();

        // Field values stay raw objects that keep their database types.
        return new LedgerDetailResultDto { Data = data, PreviousBalance = previousBalance };
    }
}
