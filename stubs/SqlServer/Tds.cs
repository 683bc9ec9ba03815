// Stands in for Microsoft SQL Server: a TDS 7.4 front over PostgreSQL for running the project here.
// This file: TDS packets, the reading of request data and the writing of response tokens and values.
using System.Numerics;
using System.Text;
using NpgsqlTypes;

namespace SqlServerStandIn;

/// <summary>
/// Cuts TDS messages into packets and joins them back on a client stream, reads request fields and
/// parameter values little-endian, and buffers a response's tokens so that a failed statement's
/// output can be cut off before the packets are sent.
/// </summary>
sealed record TdsMessage(byte Type, byte Status, byte[] Data);

/// <summary>Splits and joins TDS packets on one client socket.</summary>
sealed class TdsPackets(Stream stream)
{
    public int PacketSize = 4096;
    byte _packetId;

    public TdsMessage? Read()
    {
        var header = new byte[8];
        var body = new MemoryStream();
        byte type = 0, status = 0;
        for (var first = true; ; first = false)
        {
            if (!ReadExact(header)) return null;
            var payload = new byte[((header[2] << 8) | header[3]) - 8];
            if (!ReadExact(payload)) return null;
            if (first) { type = header[0]; status = header[1]; }
            body.Write(payload);
            if ((header[1] & 0x01) != 0) return new TdsMessage(type, status, body.ToArray());
        }
    }

    bool ReadExact(byte[] buffer)
    {
        for (int got = 0, n; got < buffer.Length; got += n)
            if ((n = stream.Read(buffer, got, buffer.Length - got)) <= 0) return false;
        return true;
    }

    /// <summary>Sends a whole message, one socket write per packet of the negotiated size.</summary>
    public void Send(byte type, byte[] data)
    {
        int max = PacketSize - 8, offset = 0;
        do
        {
            var n = Math.Min(max, data.Length - offset);
            var packet = new byte[n + 8];
            packet[0] = type;
            packet[1] = (byte)(offset + n >= data.Length ? 0x01 : 0x00);
            packet[2] = (byte)((n + 8) >> 8);
            packet[3] = (byte)(n + 8);
            // The SPID field of every packet is fixed at 51 here, while SQL Server fills it with
            // the session's own SPID.
            packet[5] = 51;
            packet[6] = ++_packetId;
            Buffer.BlockCopy(data, offset, packet, 8, n);
            stream.Write(packet);
            offset += n;
        } while (offset < data.Length);
        stream.Flush();
    }
}

/// <summary>Little-endian reader over one request message.</summary>
sealed class TdsReader(byte[] data, int pos = 0)
{
    public int Pos = pos;
    public bool AtEnd => Pos >= data.Length;
    public byte Peek() => data[Pos];
    public byte U8() => data[Pos++];
    public ushort U16() { var v = BitConverter.ToUInt16(data, Pos); Pos += 2; return v; }
    public int I32() { var v = BitConverter.ToInt32(data, Pos); Pos += 4; return v; }
    public ulong U64() { var v = BitConverter.ToUInt64(data, Pos); Pos += 8; return v; }
    public byte[] Bytes(int n) { var v = data.AsSpan(Pos, n).ToArray(); Pos += n; return v; }
    public string Unicode(int chars) { var s = Encoding.Unicode.GetString(data, Pos, chars * 2); Pos += chars * 2; return s; }
    public string BVarChar() => Unicode(U8());
    public string Rest() => Unicode((data.Length - Pos) / 2);
    /// <summary>Skips ALL_HEADERS (transaction descriptor and the like) at the start of a request.</summary>
    public void SkipAllHeaders() => Pos += BitConverter.ToInt32(data, Pos);
    /// <summary>Reads an offset/length pair of the LOGIN7 record as a string.</summary>
    public string LoginString(int at) =>
        Encoding.Unicode.GetString(data, BitConverter.ToUInt16(data, at), BitConverter.ToUInt16(data, at + 2) * 2);
}

