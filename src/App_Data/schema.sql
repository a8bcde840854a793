-- Tables of the elevator platform, with the columns that the controllers' queries name.
-- Dates are stored as text 'yyyy-MM-dd HH:mm:ss'; LngLat as 'longitude,latitude'.
create table if not exists Dt_MaintCo (Id integer primary key, CompCode text, CompName text, pId integer, LngLat text);
create table if not exists Dt_PropertyCo (Id integer primary key, CompCode text, CompName text, CompAddr text, LngLat text);
create table if not exists Dt_MaintPpl (Id integer primary key, Name text, CompId integer, LngLat text);
create table if not exists Dt_PropertyPpl (Id integer primary key, Name text, CompId integer, LngLat text);
create table if not exists Dt_GovPpl (Id integer primary key, Name text);
create table if not exists Dt_Account (Id integer primary key, UserName text, PpId integer);
create table if not exists Dt_Equip (Id integer primary key, DeviceId text, InstallAddr text, LngLat text,
    MaintId integer, PropId integer, ContractEmp text, NextMaint text);
create table if not exists Dt_Fault (Id integer primary key, EquipId integer, Submitter text, SubmitTime text,
    Content text, Remark text, Tel text, Pic text, Result integer not null default 0);
create table if not exists Dt_Complaint (Id integer primary key, EquipId integer, Submitter text, SubmitTime text,
    Content text, Remark text, Tel text, Pic text, Result integer not null default 0);
create table if not exists Dt_MaintTsk (Id integer primary key, MaintId integer, PropId integer, MpId text, PpId text,
    CreateTime text, Status integer not null default 0);
create table if not exists Dt_PatrolTsk (Id integer primary key, MaintId integer, PropId integer, MpId text, PpId text,
    CreateTime text, Status integer not null default 0);
create table if not exists Dt_Document (Id integer primary key, Title text, Content text, UploadTime text);
