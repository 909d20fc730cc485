/* PRINTERY.FDB: tables, generators and the rows the program needs.
   Run by make-db.sh with Firebird's isql. Names are quoted in the exact case that
   BaseDal.FormatSql quotes them; generators are unquoted (GetGenerateID does not quote them).
   Flags are SMALLINT 0/1, times are DateTime ticks (BIGINT). */
SET SQL DIALECT 3;

CREATE DOMAIN D_INT AS INTEGER DEFAULT 0 NOT NULL;
CREATE DOMAIN D_FLAG AS SMALLINT DEFAULT 0 NOT NULL;
CREATE DOMAIN D_MONEY AS NUMERIC(18,4) DEFAULT 0 NOT NULL;
CREATE DOMAIN D_RATIO AS DOUBLE PRECISION DEFAULT 0 NOT NULL;
CREATE DOMAIN D_TICKS AS BIGINT DEFAULT 0 NOT NULL;
CREATE DOMAIN D_NAME AS VARCHAR(100);
CREATE DOMAIN D_REMARK AS VARCHAR(1000);
CREATE DOMAIN D_TEXT AS BLOB SUB_TYPE TEXT;

CREATE TABLE "Comrade" ("ComradeID" INTEGER NOT NULL PRIMARY KEY, "Name" D_NAME, "Type" D_INT, "Address" D_REMARK,
  "Linkman" D_NAME, "Tel" D_NAME, "OtherLink" D_NAME, "Email" D_NAME, "PayMode" D_INT, "MaterialFeeRatio" D_INT,
  "FeeRatio" D_INT, "Expenditure" D_MONEY, "ConsignMode" D_INT);

CREATE TABLE "Discount" ("DiscountID" INTEGER NOT NULL PRIMARY KEY, "Customer" D_INT, "Materials" INTEGER,
  "Templet" INTEGER, "Workshop" INTEGER, "PostProcess" INTEGER, "Operator" D_INT, "OperateTime" D_TICKS);

CREATE TABLE "Manuscript" ("ManuscriptID" INTEGER NOT NULL PRIMARY KEY, "Name" D_NAME);

CREATE TABLE "Material" ("MaterialID" INTEGER NOT NULL PRIMARY KEY, "Name" D_NAME, "Unit" D_NAME,
  "ProcessPrice" D_MONEY, "Stock" D_TICKS, "LockedStock" D_TICKS, "Spec" D_INT, "GM" D_RATIO, "TPrice" D_MONEY,
  "Width" D_INT, "Height" D_INT, "Type" D_INT);

/* stock movements of customers' own materials: Type 0 in, 1 out; Status 1 locked, 2 used */
CREATE TABLE "MaterialInOut" ("MaterialInOutID" INTEGER NOT NULL PRIMARY KEY, "MaterialID" D_INT, "Customer" D_INT,
  "Type" D_INT, "Status" D_INT, "Amount" D_INT);

CREATE TABLE "OpenSize" ("OpenSizeID" INTEGER NOT NULL PRIMARY KEY, "Papers" D_INT, "Spec" D_INT, "Width" D_INT, "Height" D_INT);

CREATE TABLE "Part" ("PartID" INTEGER NOT NULL PRIMARY KEY, "Name" D_NAME, "Processing" D_INT, "Material" D_INT,
  "P" D_INT, "Width" D_INT, "Height" D_INT, "Amount" D_INT, "JustAmount" D_INT, "WasteAmount" D_INT,
  "IsBorrow" D_FLAG, "OpenSize" D_INT, "IsCustomerMaterial" D_FLAG, "MaterialRemark" D_REMARK, "MaterialFee" D_MONEY,
  "FinalMaterialFee" D_MONEY, "FinalMaterialFeeRemark" D_REMARK, "Manuscripts" D_REMARK, "PrintMode" D_INT,
  "PrintRemark" D_REMARK, "PrintFee" D_MONEY, "FinalPrintFee" D_MONEY, "FinalPrintFeeRemark" D_REMARK,
  "Multiple" D_INT, "IsOverSize" D_FLAG, "IsOtherColor" D_FLAG, "ArtFee" D_MONEY, "FinalArtFee" D_MONEY,
  "ArtFeeRemark" D_REMARK, "BackPrintFee" D_MONEY, "BackFinalPrintFee" D_MONEY, "BackIsOtherColor" D_FLAG,
  "BackArtFee" D_MONEY, "BackFinalArtFee" D_MONEY, "BackArtFeeRemark" D_REMARK, "IsSameOfBack" D_FLAG,
  "Machine" D_INT, "IsNeedSplit" D_FLAG, "MaterialCalculateLog" D_TEXT, "MaterialHasError" D_FLAG,
  "PrintFeeCalculateLog" D_TEXT, "PrintFeeHasError" D_FLAG, "BackPrintFeeCalculateLog" D_TEXT,
  "BackPrintFeeHasError" D_FLAG, "TempletFee" D_MONEY, "TempletRemark" D_REMARK, "FinalTempletFee" D_MONEY,
  "PrintPapers" D_INT);

