-- A small sample database for trying the program (start.sh --seed). Tests make their own rows.
-- Sign in as admin with the password Admin@123.
SET search_path = dbo, public;

INSERT INTO users (id, username, password, active, usergroupid, fullname) VALUES
    (1, 'admin', '$2a$11$lcRx7mVImytFM76WYeod5O.qIuoRDttw/i7NVsEpLpM5HZ7LdhYUy', true, 1, 'مدیر سیستم');
SELECT setval('users_id_seq', 1);
INSERT INTO usergroupformview VALUES (1, 'frmStoreRecieptHavala', 'حواله انبار', true, true, true, true, true, true, true, true);
INSERT INTO aspnetroles VALUES ('1', 'Admin', 'ADMIN', NULL);
INSERT INTO tablet (serialnumber, serialsecret, isexpire, userid) VALUES ('WTAP-2468', 'A1B2C3D4E5F60718293A4B5C6D7E8F90', false, 1);

INSERT INTO financialyear (id, titledate, startdate, enddate, state) VALUES (1, '1405', '1405/01/01', '1405/12/29', 1);
SELECT setval('financialyear_id_seq', 1);

-- Banks
INSERT INTO codingcategory (id, latinname) VALUES (1, 'Bank');
INSERT INTO coding (id, categoryid, title, isdeleted) VALUES (1, 1, 'بانک ملت', false), (2, 1, 'بانک ملی', false), (3, 1, 'بانک صادرات', false);
SELECT setval('codingcategory_id_seq', 1), setval('coding_id_seq', 3);

-- Accounts: customers, the cash box, cheques received, discounts, a bank account with a card terminal
INSERT INTO account_hesab (id, code, nam, nam_khanivadegi, typeid, hesabkoltitle, hesabkolfathertitle) VALUES
    (1, '1001', 'علی', 'رضایی', 1, 'حساب‌های دریافتنی', 'دارایی‌های جاری'),
    (2, '1002', 'مریم', 'احمدی', 1, 'حساب‌های دریافتنی', 'دارایی‌های جاری'),
    (3, '1003', 'فروشگاه', 'نگین', 1, 'حساب‌های دریافتنی', 'دارایی‌های جاری'),
    (10, '2001', 'صندوق', 'مرکزی', 2, 'موجودی نقد', 'دارایی‌های جاری'),
    (11, '2002', 'اسناد', 'دریافتنی', 2, 'اسناد دریافتنی', 'دارایی‌های جاری'),
    (12, '2003', 'تخفیفات', 'نقدی', 3, 'تخفیفات فروش', 'درآمدها'),
    (13, '2004', 'بانک ملت', 'جاری ۱۲۳۴', 2, 'موجودی نزد بانک', 'دارایی‌های جاری'),
    (14, '2005', 'کنترل نقدینگی', 'ملت', 2, 'موجودی نزد بانک', 'دارایی‌های جاری');
SELECT setval('account_hesab_id_seq', 14);
INSERT INTO hesabbank (hesabid, bankid, codeshobe, tiltleshobah, shomarejari, controlnaghdinegiid, shabanumber, cartnumber, pos, isnotshow)
    VALUES (13, 1, '1234', 'شعبه مرکزی', '1234567890', 14, 'IR120120000000001234567890', '6104337812345678', 1, false);

-- Default accounts and the store of waybills, shared by every user
INSERT INTO settinglist (ksetproperties, userid, listid) VALUES
    ('THesabGhabzDaryaftSandogh', NULL, 10), ('THesabGhabzDaryaftDaftarCheck', NULL, 11), ('THesabTakhfifGhabz', NULL, 12),
    ('StoreinFactorSell', NULL, 1), ('GroupListFast', NULL, 1), ('GroupListFast', NULL, 2), ('KPriceTypesWeb', NULL, 1);

-- Goods with units, groups and prices
INSERT INTO _unit (sel, title) VALUES (1, 'عدد'), (2, 'کارتن');
SELECT setval('_unit_sel_seq', 2);
INSERT INTO _kala (sel, num, title, technicalcode, priceforush, showprice, defprice) VALUES
    (1, 'K-001', 'روغن مایع ۱ لیتری', 'OIL-1L', 1850000, 1850000, 1800000),
    (2, 'K-002', 'برنج ایرانی ۵ کیلویی', 'RICE-5', 9500000, 9500000, 9300000),
    (3, 'K-003', 'چای سیاه ۵۰۰ گرمی', 'TEA-500', 2600000, 2600000, 2550000),
    (4, 'K-004', 'دستمال کاغذی', 'TISSUE', 450000, 450000, 440000),
    (5, 'K-005', 'مایع ظرفشویی', 'DISH-1', 780000, 780000, 760000);
SELECT setval('_kala_sel_seq', 5);
INSERT INTO kalaunit (kalaid, unitid, ratiomaster, isdefultunit) VALUES
    (1, 1, 1, 1), (1, 2, 12, 0), (2, 1, 1, 1), (3, 1, 1, 1), (3, 2, 24, 0), (4, 1, 1, 1), (5, 1, 1, 1);
INSERT INTO groupkala (id, code, name) VALUES (1, 'G1', 'مواد غذایی'), (2, 'G2', 'شوینده و بهداشتی');
SELECT setval('groupkala_id_seq', 2);
INSERT INTO kalagroups (groupkalaid, kalaid) VALUES (1, 1), (1, 2), (1, 3), (2, 4), (2, 5);

-- Opening stock: one receipt into store 1, then the stock computed from it
INSERT INTO storereceipts (id, receiptnumber, rdate, storein, type, financialyearid, createduser) VALUES
    (1, '1', '1405/01/01', 1, 1, 1, 1);
SELECT setval('storereceipts_id_seq', 1);
INSERT INTO storereceiptdetails (storereceiptid, kalaid, unitid, value, createduser) VALUES
    (1, 1, 1, 120, 1), (1, 2, 1, 40, 1), (1, 3, 2, 3, 1), (1, 4, 1, 200, 1), (1, 5, 1, 0, 1);
SELECT _update_supplykala('(1,2,3,4,5)');

-- The opening document: the customers' opening balances against the cash box
INSERT INTO accdocuments (id, rnumber, rnumberfinal, rdate, rtime, state, description, documenttype, version, financialyearid, createduser)
    VALUES (1, 1, 1, '1405/01/01', '08:00', 'F', 'سند افتتاحیه', 1, 1, 1, 1);
SELECT setval('accdocuments_id_seq', 1);
INSERT INTO accdocumentdetails (accdocumentid, hesabid, description, price, signbestan) VALUES
    (1, 1, 'مانده افتتاحیه', 25000000, false), (1, 2, 'مانده افتتاحیه', 12000000, false), (1, 10, 'مانده افتتاحیه', 37000000, true);
