-- Stand-in part of the repository: the T-SQL functions and operators that the project's queries call, defined in
-- PostgreSQL (SQL Server can't be had here). Loaded before db/schema.sql.
CREATE SCHEMA IF NOT EXISTS dbo;

CREATE OR REPLACE FUNCTION isnull(a anycompatible, b anycompatible) RETURNS anycompatible
    LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE(a, b)';
CREATE OR REPLACE FUNCTION iif(c boolean, a anycompatible, b anycompatible) RETURNS anycompatible
    LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN c THEN a ELSE b END';
CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp
    LANGUAGE sql STABLE AS 'SELECT localtimestamp';
CREATE OR REPLACE FUNCTION len(s text) RETURNS int
    LANGUAGE sql IMMUTABLE AS 'SELECT length(rtrim(s))';
-- DATEDIFF(day, a, b): the number of day (or other part) boundaries crossed from a to b
CREATE OR REPLACE FUNCTION datediff(part text, a timestamp, b timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE lower(part)
        WHEN 'year' THEN date_part('year', b)::int - date_part('year', a)::int
        WHEN 'month' THEN (date_part('year', b)::int - date_part('year', a)::int) * 12 + date_part('month', b)::int - date_part('month', a)::int
        WHEN 'hour' THEN floor(extract(epoch FROM date_trunc('hour', b) - date_trunc('hour', a)) / 3600)::int
        WHEN 'minute' THEN floor(extract(epoch FROM date_trunc('minute', b) - date_trunc('minute', a)) / 60)::int
        WHEN 'second' THEN floor(extract(epoch FROM date_trunc('second', b) - date_trunc('second', a)))::int
        ELSE (b::date - a::date) END $$;
-- CONVERT(varchar(n), x [, style]): styles 23 (yyyy-mm-dd) and 120 (yyyy-mm-dd hh:mi:ss) for dates
CREATE OR REPLACE FUNCTION convert_varchar(x anyelement, style int DEFAULT NULL) RETURNS text LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE WHEN style IN (23, 120) AND pg_typeof(x) IN ('timestamp'::regtype, 'date'::regtype)
        THEN to_char(x::text::timestamp, CASE style WHEN 23 THEN 'YYYY-MM-DD' ELSE 'YYYY-MM-DD HH24:MI:SS' END)
        ELSE x::text END $$;
CREATE OR REPLACE FUNCTION convert_nvarchar(x anyelement, style int DEFAULT NULL) RETURNS text
    LANGUAGE sql IMMUTABLE AS 'SELECT convert_varchar(x, style)';
-- '+' on text concatenates, as in T-SQL
CREATE OR REPLACE FUNCTION tsql_concat(a text, b text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT a || b';
DROP OPERATOR IF EXISTS + (text, text);
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = tsql_concat);
-- bit columns are int here; a C# bool is written to them and compared with them as 0/1, as SQL Server does
UPDATE pg_cast SET castcontext = 'i' WHERE castsource = 'boolean'::regtype AND casttarget = 'integer'::regtype;
-- numeric compared with text (ValueDec IN @list of strings): T-SQL converts the text to numeric
CREATE OR REPLACE FUNCTION tsql_numeric_eq_text(a numeric, b text) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT a = b::numeric';
DROP OPERATOR IF EXISTS = (numeric, text);
CREATE OPERATOR = (LEFTARG = numeric, RIGHTARG = text, FUNCTION = tsql_numeric_eq_text);
-- int compared with text (SizeInt >= @SizeStrStart, a string): T-SQL converts the text to int
CREATE OR REPLACE FUNCTION tsql_int_ge_text(a int, b text) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT a >= b::numeric';
CREATE OR REPLACE FUNCTION tsql_int_le_text(a int, b text) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT a <= b::numeric';
DROP OPERATOR IF EXISTS >= (int, text);
CREATE OPERATOR >= (LEFTARG = int, RIGHTARG = text, FUNCTION = tsql_int_ge_text);
DROP OPERATOR IF EXISTS <= (int, text);
CREATE OPERATOR <= (LEFTARG = int, RIGHTARG = text, FUNCTION = tsql_int_le_text);
-- text compares without regard to case, as under SQL Server's default collation: the text columns are citext, and a
-- citext column compared with a text parameter (= @p, = ANY(@list)) compares as citext too
CREATE EXTENSION IF NOT EXISTS citext SCHEMA public;
CREATE OR REPLACE FUNCTION tsql_citext_eq_text(a citext, b text) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT a = b::citext';
CREATE OR REPLACE FUNCTION tsql_citext_ne_text(a citext, b text) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT a <> b::citext';
DROP OPERATOR IF EXISTS = (citext, text);
CREATE OPERATOR = (LEFTARG = citext, RIGHTARG = text, FUNCTION = tsql_citext_eq_text);
DROP OPERATOR IF EXISTS <> (citext, text);
CREATE OPERATOR <> (LEFTARG = citext, RIGHTARG = text, FUNCTION = tsql_citext_ne_text);