CREATE TABLE "PartArt" ("PartArtID" INTEGER NOT NULL PRIMARY KEY, "Part" D_INT, "Art" D_INT, "IsBack" D_FLAG,
  "Data" D_TEXT, "Fee" D_MONEY, "FinalFee" D_MONEY, "FinalFeeRemark" D_REMARK, "CalculateLog" D_TEXT, "HasError" D_FLAG);

CREATE TABLE "PartColor" ("PartColorID" INTEGER NOT NULL PRIMARY KEY, "Part" D_INT, "IsBack" D_FLAG, "C" D_FLAG,
  "M" D_FLAG, "Y" D_FLAG, "K" D_FLAG, "HasSpecial" D_FLAG, "Special" D_NAME, "Gold" D_FLAG, "Argent" D_FLAG,
  "HasGoldSpecial" D_FLAG, "GoldSpecial" D_NAME);

CREATE TABLE "PostProcess" ("PostProcessID" INTEGER NOT NULL PRIMARY KEY, "PostProcessType" D_INT, "Processing" D_INT,
  "Fee" D_MONEY, "Data" D_TEXT, "FinalFee" D_MONEY, "FinalFeeRemark" D_REMARK, "CalculateLog" D_TEXT, "HasError" D_FLAG);

CREATE TABLE "PostProcessCalculate" ("PostProcessCalculateID" INTEGER NOT NULL PRIMARY KEY, "PrintMachine" D_INT,
  "PostProcessType" D_INT, "Customer" D_INT, "Config" D_TEXT);

CREATE TABLE "PostProcessGroup" ("PostProcessGroupID" INTEGER NOT NULL PRIMARY KEY, "Name" D_NAME);

CREATE TABLE "PostProcessType" ("PostProcessTypeID" INTEGER NOT NULL PRIMARY KEY, "Name" D_NAME, "Calculator" D_REMARK, "Group" D_INT);

CREATE TABLE "PrintArts" ("PrintArtsID" INTEGER NOT NULL PRIMARY KEY, "Name" D_NAME, "Calculator" D_REMARK,
  "Group" D_INT, "IsDouble" D_FLAG);

CREATE TABLE "PrintArtsCalculate" ("PrintArtsCalculateID" INTEGER NOT NULL PRIMARY KEY, "PrintMachine" D_INT,
  "Customer" D_INT, "PrintArts" D_INT, "Config" D_TEXT);

CREATE TABLE "PrintArtsGroup" ("PrintArtsGroupID" INTEGER NOT NULL PRIMARY KEY, "Name" D_NAME);

CREATE TABLE "PrintFeeCalculate" ("PrintFeeCalculateID" INTEGER NOT NULL PRIMARY KEY, "Customer" D_INT,
  "PrintMachine" D_INT, "Config" D_TEXT);

CREATE TABLE "PrintMachine" ("PrintMachineID" INTEGER NOT NULL PRIMARY KEY, "Name" D_NAME, "BuyDate" BIGINT, "Describe" D_REMARK);

CREATE TABLE "PrintModeCalculate" ("PrintModeCalculateID" INTEGER NOT NULL PRIMARY KEY, "PrintMachine" D_INT,
  "PrintMode" D_INT, "Expression" D_REMARK);

