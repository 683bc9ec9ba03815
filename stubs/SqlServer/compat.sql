-- Stands in for Microsoft SQL Server: a TDS 7.4 front over PostgreSQL for running the project here.
-- This file: the T-SQL operators and functions that the stand-in's rewritten statements rely on, in schema dbo
-- (the stand-in's connections use search_path dbo, public). Load it before schema.sql; it can be run again (what exists is kept).

CREATE SCHEMA IF NOT EXISTS dbo;

-- String concatenation with + (NULL + 'x' is NULL, as in T-SQL).
DO $$ BEGIN CREATE OPERATOR dbo.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = pg_catalog.textcat); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;

-- NOT of a bit value, as EF writes it: ~x.
CREATE OR REPLACE FUNCTION dbo.tsql_bit_not(boolean) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT NOT $1';
DO $$ BEGIN CREATE OPERATOR dbo.~ (RIGHTARG = boolean, FUNCTION = dbo.tsql_bit_not); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
