-- The database the program expects, in PostgreSQL, for the SQL Server stand-in (stubs/SqlServer).
-- Schema dbo, names lower-cased: the stand-in lower-cases [Identifiers]. Column types follow the
-- entity members (int: integer, long: bigint, decimal: numeric(18,2), bool: boolean, string: varchar).
CREATE SCHEMA IF NOT EXISTS dbo;
SET search_path = dbo, public;

-- Users, groups, permissions, devices
CREATE TABLE users (id serial PRIMARY KEY, username varchar NOT NULL, password varchar, active boolean NOT NULL DEFAULT true,
    usergroupid integer, fullname varchar, avatar varchar, companyname varchar);
CREATE VIEW appusers AS SELECT id, usergroupid FROM users;
CREATE TABLE usergroupformview (usergroupid integer NOT NULL, latinname varchar NOT NULL, farsiname varchar,
    showstate boolean NOT NULL DEFAULT false, addstate boolean NOT NULL DEFAULT false, editstate boolean NOT NULL DEFAULT false,
    deletestate boolean NOT NULL DEFAULT false, showliststate boolean NOT NULL DEFAULT false, printstate boolean NOT NULL DEFAULT false,
    printliststate boolean NOT NULL DEFAULT false, takmiliprintstate boolean NOT NULL DEFAULT false, PRIMARY KEY (usergroupid, latinname));
CREATE TABLE tablet (id serial PRIMARY KEY, serialnumber varchar NOT NULL, serialsecret varchar, isexpire boolean, userid integer);
CREATE TABLE aspnetroles (id varchar(450) PRIMARY KEY, name varchar(256), normalizedname varchar(256), concurrencystamp varchar);

-- Files
CREATE TABLE fileimage (id serial PRIMARY KEY, filename varchar NOT NULL, originalfilename varchar, extension varchar,
    size bigint, description varchar, createdbyid varchar);
CREATE TABLE filedocument (id serial PRIMARY KEY, filename varchar NOT NULL, originalfilename varchar, extension varchar,
    size bigint, description varchar, createdbyid varchar);

-- Settings: list-valued (one row per listed id) and single-valued, per user or shared (userid null)
CREATE TABLE settinglist (id serial PRIMARY KEY, ksetproperties varchar NOT NULL, userid integer, listid bigint NOT NULL);
CREATE VIEW settinglistview AS SELECT ksetproperties, userid, listid FROM settinglist;
CREATE TABLE settings (id serial PRIMARY KEY, ksetproperties varchar NOT NULL, userid integer, propertyvalue varchar);
CREATE VIEW settingsview AS SELECT ksetproperties, userid, propertyvalue FROM settings;

-- Codings (banks are the codings of the category whose latinname is 'Bank')
CREATE TABLE codingcategory (id serial PRIMARY KEY, latinname varchar);
CREATE TABLE coding (id serial PRIMARY KEY, categoryid integer, title varchar, isdeleted boolean);

-- Financial years
CREATE TABLE financialyear (id serial PRIMARY KEY, titledate varchar, startdate varchar, enddate varchar, state integer);
CREATE TABLE financialyears (id serial PRIMARY KEY);

-- Accounts. usergroupid null: visible to every group; maxbed/maxbes: the largest debit/credit
-- balance the account may reach (null: no limit).
CREATE TABLE account_hesab (id serial PRIMARY KEY, code varchar, nam varchar, nam_khanivadegi varchar, typeid integer NOT NULL DEFAULT 1,
    isvisible boolean NOT NULL DEFAULT true, usergroupid integer, hesabkoltitle varchar, hesabkolfathertitle varchar,
    maxbed numeric(18,2), maxbes numeric(18,2));
CREATE VIEW hesabview AS SELECT id, code, trim(coalesce(nam, '') || ' ' || coalesce(nam_khanivadegi, ''))::varchar AS fullname,
    hesabkoltitle, hesabkolfathertitle FROM account_hesab;
-- Bank accounts: each is an account (hesabid) at a bank (a coding), with the account that controls
-- its liquidity; pos = 1 for the accounts of card terminals.
CREATE TABLE hesabbank (hesabid integer PRIMARY KEY, bankid integer, codeshobe varchar, tiltleshobah varchar, shomarejari varchar,
    controlnaghdinegiid integer, shabanumber varchar, cartnumber varchar, pos integer, isnotshow boolean);
CREATE VIEW hesabbankshakhsiview AS
    SELECT b.hesabid AS id, b.bankid, c.title AS tbank, b.codeshobe, b.tiltleshobah, b.shomarejari, h.fullname AS hesabname,
        b.controlnaghdinegiid, ch.code AS controlnaghdinegicode, ch.fullname AS controlnaghdinegi, b.shabanumber, b.cartnumber,
        b.pos, b.isnotshow
    FROM hesabbank b JOIN hesabview h ON h.id = b.hesabid
        LEFT JOIN coding c ON c.id = b.bankid LEFT JOIN hesabview ch ON ch.id = b.controlnaghdinegiid;