/// <summary>Buffers the tokens of one response.</summary>
sealed class TdsWriter
{
    readonly MemoryStream _m = new();
    int _lastDone = -1;
    public int PayloadSize = 4096 - 8;

    public byte[] ToArray() => _m.ToArray();
    public void U8(byte v) => _m.WriteByte(v);
    public void U16(int v) { U8((byte)v); U8((byte)(v >> 8)); }
    public void I32(int v) => _m.Write(BitConverter.GetBytes(v));
    public void I64(long v) => _m.Write(BitConverter.GetBytes(v));
    public void Bytes(ReadOnlySpan<byte> v) => _m.Write(v);
    /// <summary>
    /// A PLP value. Its chunks end where the packets end, so that a chunk's length never straddles two packets:
    /// SqlClient 6.1's asynchronous reading of PLP data fails now and then when it does.
    /// </summary>
    public void Plp(byte[]? b)
    {
        if (b == null) { I64(-1); return; }
        I64(b.Length);
        for (var offset = 0; offset < b.Length;)
        {
            var room = PayloadSize - (int)(_m.Position % PayloadSize) - 4;
            if (room <= 0) room += PayloadSize;
            var n = Math.Min(room, b.Length - offset);
            I32(n);
            Bytes(b.AsSpan(offset, n));
            offset += n;
        }
        I32(0);
    }

    public void BVarChar(string s) { U8((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void USVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    public const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

    public void Done(byte token, int status, int curCmd, long count)
    {
        U8(token);
        _lastDone = (int)_m.Position;
        U16(status); U16(curCmd); I64(count);
    }

    public bool HasDone => _lastDone >= 0;

    /// <summary>Where the response stands, to drop what a failed statement had written.</summary>
    public (long Position, int LastDone) Mark => (_m.Position, _lastDone);

    public void Truncate((long Position, int LastDone) mark)
    {
        _m.SetLength(mark.Position);
        _lastDone = mark.LastDone;
    }

    /// <summary>Clears the MORE bit of the last DONE written (the end of the response).</summary>
    public void EndLastDone()
    {
        var buf = _m.GetBuffer();
        buf[_lastDone] &= unchecked((byte)~DoneMore);
    }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        U8(0xE3); U16(3 + 2 * (newValue.Length + oldValue.Length));
        U8(type); BVarChar(newValue); BVarChar(oldValue);
    }

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        U8(0xE3); U16(3 + newValue.Length + oldValue.Length);
        U8(type); U8((byte)newValue.Length); Bytes(newValue); U8((byte)oldValue.Length); Bytes(oldValue);
    }

    public void Message(bool error, int number, byte severity, string text)
    {
        if (text.Length > 4000) text = text[..4000];
        // The server name in every INFO and ERROR token is fixed, the procedure name is always
        // empty, and the state and line number are always 1. SQL Server reports its own server
        // name and the real state and batch line of each message.
        const string server = "SqlServerStandIn";
        U8(error ? (byte)0xAA : (byte)0xAB);
        U16(4 + 1 + 1 + 2 + 2 * text.Length + 1 + 2 * server.Length + 1 + 4);
        I32(number); U8(1); U8(severity); USVarChar(text); BVarChar(server); BVarChar(""); I32(1);
    }

    public void LoginAck()
    {
        const string prog = "Microsoft SQL Server";
        U8(0xAD); U16(1 + 4 + 1 + 2 * prog.Length + 4);
        U8(1); Bytes([0x74, 0x00, 0x00, 0x04]); BVarChar(prog); Bytes([16, 0, 0x03, 0xE8]);
    }

    public void ReturnStatus(int value) { U8(0x79); I32(value); }

    public void ReturnValue(int ordinal, string name, TdsType type, object? value)
    {
        U8(0xAC); U16(ordinal); BVarChar(name); U8(0x01); I32(0); U16(0x0001);
        type.WriteTypeInfo(this); type.WriteValue(this, value);
    }

    public void ColMetadata(IReadOnlyList<TdsColumn> cols)
    {
        U8(0x81); U16(cols.Count);
        foreach (var c in cols)
        {
            I32(0); U16(0x0009); c.Type.WriteTypeInfo(this);
            BVarChar(c.Name.Length > 128 ? c.Name[..128] : c.Name);
        }
    }

    public void Row(IReadOnlyList<TdsColumn> cols, object?[] values)
    {
        U8(0xD1);
        for (var i = 0; i < cols.Count; i++) cols[i].Type.WriteValue(this, values[i]);
    }
}

sealed record TdsColumn(string Name, TdsType Type);

/// <summary>A TDS TYPE_INFO: the type byte with its length, precision, scale and collation.</summary>
sealed class TdsType
{
    public const byte IntN = 0x26, Bit = 0x32, Int2 = 0x34, Int4 = 0x38, BitN = 0x68, DecimalN = 0x6A, NumericN = 0x6C,
        Int8 = 0x7F, BigVarChar = 0xA7, BigChar = 0xAF, NVarChar = 0xE7, NChar = 0xEF;

