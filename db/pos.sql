-- The shop's local database: the destination tables that DoExport fills, one per class in src/,
-- named after the class, with the destination columns of its transformations. The Access file's
-- stand-in is an SQLite file made from this schema (see README.md).

CREATE TABLE TAccFPrice (
    store VARCHAR(20),
    style VARCHAR(20),
    price1 DECIMAL(19,4),
    price2 DECIMAL(19,4),
    price3 DECIMAL(19,4),
    price4 DECIMAL(19,4),
    price5 DECIMAL(19,4)
);

CREATE TABLE TAccPrice (
    store VARCHAR(20),
    style VARCHAR(20),
    fprice DECIMAL(19,4)
);

CREATE TABLE TAccStylePrice (
    store VARCHAR(20),
    style VARCHAR(20),
    fprice DECIMAL(19,4)
);

CREATE TABLE TDefEmp (
    store VARCHAR(20),
    sex VARCHAR(1),
    posdis DECIMAL(18,2),
    emp_id VARCHAR(20) NOT NULL,
    emp_name VARCHAR(20)
);

CREATE TABLE TDefPayWay (
    payway VARCHAR(4),
    IfCash BOOLEAN NOT NULL,
    IfCharge BOOLEAN NOT NULL,
    DefaultCharge BOOLEAN NOT NULL,
    describ VARCHAR(30)
);

CREATE TABLE TDefSku (
    sku VARCHAR(250),
    style VARCHAR(20),
    clr VARCHAR(20),
    size VARCHAR(20),
    pname VARCHAR(60)
);

CREATE TABLE TDefStore (
    buyer_id VARCHAR(20),
    store VARCHAR(20),
    st_name VARCHAR(255)
);

CREATE TABLE TDefStyle (
    style VARCHAR(20),
    unit VARCHAR(20),
    remark VARCHAR(255),
    attrib20 VARCHAR(20),
    attrib1 VARCHAR(20),
    attrib2 VARCHAR(20),
    attrib3 VARCHAR(20),
    attrib4 VARCHAR(20),
    attrib5 VARCHAR(20),
    attrib6 VARCHAR(20),
    attrib7 VARCHAR(20),
    attrib8 VARCHAR(20),
    attrib9 VARCHAR(20),
    attrib10 VARCHAR(20),
    style_name VARCHAR(255),
    price DECIMAL(19,4)
);

CREATE TABLE TDefVip (
    vipno VARCHAR(20),
    sex VARCHAR(1),
    birthday VARCHAR(20),
    valid_date DATETIME,
    disc_type SMALLINT,
    card_no VARCHAR(20),
    id_no VARCHAR(20),
    vip_name VARCHAR(20),
    vip_ename VARCHAR(20)
);

CREATE TABLE TDefVipDis (
    brand VARCHAR(20),
    discount1 DECIMAL(19,4),
    discount2 DECIMAL(19,4),
    disc_type SMALLINT
);

CREATE TABLE TDefVipType (
    disc_type SMALLINT,
    type_name VARCHAR(50)
);

CREATE TABLE TSysUser (
    password VARCHAR(255),
    user_id VARCHAR(20),
    user_name VARCHAR(20)
);

CREATE TABLE VDefPosDis (
    id INTEGER,
    name VARCHAR(255),
    Describe TEXT,
    Type TINYINT,
    Vipcondition TEXT,
    Skucondition TEXT,
    Exestyle TINYINT,
    Execontent TEXT,
    Message VARCHAR(255),
    Datebegin VARCHAR(20),
    Dateend VARCHAR(20),
    Store VARCHAR(20),
    Novipdiscount TINYINT,
    Creater VARCHAR(20),
    Createtime VARCHAR(20),
    ConditionDes TEXT,
    abolished BOOLEAN NOT NULL
);

CREATE TABLE VDefPosDisSku (
    flowno INTEGER NOT NULL,
    posdisname VARCHAR(255),
    describe TEXT,
    message VARCHAR(255),
    dateend VARCHAR(20),
    novipdisc BOOLEAN NOT NULL,
    creater VARCHAR(20),
    createtime VARCHAR(20),
    datebeg VARCHAR(20)
);

CREATE TABLE VDefPosDisSkuDt (
    flowno INTEGER NOT NULL,
    sku VARCHAR(20),
    exetype INTEGER,
    execontent VARCHAR(50)
);

CREATE TABLE VDefPosDisSkuRel (
    flowno INTEGER NOT NULL,
    store VARCHAR(20),
    abolished BOOLEAN NOT NULL
);
