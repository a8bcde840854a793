-- Stand-in for the platform's user store: the users that WebUserDictionary (stubs/) loads.
-- Roles holds the user's role names, comma separated, first role first.
create table if not exists WebUser (
    UserName text primary key,
    IsAdministrator integer not null default 0,
    Remark text,
    Roles text
);