-- Goods, units, groups
CREATE TABLE _unit (sel serial PRIMARY KEY, title varchar);
CREATE TABLE _kala (sel serial PRIMARY KEY, num varchar, title varchar, technicalcode varchar, supply numeric(18,2) NOT NULL DEFAULT 0,
    priceforush numeric(18,2), showprice numeric(18,2), defprice numeric(18,2));
-- The units of a goods item: ratiomaster base units in one unit, isdefultunit = 1 for the default.
CREATE TABLE kalaunit (kalaid integer NOT NULL, unitid integer NOT NULL, ratiomaster numeric(18,2) NOT NULL DEFAULT 1,
    isdefultunit integer NOT NULL DEFAULT 0, PRIMARY KEY (kalaid, unitid));
CREATE VIEW kalaunitview AS SELECT ku.kalaid, ku.unitid, u.title AS name, ku.ratiomaster, ku.isdefultunit
    FROM kalaunit ku JOIN _unit u ON u.sel = ku.unitid;
CREATE VIEW kalaunitconversionview AS SELECT ku.kalaid, ku.unitid, u.title AS unitname, ku.ratiomaster AS amount,
    ku.isdefultunit = 1 AS isdefaultunit FROM kalaunit ku JOIN _unit u ON u.sel = ku.unitid;
CREATE VIEW kalaview AS SELECT k.sel AS id, k.num AS code, k.title AS name,
    (SELECT u.title FROM kalaunit ku JOIN _unit u ON u.sel = ku.unitid WHERE ku.kalaid = k.sel ORDER BY ku.isdefultunit DESC, ku.unitid LIMIT 1) AS unitname,
    k.supply FROM _kala k;
CREATE VIEW kalapriceshowview AS SELECT v.id, v.code, v.name, k.technicalcode, v.unitname, v.supply, k.priceforush, k.showprice, k.defprice
    FROM kalaview v JOIN _kala k ON k.sel = v.id;
CREATE TABLE groupkala (id serial PRIMARY KEY, code varchar, name varchar);
CREATE TABLE kalagroups (groupkalaid integer NOT NULL, kalaid integer NOT NULL, PRIMARY KEY (groupkalaid, kalaid));

-- Store receipts: goods come into storein and leave storeout; a waybill (type 2) only leaves.
CREATE TABLE storereceipts (id serial PRIMARY KEY, receiptnumber varchar, rdate varchar, rtime varchar, date varchar,
    storein integer, storeout integer, hesabid integer, type integer NOT NULL, isamany integer, state integer, "desc" varchar,
    financialyearid integer, subsystemid integer, createduser integer NOT NULL, createdtime varchar, modifieduser integer, modifiedtime varchar);
CREATE TABLE storereceiptdetails (id bigserial PRIMARY KEY, storereceiptid integer REFERENCES storereceipts (id), kalaid integer,
    unitid integer, value numeric(18,2) NOT NULL, subsystem integer, "desc" varchar, createduser integer NOT NULL, createdtime varchar,
    modifieduser integer, modifiedtime varchar);
CREATE VIEW storereceiptview AS SELECT s.id, s.type, s.receiptnumber, s.rdate, h.fullname AS tpeopletitle,
    trim(coalesce(h.code, '') || ' ' || coalesce(h.fullname, ''))::varchar AS hesabfullname, s.createduser
    FROM storereceipts s LEFT JOIN hesabview h ON h.id = s.hesabid;
CREATE TABLE storerecieptfactors (id serial PRIMARY KEY);

-- Factors (invoices, type 2, and proformas, type 5)
CREATE TABLE factors (id serial PRIMARY KEY, type integer NOT NULL, number varchar, date varchar, hesabid integer,
    customertitle varchar, totalfactor numeric(18,2), createduser integer NOT NULL);
CREATE TABLE factordetails (id serial PRIMARY KEY, factorid integer NOT NULL, value numeric(18,2) NOT NULL);
CREATE VIEW factorview AS SELECT f.id, f.type, f.number, f.date, f.totalfactor, f.customertitle, h.fullname AS tpeopletitle,
    h.code AS hesabname, f.createduser FROM factors f LEFT JOIN hesabview h ON h.id = f.hesabid;
CREATE TABLE factormoreinfos (id serial PRIMARY KEY);
CREATE TABLE extrafactors (id serial PRIMARY KEY);
CREATE TABLE typeextrafactors (id serial PRIMARY KEY);
CREATE TABLE numbersequence (id serial PRIMARY KEY);
CREATE TABLE productgroup (id serial PRIMARY KEY);

