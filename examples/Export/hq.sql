-- A small seed for the head-office server's stand-in: the source tables of the README's examples.
DROP TABLE IF EXISTS store;
CREATE TABLE store (buyer_id varchar(20), store varchar(20), st_name varchar(255));
INSERT INTO store VALUES ('B01', 'S01', 'North shop'), ('B02', 'S02', 'South shop');

DROP TABLE IF EXISTS sku;
CREATE TABLE sku (sku varchar(20), style varchar(20), clr varchar(20), size varchar(20), pname varchar(255));
INSERT INTO sku VALUES ('K01', 'A100', 'RED', 'M', 'Shirt'), ('K02', 'A100', 'BLUE', 'L', 'Shirt'), ('K03', 'B200', 'GREY', 'M', NULL);
