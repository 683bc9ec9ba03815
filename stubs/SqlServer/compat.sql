-- Stands in for Microsoft SQL Server: a TDS 7.4 front over PostgreSQL for running the project here.
-- This file: the T-SQL operators and functions that the stand-in's rewritten statements rely on, in schema dbo
-- (the stand-in's connections use search_path dbo, public). Load it before schema.sql; it can be run again (what exists is kept).

CREATE SCHEMA IF NOT EXISTS dbo;

-- String concatenation with + (NULL + 'x' is NULL, as in T-SQL).
DO $$ BEGIN CREATE OPERATOR dbo.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = pg_catalog.textcat); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;

-- A bit column compared with 1 or 0.
CREATE OR REPLACE FUNCTION dbo.tsql_bool_eq_int(boolean, integer) RETURNS boolean
    LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1 = ($2 <> 0)';
CREATE OR REPLACE FUNCTION dbo.tsql_int_eq_bool(integer, boolean) RETURNS boolean
    LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $2 = ($1 <> 0)';
CREATE OR REPLACE FUNCTION dbo.tsql_bool_ne_int(boolean, integer) RETURNS boolean
    LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1 <> ($2 <> 0)';
CREATE OR REPLACE FUNCTION dbo.tsql_int_ne_bool(integer, boolean) RETURNS boolean
    LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $2 <> ($1 <> 0)';
DO $$ BEGIN CREATE OPERATOR dbo.= (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = dbo.tsql_bool_eq_int); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR dbo.= (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = dbo.tsql_int_eq_bool); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR dbo.<> (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = dbo.tsql_bool_ne_int); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR dbo.<> (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = dbo.tsql_int_ne_bool); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;

-- NOT of a bit value, as EF writes it: ~x.
CREATE OR REPLACE FUNCTION dbo.tsql_bit_not(boolean) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT NOT $1';
DO $$ BEGIN CREATE OPERATOR dbo.~ (RIGHTARG = boolean, FUNCTION = dbo.tsql_bit_not); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;

-- SUM with T-SQL's result types (SUM(int) is int, SUM(bigint) is bigint); the stand-in writes SUM( as dbo.tsql_sum(.
CREATE OR REPLACE FUNCTION dbo.tsql_sum_int2(integer, smallint) RETURNS integer
    LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN $2 IS NULL THEN $1 ELSE coalesce($1, 0) + $2 END';
DO $$ BEGIN CREATE AGGREGATE dbo.tsql_sum(smallint) (SFUNC = dbo.tsql_sum_int2, STYPE = integer); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE AGGREGATE dbo.tsql_sum(integer) (SFUNC = pg_catalog.int4pl, STYPE = integer); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE AGGREGATE dbo.tsql_sum(bigint) (SFUNC = pg_catalog.int8pl, STYPE = bigint); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE AGGREGATE dbo.tsql_sum(numeric) (SFUNC = pg_catalog.numeric_add, STYPE = numeric); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE AGGREGATE dbo.tsql_sum(real) (SFUNC = pg_catalog.float4pl, STYPE = real); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE AGGREGATE dbo.tsql_sum(double precision) (SFUNC = pg_catalog.float8pl, STYPE = double precision); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
