INSERT INTO Product_Details (ItemNumber, PrimaryCategory, Status, LastUpdate) VALUES
    ('PEN-100', 'Pens', 'Clearance', '2026-02-10 08:30:00'),
    ('PEN-200', 'Pens', 'Active', '2026-07-20 16:45:00'),
    ('MUG-100', 'Mugs', 'Active', '2026-03-01 09:00:00'),
    ('MUG-200', 'Mugs', 'Clearance', '2026-06-15 12:00:00');
