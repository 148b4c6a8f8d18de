-- Tables the library reads by name.

-- DACommon.GetTableName / DBHelper.GetTableName: mapping name to real table name
create table TTableMapping (
    FMappingName varchar(100) not null,
    FTableName varchar(100) not null
);

-- DBMaxCode: last number issued per key
create table TMaxRecord (
    FName varchar(200) not null,
    FMaxValue int not null
);

-- DBHelper.GetMappingFlowID: flow of each entity
create table TFlowMapping (
    FEntityName varchar(100) not null,
    FFlowID varchar(100) not null
);