    public static readonly byte[] DefaultCollation = [0x09, 0x04, 0xD0, 0x00, 0x34]; // SQL_Latin1_General_CP1_CI_AS

    public byte Code;
    public int MaxLen;
    public byte Precision, Scale;
    public byte[] Collation = DefaultCollation;

    bool IsPlp => MaxLen == 0xFFFF && Code is NVarChar or BigVarChar or NChar or BigChar;
    bool IsShortLen => Code is NVarChar or BigVarChar or NChar or BigChar;

    public static TdsType Of(byte code, int maxLen = 0, byte precision = 0, byte scale = 0) =>
        new() { Code = code, MaxLen = maxLen, Precision = precision, Scale = scale };

    public static TdsType Decimal(int precision, int scale) =>
        Of(DecimalN, precision <= 9 ? 5 : precision <= 19 ? 9 : precision <= 28 ? 13 : 17, (byte)precision, (byte)scale);

    public static TdsType Read(TdsReader r)
    {
        var t = new TdsType { Code = r.U8() };
        switch (t.Code)
        {
            case Bit: t.MaxLen = 1; break;
            case Int2: t.MaxLen = 2; break;
            case Int4: t.MaxLen = 4; break;
            case Int8: t.MaxLen = 8; break;
            case IntN or BitN: t.MaxLen = r.U8(); break;
            case DecimalN or NumericN: t.MaxLen = r.U8(); t.Precision = r.U8(); t.Scale = r.U8(); break;
            case NVarChar or NChar or BigVarChar or BigChar: t.MaxLen = r.U16(); t.Collation = r.Bytes(5); break;
            // Only the integer, bit, decimal/numeric and character types are understood. A
            // parameter of any other type, such as datetime or varbinary, throws here, though SQL
            // Server accepts them.
            default: throw new NotSupportedException($"TDS type 0x{t.Code:X2} is not supported by the stand-in");
        }
        return t;
    }

    public NpgsqlDbType PgType => Code switch
    {
        Int2 => NpgsqlDbType.Smallint,
        Int4 => NpgsqlDbType.Integer,
        Int8 => NpgsqlDbType.Bigint,
        IntN => MaxLen switch { 8 => NpgsqlDbType.Bigint, 4 => NpgsqlDbType.Integer, _ => NpgsqlDbType.Smallint },
        Bit or BitN => NpgsqlDbType.Boolean,
        DecimalN or NumericN => NpgsqlDbType.Numeric,
        _ => NpgsqlDbType.Text,
    };

