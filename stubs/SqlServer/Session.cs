// Stands in for Microsoft SQL Server: a TDS 7.4 front over PostgreSQL for running the project here.
// This file: one client connection — login, batches, RPCs and transactions, each run on its own PostgreSQL connection.
using System.Globalization;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn;

sealed record Settings(int Port, string PgHost, int PgPort, string? PgDatabase, bool Verbose);

sealed record PgParam(string Name, NpgsqlDbType Type, object? Value);

/// <summary>An error to report to the client as an ERROR token.</summary>
sealed class TdsError(int number, string message) : Exception(message)
{
    public int Number => number;
}

sealed class Session(Stream stream, Settings cfg, int id)
{
    const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
    const int More = TdsWriter.DoneMore, Count = TdsWriter.DoneCount, Failed = TdsWriter.DoneError;

    readonly TdsPackets _io = new(stream);
    NpgsqlConnection? _pg;
    bool _inTx, _txFailed;
    long _txId, _txCounter;

    public void Run()
    {
        try
        {
            while (_io.Read() is { } m)
            {
                var w = new TdsWriter { PayloadSize = _io.PacketSize - 8 };
                var close = false;
                var packetSize = 0;
                try
                {
                    if ((m.Status & 0x18) != 0 && _pg != null) Reset((m.Status & 0x08) != 0);
                    switch (m.Type)
                    {
                        case 0x12: PreLogin(w); break;
                        case 0x10: packetSize = Login(m.Data, w); close = packetSize == 0; break;
                        case 0x01: Batch(m.Data, w); break;
                        case 0x03: Rpc(m.Data, w); break;
                        case 0x0E: TransactionManager(m.Data, w); break;
                        // An attention only gets its acknowledging DONE here: no command is
                        // cancelled, because each message is fully answered before the next one is
                        // read.
                        case 0x06: w.Done(Done, TdsWriter.DoneAttn, 0, 0); break;
                        default: throw new TdsError(50000, $"TDS message type {m.Type} is not supported by the stand-in");
                    }
                }
                catch (Exception e) when (e is not IOException)
                {
                    Console.Error.WriteLine($"[{id}] error: {e}");
                    w = new TdsWriter { PayloadSize = _io.PacketSize - 8 };
                    // Errors go out with severity 16 and, unless they are a TdsError, number
                    // 50000, where SQL Server sends the number and severity of the error that
                    // occurred.
                    w.Message(true, e is TdsError te ? te.Number : 50000, 16, e.Message);
                    w.Done(Done, Failed, 0, 0);
                    close = _pg == null || _pg.State != System.Data.ConnectionState.Open;
                }
                var response = w.ToArray();
                _io.Send(0x04, response);
                Log($"sent {response.Length} bytes");
                if (packetSize > 0) _io.PacketSize = packetSize;
                if (close) break;
            }
        }
        catch (IOException) { }
        finally
        {
            _pg?.Dispose();
            stream.Dispose();
            Log("closed");
        }
    }

    void Log(string text)
    {
        if (cfg.Verbose) Console.Error.WriteLine($"[{id}] {text}");
    }

