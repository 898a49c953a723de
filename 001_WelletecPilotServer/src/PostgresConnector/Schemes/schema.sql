CREATE SCHEMA IF NOT EXISTS dbp;

-- main file tables

-- messages file tables
