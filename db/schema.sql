-- The tables that Security reads, with the columns its code names.
CREATE TABLE tbl_mst_tables ( SPName VARCHAR(100), tblName VARCHAR(100) );
CREATE TABLE tbl_mst_operation ( SPName VARCHAR(100), tblName VARCHAR(100), operation VARCHAR(10) );
CREATE TABLE tbl_mst_policyStatement ( tblName VARCHAR(100), readPS VARCHAR(2000) NOT NULL, writePS VARCHAR(2000) NOT NULL, deletePS VARCHAR(2000) NOT NULL );
CREATE TABLE tbl_mst_location ( loc_code VARCHAR(10), loc_name VARCHAR(100), loc_type CHAR(1), province_code VARCHAR(10) );
CREATE TABLE tbl_mst_province ( province_code VARCHAR(10), branch_code VARCHAR(10) );
CREATE TABLE tbl_gen_warranty ( mobile_slno VARCHAR(30), loc_code VARCHAR(10), mobile_type CHAR(2), stk_code CHAR(20) );
CREATE TABLE tbl_mst_customer ( custm_code VARCHAR(20), custm_name VARCHAR(100) );
CREATE TABLE tbl_mst_stock ( cat_code VARCHAR(10), upd_dt DATETIME );
