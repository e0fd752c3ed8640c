INSERT INTO Product_Details (ItemNumber, PrimaryCategory, Status, LastUpdate) VALUES
    ('PEN-100', 'Pens', 'Clearance', '2026-02-10 08:30:00'),
    ('MUG-200', 'Mugs', 'Clearance', '2026-06-15 12:00:00'),
    ('TMUG-300', 'Travel Mugs', 'Active', '2026-01-05 10:00:00');

INSERT INTO Product_Details (ItemNumber, PrimaryCategory, Status, LastUpdate, ProductionTime, ColorOptions1) VALUES
    ('PEN-200', 'Pens', 'Active', '2026-07-20 16:45:00', '3-5 days', 'Black, Silver');

INSERT INTO Product_Details (ItemNumber, PrimaryCategory, Status, LastUpdate, ProductDescription,
    SecondLevelDescription, ThirdLevelDescription, Material, ProductionTime, PrimaryProductOption,
    ColorOptions1, Specifications, Misc1, Misc2, Misc3, Misc4, Packaging, ShippingSpecifications,
    SafetySpecifications) VALUES
    ('MUG-100', 'Mugs', 'Active', '2026-03-01 09:00:00', 'Ceramic Mug', 'Glossy', '11 oz',
     'Stoneware ceramic with a lead-free glaze, fired twice for a chip-resistant finish', '10 days',
     'Cylinder', 'Color: Red, Blue', 'Holds 11 oz', 'Dishwasher safe', '', NULL, '', 'Bulk in cartons',
     '', 'Food safe');

INSERT INTO Packaging (ItemNumber, UnitWeight, PackQty1, CartonSize1, PackQty2, CartonSize2, PackQty3,
    CartonSize3, PackQty4, CartonSize4, PackQty5, CartonSize5, PackQty6, CartonSize6, PackQty7, CartonSize7) VALUES
    ('MUG-100', 0.75, 36, '12x10x8', 72, '16X12x10', 0, '0', 0, '0', 0, '0', 0, '0', 0, '0');

INSERT INTO Packaging (ItemNumber, UnitWeight, PackQty1, CartonSize1, PackQty2, CartonSize2) VALUES
    ('PEN-200', 0.02, 500, '14x10x6', NULL, '');

INSERT INTO Product_Categories (ID, Name) VALUES (1, 'Mugs'), (2, 'Pens');

INSERT INTO Product_SubCategories (CategoryID, Name) VALUES
    (1, 'Coffee Mugs'), (1, 'Travel Mugs'), (2, 'Ballpoint Pens');