-- Accounting documents
CREATE TABLE accdocuments (id serial PRIMARY KEY, rnumber integer NOT NULL, rnumberfinal integer NOT NULL, rdate varchar, rtime varchar,
    state varchar, description varchar, documenttype integer NOT NULL, version integer NOT NULL, financialyearid integer,
    subsystemid integer, pricesid integer, createduser integer NOT NULL, createdtime varchar);
CREATE TABLE accdocumentdetails (id serial PRIMARY KEY, accdocumentid integer NOT NULL, hesabid integer, description varchar,
    price numeric(18,2) NOT NULL, signbestan boolean NOT NULL, subsystemid integer);
CREATE TABLE accdocumentfactorghabzs (id serial PRIMARY KEY, ghabzid integer, accdocumentdetailid integer);

-- Receipt vouchers, their cheques (with their states) and card-terminal payments
CREATE TABLE ghabz (id serial PRIMARY KEY, ghabznumber varchar, gdate varchar, groozdate varchar, rtime varchar,
    ghabztype integer NOT NULL, hesabid integer, thesabsandoghid integer, thesabdaftarcheckid integer, thesabtakhfif integer,
    naghdi numeric(18,2) NOT NULL, takhfif numeric(18,2) NOT NULL, recievetype integer, financialyearid integer, pricesid integer,
    description varchar, createduser integer NOT NULL, createtime varchar, subsystemid integer);
CREATE TABLE ghabzdetails (id serial PRIMARY KEY, ghabzid integer NOT NULL, "row" integer, rcheque integer, chequenumber varchar,
    jarinumber varchar, chaquedate varchar, bankid integer, codeshobeh varchar, nameshobeh varchar, chequeprice numeric(18,2) NOT NULL,
    chequetype integer, chequesayad varchar, "desc" varchar, createduser integer NOT NULL, createtime varchar);
CREATE TABLE chequestateghabz (id integer PRIMARY KEY, chequestatus integer NOT NULL);
CREATE TABLE pose (id serial PRIMARY KEY, ghabzid integer NOT NULL, hesabid integer NOT NULL, price numeric(18,2) NOT NULL,
    shomarerasid varchar);

-- Stored procedures, as functions. The stand-in calls a procedure as a function with named
-- arguments (lower-cased, without @); an OUTPUT parameter is not passed.

-- The accounts a user group may see (its own and those of no group), filtered by name (part of the
-- full name, '' for any), code (prefix, '' for any), visibility and type (-1 for any).
CREATE FUNCTION _select_hesabview(usergroup integer, name varchar, code varchar, isvisible boolean, typeid integer)
RETURNS TABLE ("ID" integer, "Code" varchar, "FullName" varchar, "HesabKolTitle" varchar, "HesabKolFatherTitle" varchar)
LANGUAGE sql STABLE SET search_path = dbo, public AS $$
    SELECT v.id, v.code, v.fullname, v.hesabkoltitle, v.hesabkolfathertitle
    FROM account_hesab a JOIN hesabview v ON v.id = a.id
    WHERE (a.usergroupid IS NULL OR a.usergroupid = $1)
        AND (coalesce($2, '') = '' OR v.fullname LIKE '%' || $2 || '%')
        AND (coalesce($3, '') = '' OR v.code LIKE $3 || '%')
        AND a.isvisible = $4
        AND ($5 = -1 OR a.typeid = $5)
    ORDER BY v.code
$$;

-- An account's ledger: first the row «مانده از قبل» with the balance before fdate (0 without a
-- date), then each document row inside the "where" condition (a condition on RDate, or 1=1) and the
-- financial year when one is given, in date order, with its running balance (debit positive) in Man
-- and its side in T: بد (debit), بس (credit) or -. orderby, path and financialyearlist are unused.
CREATE FUNCTION _select_rizhesab2("where" varchar, orderby varchar, fdate varchar, ldate varchar, finantionalyearid integer,
    path varchar, financialyearlist varchar, hesabid integer)
RETURNS TABLE ("RNumber" integer, "RNumberFinal" integer, "RDate" varchar, "Description" varchar, "PriceBedehkar" numeric(18,2),
    "PriceBestankar" numeric(18,2), "Man" numeric(18,2), "T" varchar, "TafsiliName" varchar, "AccDesc" varchar)