CREATE TABLE "Processing" ("ProcessingID" INTEGER NOT NULL PRIMARY KEY, "ProcessingCode" D_NAME, "Addin" D_INT,
  "AddinTo" D_INT, "IsPrinted" D_FLAG, "Customer" D_INT, "Type" D_INT, "Status" D_INT, "Name" D_NAME, "Tel" D_NAME,
  "Linkman" D_NAME, "Amount" D_INT, "Unit" D_NAME, "Width" D_INT, "Height" D_INT, "Remark" D_REMARK,
  "ConsignMode" D_INT, "ConsignTime" BIGINT, "Consignee" D_NAME, "ConsignAddress" D_REMARK, "OrderTime" D_TICKS,
  "Operator" D_INT, "OperateTime" D_TICKS, "MaterialsFee" D_MONEY, "FinalMaterialsFee" D_MONEY,
  "MaterialsDiscount" D_RATIO, "MaterialsRemark" D_REMARK, "TempletFee" D_MONEY, "TempletDiscount" D_RATIO,
  "TempletRemark" D_REMARK, "FinalTempletFee" D_MONEY, "PrintFee" D_MONEY, "PrintDiscount" D_RATIO,
  "PrintRemark" D_REMARK, "FinalPrintFee" D_MONEY, "PostProcessFee" D_MONEY, "PostProcessDiscount" D_RATIO,
  "PostProcessRemark" D_REMARK, "FinalPostProcessFee" D_MONEY, "Fee" D_MONEY, "FinalFee" D_MONEY, "PreFee" D_MONEY,
  "TempletsRemark" D_REMARK, "PostProcessesRemark" D_REMARK, "ArtFee" D_MONEY, "FinalArtFee" D_MONEY,
  "OpenSize" D_INT, "ConsignFee" D_MONEY, "ProductMode" D_INT, "FinishTime" BIGINT, "FinishOperator" D_INT,
  "FactConsignTime" BIGINT, "FactConsignOperator" D_INT, "CancellTime" BIGINT, "CancellOperator" D_INT,
  "BargainFee" D_MONEY, "PSID" D_INT, "PSAmount" D_INT);

CREATE TABLE "Templet" ("TempletID" INTEGER NOT NULL PRIMARY KEY, "Processing" D_INT, "TempletType" D_INT,
  "IsCustomer" D_FLAG, "ObverseAmount" D_INT, "ReverseAmount" D_INT, "Factory" D_INT, "Remark" D_REMARK,
  "Fee" D_MONEY, "FinalFee" D_MONEY, "FinalFeeRemark" D_REMARK, "Part" D_INT, "CalculateLog" D_TEXT, "HasError" D_FLAG);

CREATE TABLE "TempletCalculate" ("TempletCalculateID" INTEGER NOT NULL PRIMARY KEY, "PrintMachine" D_INT,
  "Customer" D_INT, "TempletType" D_INT, "Price" D_MONEY, "CustomerPrice" D_MONEY);

CREATE TABLE "Environment" ("Key" VARCHAR(50) NOT NULL PRIMARY KEY, "Value" D_REMARK, "Describe" D_REMARK);

CREATE TABLE "Users" ("UserID" INTEGER NOT NULL PRIMARY KEY, "Name" D_NAME, "LoginName" D_NAME, "Password" D_NAME,
  "Permission" D_TICKS, "Type" D_INT, "IsStop" D_FLAG, "Operator" D_INT, "OperateTime" D_TICKS);

CREATE GENERATOR GEN_NEW_COMRADE_ID;
CREATE GENERATOR GEN_NEW_DISCOUNT_ID;
CREATE GENERATOR GEN_NEW_MATERIAL_ID;
CREATE GENERATOR GEN_NEW_OPENSIZE_ID;
CREATE GENERATOR GEN_NEW_PART_ID;
CREATE GENERATOR GEN_NEW_PARTART_ID;
CREATE GENERATOR GEN_NEW_PARTCOLOR_ID;
CREATE GENERATOR GEN_NEW_POSTPROCESS_ID;
CREATE GENERATOR GEN_NEW_POSTPROCESSCALCULATE_ID;
CREATE GENERATOR GEN_NEW_PRINTARTSCALCULATE_ID;
CREATE GENERATOR GEN_NEW_PRINTFEECALCULATE_ID;
CREATE GENERATOR GEN_NEW_PRINTMACHINE_ID;
CREATE GENERATOR GEN_NEW_PRINTMODECALCULATE_ID;
CREATE GENERATOR GEN_NEW_PROCESSING_ID;
CREATE GENERATOR GEN_NEW_TEMPLET_ID;
CREATE GENERATOR GEN_NEW_TEMPLETCALCULATE_ID;
CREATE GENERATOR GEN_NEW_USERS_ID;
COMMIT;