    public object? ReadValue(TdsReader r)
    {
        switch (Code)
        {
            case Bit: return r.U8() != 0;
            case Int2: return (short)r.U16();
            case Int4: return r.I32();
            case Int8: return (long)r.U64();
        }
        if (IsShortLen)
        {
            if (IsPlp)
            {
                if (r.U64() == ulong.MaxValue) return null;
                var m = new MemoryStream();
                for (int chunk; (chunk = r.I32()) != 0;) m.Write(r.Bytes(chunk));
                return Decode(m.ToArray());
            }
            var len = r.U16();
            return len == 0xFFFF ? null : Decode(r.Bytes(len));
        }
        var size = r.U8();
        return size == 0 ? null : ReadSized(r, size);
    }

    /// <summary>
    /// Non-Unicode text is always decoded here, and encoded in WriteValue, as Latin-1 whatever
    /// collation the client sent, whereas SQL Server uses the code page of the value's collation.
    /// </summary>
    object Decode(byte[] b) => Code is NVarChar or NChar ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);

    object ReadSized(TdsReader r, int size)
    {
        switch (Code)
        {
            case IntN: return size switch { 1 => (short)r.U8(), 2 => (short)r.U16(), 4 => r.I32(), _ => (long)r.U64() };
            case BitN: return r.U8() != 0;
            case DecimalN or NumericN:
                var positive = r.U8() == 1;
                var raw = new byte[Math.Max(16, size - 1)];
                r.Bytes(size - 1).CopyTo(raw, 0);
                if (BitConverter.ToInt32(raw, 12) == 0 && Scale <= 28)
                    return new decimal(BitConverter.ToInt32(raw, 0), BitConverter.ToInt32(raw, 4), BitConverter.ToInt32(raw, 8), !positive, Scale);
                var big = (decimal)new BigInteger(raw, isUnsigned: true) / Pow10(Scale);
                return positive ? big : -big;
        }
        throw new NotSupportedException($"TDS type 0x{Code:X2} is not supported by the stand-in");
    }

    static decimal Pow10(int n) { decimal p = 1; for (var i = 0; i < n; i++) p *= 10; return p; }

    public void WriteTypeInfo(TdsWriter w)
    {
        w.U8(Code);
        switch (Code)
        {
            case IntN or BitN: w.U8((byte)MaxLen); break;
            case DecimalN or NumericN: w.U8((byte)MaxLen); w.U8(Precision); w.U8(Scale); break;
            case NVarChar or NChar or BigVarChar or BigChar: w.U16(MaxLen); w.Bytes(Collation); break;
        }
    }

    public void WriteValue(TdsWriter w, object? v)
    {
        if (IsShortLen)
        {
            byte[]? b = v switch
            {
                null => null,
                string s when Code is BigVarChar or BigChar => Encoding.Latin1.GetBytes(s),
                _ => Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)!),
            };
            if (IsPlp) w.Plp(b);
            else if (b == null) w.U16(0xFFFF);
            else { w.U16(b.Length); w.Bytes(b); }
            return;
        }
        if (v == null) { w.U8(0); return; }
        switch (Code)
        {
            case IntN:
                w.U8((byte)MaxLen);
                var l = Convert.ToInt64(v);
                if (MaxLen == 4) w.I32((int)l); else w.I64(l);
                break;
            case BitN: w.U8(1); w.U8(Convert.ToBoolean(v) ? (byte)1 : (byte)0); break;
            case DecimalN or NumericN:
            {
                var d = Math.Round(Convert.ToDecimal(v), Math.Min((int)Scale, 28), MidpointRounding.AwayFromZero);
                var bits = decimal.GetBits(d);
                var mag = ((BigInteger)(uint)bits[2] << 64) | ((BigInteger)(uint)bits[1] << 32) | (uint)bits[0];
                var scale = (bits[3] >> 16) & 0xFF;
                mag *= BigInteger.Pow(10, Scale - scale);
                w.U8((byte)MaxLen);
                w.U8(bits[3] < 0 ? (byte)0 : (byte)1);
                var raw = new byte[MaxLen - 1];
                mag.TryWriteBytes(raw, out _, isUnsigned: true);
                w.Bytes(raw);
                break;
            }
            default: throw new NotSupportedException($"writing TDS type 0x{Code:X2} is not supported");
        }
    }
}
