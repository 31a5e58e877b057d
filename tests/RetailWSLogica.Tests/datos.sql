-- Datos de las pruebas para el sustituto de SQL Server (stubs/SqlServer)
INSERT INTO marca VALUES (1, 'GENFAR'), (2, 'BAYER'), (3, 'FARMAYALA');
INSERT INTO tipo_producto VALUES (1, 'MEDICINA GENERAL'), (2, 'MEDICINA NATURAL'), (3, 'CUIDADO PERSONAL');
INSERT INTO producto VALUES
(1, 1, 1, 1, 'P001', '7861', 'PARACETAMOL 500MG', 'ANALGESICOS', 1, 0, 4.50, 'PMP 2X1'),
(2, 1, 1, NULL, 'P002', NULL, 'IBUPROFENO 400MG', NULL, 0, 1, 3.20, NULL),
(3, 1, 1, 1, 'P003', '7863', 'AMOXICILINA 500MG', 'ANTIBIOTICOS', 0, 0, 8.00, NULL),
(4, 2, 1, 1, 'P004', '7864', 'LORATADINA 10MG', 'ANTIALERGICOS', 1, 0, 2.00, NULL);
INSERT INTO producto_unidad VALUES (10, 1, 1, 'CAJA', 'CAJA X 20'), (20, 2, 10, 'BLISTER', NULL), (30, 3, 1, 'FRASCO', 'FRASCO 60ML'), (40, 4, 1, 'CAJA', 'CAJA X 10');
INSERT INTO precio VALUES (10, 0, 5.00, 10, 3.00), (10, 2, 5.00, 20, 3.00), (20, 0, 4.00, 0, 2.00), (20, 2, 4.00, 50, 2.00), (30, 0, 8.00, 25, 6.00), (40, 0, 2.00, 0, 1.00);
INSERT INTO bodega VALUES (1, 1, 1, 'BODEGA CENTRO', 'AV. AMAZONAS'), (2, 1, 1, 'FARMACIA NORTE', NULL), (3, 1, 2, 'FARMACIA SUR', 'AV. MALDONADO');
INSERT INTO inventario VALUES (100, 10, 1, 40, 2, 'B1', 'P3'), (101, 20, 2, 15, 0, NULL, NULL), (102, 10, 3, 99, 0, 'B9', 'P9');
INSERT INTO tercero VALUES (1, '1790000000001', 'DISTRIBUIDORA ANDINA', 0), (2, '1700000002', 'ANA TORRES', 1), (3, NULL, 'LUIS PAEZ', 1);
INSERT INTO pedido VALUES
(1, 1, 1, 1, '2026-12-01', 100, 0, 0, 0, 15, 115, 1, 'C', 'admin', NULL),
(2, 1, 3, NULL, '2026-12-02', NULL, NULL, NULL, NULL, NULL, NULL, 1, 'C', NULL, NULL),
(3, 1, 1, 1, '2026-12-03', 50, 0, 0, 0, 7.5, 57.5, 2, 'C', 'admin', 'jefe'),
(4, 1, 1, 1, '2026-12-04', 10, 0, 10, 0, 0, 10, 1, 'V', 'admin', NULL),
(5, 2, 1, 1, '2026-12-05', 10, 0, 10, 0, 0, 10, 1, 'C', 'admin', NULL),
(6, 1, 1, 1, '2026-12-06', 20, 0, 20, 0, 0, 20, 1, 'V', 'admin', NULL);
INSERT INTO detalle_pedido VALUES (1, 1, 1, 10, 10, 5.00, 15, 6.75, 10, 5, 50, 51.75, 45, 0), (2, 1, 1, 30, 5, 8.00, 0, 0, 0, 0, 40, 40, 40, 7),
(3, 3, 1, 10, 1, 5.00, 15, 0.75, 0, 0, 5, 5.75, 5, 0);
INSERT INTO escala VALUES (1, 1, 1, 9, 0, 0), (2, 1, 10, 99, 5, 1), (3, 3, 1, 99, 2.5, 0), (4, 2, 1, 99, 1, 0);
INSERT INTO promocion_pmp VALUES (6, 1, 0), (7, 1, 1), (8, 2, 1);
INSERT INTO transferencia VALUES
(1, 1, 10, 'L-01', '2026-01-10', '2028-01-10', 5, 3.00, 5.00, 40, 1, 1, 1, 'A-1', 'admin', '2026-11-02 10:00:00', 'jefe', '2026-11-03 09:00:00', NULL),
(2, 1, 20, NULL, NULL, NULL, 2, NULL, NULL, NULL, 2, 1, 1, NULL, NULL, '2026-11-20 10:00:00', NULL, NULL, NULL),
(3, 1, 10, 'L-01', '2026-01-10', '2028-01-10', 8, 3.00, 5.00, 40, 3, 1, 2, 'T-1', 'admin', '2026-11-15 10:00:00', NULL, NULL, 8),
(4, 1, 10, 'L-02', '2026-01-10', '2028-01-10', 1, 3.00, 5.00, 40, 1, 1, 1, 'A-2', 'admin', '2026-10-30 10:00:00', NULL, NULL, NULL),
(5, 2, 10, 'L-03', '2026-01-10', '2028-01-10', 1, 3.00, 5.00, 40, 1, 1, 1, 'A-3', 'admin', '2026-11-05 10:00:00', NULL, NULL, NULL);
INSERT INTO documento VALUES (1, 1, 2, '2026-12-01 09:30:00', 25.50), (2, 1, 3, '2026-12-01 16:00:00', 10), (3, 1, 2, '2026-12-03 11:00:00', 8.25),
(4, 1, 2, '2026-12-09 11:00:00', 99), (5, 2, 2, '2026-12-02 11:00:00', 50);