    void PreLogin(TdsWriter w)
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS; offsets and lengths big-endian
        (byte Token, byte[] Data)[] options = [(0, [16, 0, 0x03, 0xE8, 0, 0]), (1, [2]), (2, [0]), (3, []), (4, [0])];
        var offset = options.Length * 5 + 1;
        foreach (var (token, data) in options)
        {
            w.U8(token); w.U8((byte)(offset >> 8)); w.U8((byte)offset); w.U8(0); w.U8((byte)data.Length);
            offset += data.Length;
        }
        w.U8(0xFF);
        foreach (var (_, data) in options) w.Bytes(data);
    }

    /// <summary>LOGIN7: opens the PostgreSQL connection with the client's login; returns the packet size, 0 on failure.</summary>
    int Login(byte[] data, TdsWriter w)
    {
        var r = new TdsReader(data);
        var packetSize = Math.Clamp(BitConverter.ToInt32(data, 8), 512, 32767);
        var user = r.LoginString(40);
        var password = new byte[BitConverter.ToUInt16(data, 46) * 2];
        Array.Copy(data, BitConverter.ToUInt16(data, 44), password, 0, password.Length);
        for (var i = 0; i < password.Length; i++)
        {
            var b = password[i] ^ 0xA5; // each byte was nibble-swapped, then XORed with 0xA5
            password[i] = (byte)((b << 4) | (b >> 4));
        }
        var database = r.LoginString(68);
        // With no database configured and none named in the login, the PostgreSQL database named
        // after the user is opened, where SQL Server would use the login's default database, and
        // the password is checked by PostgreSQL, not by SQL Server logins.
        var csb = new NpgsqlConnectionStringBuilder
        {
            Host = cfg.PgHost, Port = cfg.PgPort, Database = cfg.PgDatabase ?? (database.Length > 0 ? database : user),
            Username = user, Password = System.Text.Encoding.Unicode.GetString(password), SearchPath = "dbo,public",
            ApplicationName = "SqlServerStandIn", CommandTimeout = 0, IncludeErrorDetail = true,
        };
        Log($"login user={user} database={csb.Database} app={r.LoginString(48)}");
        try
        {
            _pg = new NpgsqlConnection(csb.ConnectionString);
            _pg.Open();
        }
        catch (Exception e)
        {
            Log($"login failed: {e.Message}");
            _pg?.Dispose();
            _pg = null;
            w.Message(true, 18456, 14, $"Login failed for user '{user}'. {e.Message}");
            w.Done(Done, Failed, 0, 0);
            return 0;
        }
        w.EnvChange(1, database, "master");
        w.EnvChange(7, TdsType.DefaultCollation, []);
        w.EnvChange(2, "us_english", "");
        w.LoginAck();
        w.EnvChange(4, packetSize.ToString(), "4096");
        w.Done(Done, 0, 0, 0);
        return packetSize;
    }

    /// <summary>The reset-connection flag of a pooled connection's first request: roll back what is open.</summary>
    void Reset(bool resetTransaction)
    {
        Log("reset connection");
        // Only an open transaction is undone here, while SQL Server's connection reset also
        // restores session state such as SET options and drops temporary tables.
        if (resetTransaction && _inTx) { _inTx = false; Exec("ROLLBACK"); }
    }

    void Batch(byte[] data, TdsWriter w)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        RunSql(w, r.Rest(), [], Done);
        if (!w.HasDone) w.Done(Done, 0, 0, 0);
        w.EndLastDone();
    }

    sealed record RpcParam(string Name, byte Status, TdsType Type, object? Value)
    {
        public bool IsOutput => (Status & 0x01) != 0;
        public PgParam ToPg(string name) => new(name, Type.PgType, Value);
    }

    void Rpc(byte[] data, TdsWriter w)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        var nameLength = r.U16();
        var procId = nameLength == 0xFFFF ? r.U16() : 0;
        var name = nameLength == 0xFFFF ? "" : r.Unicode(nameLength);
        r.U16(); // option flags
        var ps = new List<RpcParam>();
        while (!r.AtEnd && r.Peek() < 0x80)
        {
            var pn = r.BVarChar();
            var status = r.U8();
            var type = TdsType.Read(r);
            ps.Add(new RpcParam(pn, status, type, type.ReadValue(r)));
        }
        var shortName = Regex.Replace(name, @"^.*[.\]]|[\[\]]", "").ToLowerInvariant();
        Log($"rpc {(procId != 0 ? procId : name)} ({ps.Count} parameters)");

        var ok = true;
        if (procId == 10 || shortName == "sp_executesql")
        {
            var sql = ps.Count > 0 ? ps[0].Value as string ?? "" : "";
            ok = RunSql(w, sql, ps.Skip(2).Select(p => p.ToPg(p.Name.TrimStart('@'))).ToList(), DoneInProc);
        }
        else if (shortName == "sp_reset_connection") Reset(true);
        else if (procId != 0) throw new TdsError(50000, $"system procedure {procId} is not supported by the stand-in");
        else
        {
            var inputs = ps.Where(p => !p.IsOutput && (p.Status & 0x02) == 0).ToList();
            var stmt = TSql.ProcCall(name, inputs.Select((p, i) => (p.Name, "@a" + i)));
            ok = Run(w, stmt, inputs.Select((p, i) => p.ToPg("a" + i)).ToList(), DoneInProc);
        }
        // The return status is always 0 and OUTPUT parameters always come back as null, whereas
        // SQL Server returns the procedure's RETURN value and the parameters' final values.
        w.ReturnStatus(0);
        for (var i = 0; i < ps.Count; i++)
            if (ps[i].IsOutput) w.ReturnValue(i, ps[i].Name, ps[i].Type, null);
        w.Done(DoneProc, ok ? 0 : Failed, 0, 0);
    }

    /// <summary>Transaction Manager request: begin, commit, rollback, save.</summary>
    void TransactionManager(byte[] data, TdsWriter w)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        var request = r.U16();
        try
        {
            switch (request)
            {
                case 5: // TM_BEGIN_XACT
                    Begin(w, r.U8());
                    break;
                case 7 or 8: // TM_COMMIT_XACT, TM_ROLLBACK_XACT
                    var name = r.AtEnd ? "" : r.Unicode(r.U8() / 2); // names here carry a byte count
                    var flags = r.AtEnd ? 0 : r.U8();
                    if (request == 7) Commit(w);
                    else if (name.Length > 0) RollbackTo($"\"{name.ToLowerInvariant()}\"");
                    else Rollback(w);
                    if ((flags & 0x01) != 0) Begin(w, r.U8());
                    break;
                case 9: // TM_SAVE_XACT
                    Exec($"SAVEPOINT \"{r.Unicode(r.U8() / 2).ToLowerInvariant()}\"");
                    break;
                default:
                    throw new TdsError(50000, $"transaction request {request} is not supported by the stand-in");
            }
            w.Done(Done, 0, 0, 0);
        }
        catch (Exception e) when (e is PostgresException or TdsError)
        {
            ReportError(w, e);
            w.Done(Done, Failed, 0, 0);
        }
    }

    void Begin(TdsWriter w, int isolation)
    {
        // A nested BEGIN is ignored, so one COMMIT ends the whole transaction, where SQL Server
        // counts nesting in @@TRANCOUNT and commits only at the outermost COMMIT.
        if (_inTx) return;
        // Isolation level 5, snapshot, runs as PostgreSQL's REPEATABLE READ, which is itself a
        // snapshot level.
        Exec("BEGIN" + isolation switch
        {
            1 => " ISOLATION LEVEL READ UNCOMMITTED", 2 => " ISOLATION LEVEL READ COMMITTED",
            3 => " ISOLATION LEVEL REPEATABLE READ", 4 => " ISOLATION LEVEL SERIALIZABLE", 5 => " ISOLATION LEVEL REPEATABLE READ",
            _ => "",
        });
        _inTx = true;
        _txFailed = false;
        _txId = ++_txCounter + ((long)id << 32);
        w.EnvChange(8, BitConverter.GetBytes(_txId), []);
    }

    void Commit(TdsWriter w)
    {
        // COMMIT or ROLLBACK with no open transaction succeeds silently here, unlike SQL Server,
        // which raises error 3902 or 3903.
        if (!_inTx) return;
        _inTx = false;
        Exec(_txFailed ? "ROLLBACK" : "COMMIT");
        w.EnvChange(_txFailed ? (byte)10 : (byte)9, [], BitConverter.GetBytes(_txId));
        // In SQL Server most statement errors leave the transaction open and committable, but here
        // any PostgreSQL error inside it marks it failed, so COMMIT rolls back and reports 3902.
        if (_txFailed)
            throw new TdsError(3902, "The transaction was rolled back: a statement in it failed (PostgreSQL aborts a transaction on an error).");
    }

    void Rollback(TdsWriter w)
    {
        if (!_inTx) return;
        _inTx = false;
        Exec("ROLLBACK");
        w.EnvChange(10, [], BitConverter.GetBytes(_txId));
    }

    void RollbackTo(string savepoint)
    {
        Exec($"ROLLBACK TO SAVEPOINT {savepoint}");
        _txFailed = false;
    }

    void Exec(string sql)
    {
        Log($"pg: {sql}");
        using var cmd = new NpgsqlCommand(sql, _pg);
        cmd.ExecuteNonQuery();
    }

    void ReportError(TdsWriter w, Exception e)
    {
        if (_inTx && e is PostgresException) _txFailed = true;
        var (number, text) = e switch
        {
            PostgresException pe => (50000, pe.MessageText + (pe.Detail is { Length: > 0 } d ? " " + d : "")),
            TdsError te => (te.Number, te.Message),
            _ => (50000, e.Message),
        };
        Console.Error.WriteLine($"[{id}] error {number}: {text}");
        w.Message(true, number, 16, text);
    }

    /// <summary>Runs the statements of a T-SQL text; each ends with a DONE that has the MORE bit.</summary>
    bool RunSql(TdsWriter w, string sql, List<PgParam> ps, byte doneToken)
    {
        Log($"sql: {sql.Trim()}");
        List<Stmt> statements;
        try { statements = TSql.Translate(sql); }
        catch (Exception e)
        {
            ReportError(w, new TdsError(102, $"The stand-in could not rewrite the statement: {e.Message}"));
            w.Done(doneToken, More | Failed, 0, 0);
            return false;
        }
        foreach (var s in statements)
            if (!Run(w, s, ps, doneToken)) return false;
        return true;
    }

    bool Run(TdsWriter w, Stmt s, List<PgParam> ps, byte doneToken)
    {
        var mark = w.Mark;
        try
        {
            switch (s.Kind)
            {
                case StmtKind.Skip: return true;
                case StmtKind.Begin: Begin(w, 0); break;
                case StmtKind.Commit: Commit(w); break;
                case StmtKind.Rollback: Rollback(w); break;
                case StmtKind.Save: Exec($"SAVEPOINT {s.Savepoint}"); break;
                case StmtKind.RollbackTo: RollbackTo(s.Savepoint); break;
                default: Query(w, s, ps, doneToken); return true;
            }
            w.Done(doneToken, More, 0, 0);
            return true;
        }
        catch (Exception e) when (e is PostgresException or TdsError or NotSupportedException or InvalidCastException or FormatException or OverflowException)
        {
            if (s.Kind == StmtKind.Query) w.Truncate(mark);
            ReportError(w, e);
            w.Done(doneToken, More | Failed, 0, 0);
            return false;
        }
    }

    static object AsText(object? v) => v switch
    {
        null => DBNull.Value,
        bool b => b ? "1" : "0",
        _ => Convert.ToString(v, CultureInfo.InvariantCulture)!,
    };

    void Query(TdsWriter w, Stmt s, List<PgParam> ps, byte doneToken)
    {
        Log($"pg: {s.Sql}");
        using var cmd = new NpgsqlCommand(s.Sql, _pg);
        foreach (var p in ps)
            cmd.Parameters.Add(s.IsCall || p.Value == null && p.Type == NpgsqlDbType.Text
                // untyped, as a literal would be: PostgreSQL takes the type of the function's parameter (or the
                // column's), the way SQL Server converts a procedure's arguments
                ? new NpgsqlParameter(p.Name, NpgsqlDbType.Unknown) { Value = AsText(p.Value) }
                : new NpgsqlParameter(p.Name, p.Type) { Value = p.Value ?? DBNull.Value });
        using var rd = cmd.ExecuteReader();
        if (rd.FieldCount == 0 || rd.FieldCount == 1 && rd.GetPostgresType(0).InternalName == "void")
        {
            while (rd.Read()) { }
            rd.Close();
            var n = s.IsCall ? -1 : rd.RecordsAffected;
            w.Done(doneToken, n >= 0 ? More | Count : More, s.CurCmd, Math.Max(n, 0));
            return;
        }

        var columns = new List<TdsColumn>();
        var kinds = new string[rd.FieldCount];
        for (var i = 0; i < rd.FieldCount; i++)
        {
            var type = rd.GetPostgresType(i);
            if (type is Npgsql.PostgresTypes.PostgresDomainType domain) type = domain.BaseType;
            kinds[i] = type.InternalName;
            var facets = Regex.Match(rd.GetDataTypeName(i), @"\((\d+)(?:,\s*(\d+))?\)");
            int? size = facets.Success ? int.Parse(facets.Groups[1].Value) : null;
            var scale = facets.Groups[2].Success ? int.Parse(facets.Groups[2].Value) : 0;
            var tds = kinds[i] switch
            {
                "int4" => TdsType.Of(TdsType.IntN, 4),
                "int8" => TdsType.Of(TdsType.IntN, 8),
                "bool" => TdsType.Of(TdsType.BitN, 1),
                "numeric" when size is { } p => TdsType.Decimal(Math.Min(p, 38), Math.Min(scale, 38)),
                "numeric" => TdsType.Decimal(38, 0), // scale set from the rows below
                "varchar" or "bpchar" when size is > 0 and <= 4000 => TdsType.Of(TdsType.NVarChar, size.Value * 2),
                _ => TdsType.Of(TdsType.NVarChar, 0xFFFF),
            };
            var name = rd.GetName(i);
            if (name == "?column?") name = "";
            else if (name == name.ToLowerInvariant() && s.Names.TryGetValue(name, out var spelled)) name = spelled;
            columns.Add(new TdsColumn(name, tds));
        }

        var rows = new List<object?[]>();
        while (rd.Read())
        {
            var row = new object?[rd.FieldCount];
            for (var i = 0; i < row.Length; i++)
                row[i] = rd.IsDBNull(i) ? null : kinds[i] switch
                {
                    "int4" or "int8" or "bool" or "numeric" => rd.GetValue(i),
                    _ => rd.GetValue(i) is var v && v is string ? v : Convert.ToString(v, CultureInfo.InvariantCulture),
                };
            rows.Add(row);
        }
        rd.Close();

        for (var i = 0; i < columns.Count; i++)
            if (kinds[i] is "numeric" && columns[i].Type.Precision == 38 && columns[i].Type.Scale == 0)
            {
                // unconstrained numeric: precision 38 and the largest scale in the rows
                var max = rows.Select(r => r[i] is decimal d ? (decimal.GetBits(d)[3] >> 16) & 0xFF : 0).DefaultIfEmpty(0).Max();
                columns[i].Type.Scale = (byte)max;
            }

        if (s.PositionColumn >= 0)
        {
            var at = Math.Min(s.PositionColumn, columns.Count);
            columns.Insert(at, new TdsColumn("_Position", TdsType.Of(TdsType.IntN, 4)));
            for (var r = 0; r < rows.Count; r++)
            {
                var row = rows[r].ToList();
                row.Insert(at, r < s.Positions.Count ? s.Positions[r] : r);
                rows[r] = row.ToArray();
            }
        }

        w.ColMetadata(columns);
        foreach (var row in rows) w.Row(columns, row);
        w.Done(doneToken, More | Count, s.CurCmd == 0 ? 0xC1 : s.CurCmd, rows.Count);
    }
}
