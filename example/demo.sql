-- The example site's table, with a few rows and its TTableMapping row.
drop table if exists TDemo;
create table TDemo (
    FID varchar(36) not null,
    FName varchar(50),
    FSort int
);
insert into TDemo (FID, FName, FSort) values ('1', 'Alpha', 1);
insert into TDemo (FID, FName, FSort) values ('2', 'Beta', 2);
insert into TDemo (FID, FName, FSort) values ('3', 'Gamma', 3);
delete from TTableMapping where FMappingName = 'Demo';
insert into TTableMapping (FMappingName, FTableName) values ('Demo', 'TDemo');