LANGUAGE plpgsql STABLE SET search_path = dbo, public AS $$
#variable_conflict use_variable
DECLARE before numeric(18,2) := 0;
BEGIN
    IF fdate IS NOT NULL THEN
        SELECT coalesce(sum(CASE WHEN dd.signbestan THEN -dd.price ELSE dd.price END), 0) INTO before
        FROM accdocumentdetails dd JOIN accdocuments d ON d.id = dd.accdocumentid
        WHERE dd.hesabid = hesabid AND (finantionalyearid IS NULL OR d.financialyearid = finantionalyearid) AND d.rdate < fdate;
    END IF;
    RETURN QUERY SELECT NULL::integer, NULL::integer, fdate, 'مانده از قبل'::varchar, NULL::numeric(18,2), NULL::numeric(18,2), before,
        (CASE WHEN before > 0 THEN 'بد' WHEN before < 0 THEN 'بس' ELSE '-' END)::varchar, NULL::varchar, 'مانده از قبل'::varchar;
    RETURN QUERY EXECUTE format(
        'SELECT r.rnumber, r.rnumberfinal, r.rdate, r.description, r.debit, r.credit, r.man,
            (CASE WHEN r.man > 0 THEN ''بد'' WHEN r.man < 0 THEN ''بس'' ELSE ''-'' END)::varchar, r.docdescription, NULL::varchar
        FROM (SELECT d.rnumber, d.rnumberfinal, d.rdate, dd.description, d.description AS docdescription,
                (CASE WHEN dd.signbestan THEN 0 ELSE dd.price END)::numeric(18,2) AS debit,
                (CASE WHEN dd.signbestan THEN dd.price ELSE 0 END)::numeric(18,2) AS credit,
                ($1 + sum(CASE WHEN dd.signbestan THEN -dd.price ELSE dd.price END) OVER (ORDER BY d.rdate, d.rnumber, dd.id))::numeric(18,2) AS man,
                dd.id
            FROM accdocumentdetails dd JOIN accdocuments d ON d.id = dd.accdocumentid
            WHERE dd.hesabid = $2 AND ($3 IS NULL OR d.financialyearid = $3) AND (%s)) r
        ORDER BY r.rdate, r.rnumber, r.id', "where") USING before, hesabid, finantionalyearid;
END $$;

-- Recomputes the stock of the goods whose ids the "where" list names (a parenthesised list or
-- subquery) from every store receipt line: goods into a store add, goods out of one subtract, in
-- base units (the line's unit ratio).
CREATE FUNCTION _update_supplykala("where" varchar) RETURNS void
LANGUAGE plpgsql SET search_path = dbo, public AS $$
BEGIN
    EXECUTE format(
        'UPDATE _kala k SET supply = coalesce((
            SELECT sum(CASE WHEN r.storein IS NOT NULL THEN d.value ELSE -d.value END * coalesce(ku.ratiomaster, 1))
            FROM storereceiptdetails d JOIN storereceipts r ON r.id = d.storereceiptid
                LEFT JOIN kalaunit ku ON ku.kalaid = d.kalaid AND ku.unitid = d.unitid
            WHERE d.kalaid = k.sel), 0)
        WHERE k.sel IN %s', "where");
END $$;

-- val = 1 when the debit and credit rows posted for the receipt do not balance, else 0.
CREATE FUNCTION _checkghabzdocumentbyid(ghabzid integer) RETURNS TABLE (val integer)
LANGUAGE sql STABLE SET search_path = dbo, public AS $$
    SELECT CASE WHEN coalesce(sum(CASE WHEN dd.signbestan THEN dd.price ELSE -dd.price END), 0) <> 0 THEN 1 ELSE 0 END
    FROM accdocumentfactorghabzs m JOIN accdocumentdetails dd ON dd.id = m.accdocumentdetailid
    WHERE m.ghabzid = $1
$$;

-- One row for each account of the document whose balance now passes its limit (maxbed for a
-- debit balance, maxbes for a credit one); none when its accounts have no limits.
CREATE FUNCTION _select_checkbedbes(accid integer) RETURNS TABLE ("HesabID" integer, "Mandah" numeric(18,2))
LANGUAGE sql STABLE SET search_path = dbo, public AS $$
    SELECT a.id, b.balance
    FROM account_hesab a
        CROSS JOIN LATERAL (SELECT coalesce(sum(CASE WHEN dd.signbestan THEN -dd.price ELSE dd.price END), 0)::numeric(18,2) AS balance
            FROM accdocumentdetails dd WHERE dd.hesabid = a.id) b
    WHERE a.id IN (SELECT dd.hesabid FROM accdocumentdetails dd WHERE dd.accdocumentid = $1)
        AND ((a.maxbed IS NOT NULL AND b.balance > a.maxbed) OR (a.maxbes IS NOT NULL AND -b.balance > a.maxbes))
$$;

-- Renumbers the documents of financial year fan in date order (date, time, id); date, the date
-- of the document just written, changes nothing of that order.
CREATE FUNCTION _update_setrnumberazdate(fan integer, date varchar) RETURNS void
LANGUAGE sql SET search_path = dbo, public AS $$
    UPDATE accdocuments d SET rnumber = n.rn
    FROM (SELECT x.id, row_number() OVER (ORDER BY x.rdate, x.rtime, x.id) AS rn FROM accdocuments x WHERE x.financialyearid = $1) n
    WHERE d.id = n.id
$$;