/* settings; the admin's first password is "admin" (MD5 of the password followed by PASSWORD_MD5KEY, Base64) */
INSERT INTO "Environment" VALUES ('MD5KEY', 'Printery#2010', 'MD5密钥');
INSERT INTO "Environment" VALUES ('PASSWORD_MD5KEY', 'Printery#2010', '登录密码的MD5密钥');
INSERT INTO "Environment" VALUES ('COMPANY_NAME', '示例印务', '公司简称');
INSERT INTO "Environment" VALUES ('COMPANY_FULLNAME', '示例印务有限公司', '公司全称');
INSERT INTO "Environment" VALUES ('SYSTEM_NAME', '印务报价管理系统', '系统名称');
INSERT INTO "Environment" VALUES ('DEFAULT_MATERIAL_RATIO', '100', '默认材料费用系数');
INSERT INTO "Environment" VALUES ('DEFAULT_FEE_RATIO', '100', '默认费用系数');
INSERT INTO "Environment" VALUES ('FIXED_MATERIAL_PRICE', 'False', '材料价格固定');
INSERT INTO "Environment" VALUES ('ENABLE_NOSTOCK_ORDER', 'True', '允许无库存下单');
INSERT INTO "Users" VALUES (GEN_ID(GEN_NEW_USERS_ID, 1), '管理员', 'admin', '+B4sUKlcQTdoyu+BhU0PIA==', 32767, 1, 0, 0, 0);

INSERT INTO "Manuscript" VALUES (1, '文件');
INSERT INTO "Manuscript" VALUES (2, '样稿');
INSERT INTO "Manuscript" VALUES (3, '菲林');
INSERT INTO "Manuscript" VALUES (4, 'PS版');
INSERT INTO "PrintArtsGroup" VALUES (1, '表面工艺');
INSERT INTO "PrintArtsGroup" VALUES (2, '烫印');
INSERT INTO "PostProcessGroup" VALUES (1, '装订');
INSERT INTO "PostProcessGroup" VALUES (2, '成型');
INSERT INTO "PrintArts" VALUES (1, '烫金', 'Printery.UI.Code.Calculate.TangJinCalculator', 2, 0);
INSERT INTO "PrintArts" VALUES (2, '套号', 'Printery.UI.Code.Calculate.TaoHaoCalculator', 0, 0);
INSERT INTO "PrintArts" VALUES (3, '压纹', 'Printery.UI.Code.Calculate.YaWenCalculator', 1, 1);
INSERT INTO "PrintArts" VALUES (4, '不干胶', 'Printery.UI.Code.Calculate.BuGanJiaoCalculator', 0, 0);
INSERT INTO "PrintArts" VALUES (5, '覆膜', 'Printery.UI.Code.Calculate.FuMoCalculator', 1, 1);
INSERT INTO "PrintArts" VALUES (6, '压痕', 'Printery.UI.Code.Calculate.YaHenCalculator', 0, 0);
INSERT INTO "PrintArts" VALUES (7, '凹凸', 'Printery.UI.Code.Calculate.AoTuCalculator', 1, 0);
INSERT INTO "PostProcessType" VALUES (1, '折页', 'Printery.UI.Code.Calculate.ZheYeCalculator', 1);
INSERT INTO "PostProcessType" VALUES (2, '刚刀版', 'Printery.UI.Code.Calculate.GangDaoBanCalculator', 2);
INSERT INTO "PostProcessType" VALUES (3, '粘袋', 'Printery.UI.Code.Calculate.ZhanDaiCalculator', 2);
INSERT INTO "PostProcessType" VALUES (4, '信封', 'Printery.UI.Code.Calculate.XinFengCalculator', 2);
INSERT INTO "PostProcessType" VALUES (5, '信板', 'Printery.UI.Code.Calculate.XinBanCalculator', 2);
INSERT INTO "PostProcessType" VALUES (6, '手提袋', 'Printery.UI.Code.Calculate.ShouTiDaiCalculator', 2);
INSERT INTO "OpenSize" VALUES (GEN_ID(GEN_NEW_OPENSIZE_ID, 1), 8, 1, 39, 27);
INSERT INTO "OpenSize" VALUES (GEN_ID(GEN_NEW_OPENSIZE_ID, 1), 16, 1, 27, 19);
INSERT INTO "OpenSize" VALUES (GEN_ID(GEN_NEW_OPENSIZE_ID, 1), 8, 2, 42, 29);
INSERT INTO "OpenSize" VALUES (GEN_ID(GEN_NEW_OPENSIZE_ID, 1), 16, 2, 29, 21);
INSERT INTO "PrintMachine" VALUES (GEN_ID(GEN_NEW_PRINTMACHINE_ID, 1), '四开机', NULL, '');
COMMIT;
