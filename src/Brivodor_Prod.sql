CREATE TABLE Product_Details (
    ItemNumber VARCHAR(30) NOT NULL PRIMARY KEY,
    PrimaryCategory VARCHAR(100),
    Status VARCHAR(30),
    LastUpdate DATETIME,
    ProductDescription VARCHAR(200),
    SecondLevelDescription VARCHAR(200),
    ThirdLevelDescription VARCHAR(200),
    Material VARCHAR(200),
    ProductionTime VARCHAR(50),
    PrimaryProductOption VARCHAR(100),
    ColorOptions1 VARCHAR(500),
    Specifications VARCHAR(1000),
    Misc1 VARCHAR(1000),
    Misc2 VARCHAR(1000),
    Misc3 VARCHAR(1000),
    Misc4 VARCHAR(1000),
    Packaging VARCHAR(1000),
    ShippingSpecifications VARCHAR(1000),
    SafetySpecifications VARCHAR(1000)
);

CREATE TABLE Packaging (
    ItemNumber VARCHAR(30) NOT NULL PRIMARY KEY,
    UnitWeight DECIMAL(10, 4),
    PackQty1 INT, CartonSize1 VARCHAR(30),
    PackQty2 INT, CartonSize2 VARCHAR(30),
    PackQty3 INT, CartonSize3 VARCHAR(30),
    PackQty4 INT, CartonSize4 VARCHAR(30),
    PackQty5 INT, CartonSize5 VARCHAR(30),
    PackQty6 INT, CartonSize6 VARCHAR(30),
    PackQty7 INT, CartonSize7 VARCHAR(30)
);

CREATE TABLE Product_Categories (
    ID INT NOT NULL PRIMARY KEY,
    Name VARCHAR(100)
);

CREATE TABLE Product_SubCategories (
    CategoryID INT,
    Name VARCHAR(100)
);
