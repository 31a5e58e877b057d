/*
 * Runs integration tests of the RetailWSLogica classes against an in-process TDS server.
 * ServidorFixture starts that server on the port named by the PUNTO_VENTA connection string and
 * loads it from datos.sql. xUnit builds the fixture once for LogicaTests and disposes it after the
 * last test, so every test shares one server and its data. Tests that write use order ids and
 * transfer origins that no other test here reads. As a result, the read assertions do not depend
 * on the order in which tests run.
 */
using Datos;
using RetailWSLogica;
using SqlServer;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Xunit;

namespace RetailWSLogica.Tests
{
    /// <summary>
    /// Arranca el sustituto de SQL Server en el puerto que nombra App.config, con datos.sql
    /// </summary>
    public class ServidorFixture : IDisposable
    {
        /// <summary>
        /// Kept only so Dispose can stop the server; the tests reach the server through the
        /// connection string, not through this field.
        /// </summary>
        private readonly ServidorTds servidor;

        public ServidorFixture()
        {
            string strServidor = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings[Constantes.BDD_PUNTO_VENTA].ConnectionString).DataSource;
            // datos.sql is looked up beside the test assembly, so it must be copied to the build
            // output directory.
            servidor = new ServidorTds(int.Parse(strServidor.Split(',')[1]), Path.Combine(AppContext.BaseDirectory, "datos.sql"));
        }

        public void Dispose()
        {
            servidor.Dispose();
        }
    }

    public class LogicaTests : IClassFixture<ServidorFixture>
    {
        /// <summary>
        /// The fixture argument is unused; requesting it is what makes xUnit start the server
        /// before the first test.
        /// </summary>
        public LogicaTests(ServidorFixture fixture) { }

        #region Funciones

        [Fact]
        public void funSelectPorParametro_PorCodigoYPorDescripcion()
        {
            // Assert.Single fails unless the code lookup returns exactly one row, and then hands
            // that row back for the field checks.
            clsProductosWS prd = Assert.Single(clsProductosWS.funSelectPorParametro("SELECT_CODIGO", "P001", 1, 2, 1, 1));
            Assert.Equal(("P001", 10, 100, 1, "BODEGA CENTRO", "AV. AMAZONAS"), (prd.PRD_CODIGO, prd.PRU_ID, prd.INV_ID, prd.BOD_ID, prd.BOD_DESCRIPCION, prd.BOD_UBICACION));
            Assert.Equal((40L, 2L, "B1", "P3"), (prd.INV_EXISTENCIA_ACTUAL, prd.INV_EXISTENCIA_RESERVADA, prd.BANDEJA, prd.PERCHA));
            // Price fields are strings, and the expected values agree with each other: a PVP of 5
            // less 20 percent is a discount of 1 and a final price of 4. Cost 3 against that price
            // of 4 matches a return of 25.
            Assert.Equal(("5", "20", "1", "4", "3", "25"), (prd.PPC_PVP, prd.PPC_PORCENTAJE_DESCUENTO, prd.VALOR_DESCUENTO, prd.PRECIO_FINAL, prd.COSTO, prd.RENTABILIDAD));

            List<clsProductosWS> lstLista = clsProductosWS.funSelectPorParametro("SELECT_DESCRIPCION", "MG", 1, 2, 1, 1);
            // Assert.Equal on sequences compares element by element, so these checks also pin the
            // row order the procedure returns.
            Assert.Equal(new[] { "IBUPROFENO 400MG", "PARACETAMOL 500MG" }, lstLista.Select(p => p.PRD_DESCRIPCION));
            Assert.Equal(new[] { "FARMACIA NORTE", "BODEGA CENTRO" }, lstLista.Select(p => p.BOD_DESCRIPCION));
        }

        [Fact]
        public void funSelectPrecios_DelTipoYMarca()
        {
            List<clsProductosWS> lstLista = clsProductosWS.funSelectPrecios(1, 1, 1);
            // The expected order, P003 before P001, shows that this list is not sorted by code.
            Assert.Equal(new[] { "P003", "P001" }, lstLista.Select(p => p.PRD_CODIGO));
            Assert.Equal(("AMOXICILINA 500MG", "GENFAR", "ANTIBIOTICOS", "FRASCO", "8", "2", "6"),
                (lstLista[0].PRD_DESCRIPCION, lstLista[0].MAR_DESCRIPCION, lstLista[0].CAT_DESCRIPCION, lstLista[0].UDM_DESCRIPCION, lstLista[0].PPC_PVP, lstLista[0].VALOR_DESCUENTO, lstLista[0].PRECIO_FINAL));
            // 4.5 is compared as a string, so a value formatted as 4.50 would not match.
            Assert.Equal("4.5", lstLista[1].PRECIO_FINAL);
        }

        [Fact]
        public void funSelectTipoProducto_QueContienenElTexto()
        {
            // Both types whose descriptions contain MEDICINA are returned, in this order.
            Assert.Equal(new[] { (1, "MEDICINA GENERAL"), (2, "MEDICINA NATURAL") },
                clsProductosWS.funSelectTipoProducto("MEDICINA").Select(t => (t.TPR_ID, t.TPR_DESCRIPCION)));
        }

        [Fact]
        public void funSelectMarca_QueContienenElTexto()
        {
            // Brands come back FARMAYALA (3) before GENFAR (1), an order that is not by id.
            Assert.Equal(new[] { (3, "FARMAYALA"), (1, "GENFAR") }, clsProductosWS.funSelectMarca("FAR").Select(m => (m.MAR_ID, m.MAR_DESCRIPCION)));
        }

        [Fact]
        public void funSelect_LineasDelPedido()
        {
            List<clsDetallePedidoWS> lstLista = clsDetallePedidoWS.funSelect(1, 1);
            // The net value includes tax. Line one is 10 x 5 = 50, less a discount of 5, giving a
            // base of 45; adding 6.75 of VAT (15 percent of 45) gives 51.75.
            Assert.Equal(new[] { (10, "PARACETAMOL 500MG", 10, 51.75m), (30, "AMOXICILINA 500MG", 5, 40m) },
                lstLista.Select(d => (d.PRU_ID, d.PRD_DESCRIPCION, d.DPE_CANTIDAD, d.DPE_VALOR_NETO)));
            // PRD_IVA arrives here as "1", unlike the SI/NO text the product queries give. The
            // second line's DPE_PRM_ID of 7 is the same value funSelectPromoAut(1) returns.
            Assert.Equal(("1", 5m, 6.75m, 5m, 45m, 0), (lstLista[0].PRD_IVA, lstLista[0].DPE_PRECIO_UNITARIO, lstLista[0].DPE_VALOR_IVA, lstLista[0].DPE_DESCUENTO, lstLista[0].DPE_BASE, lstLista[0].DPE_PRM_ID));
            Assert.Equal(7, lstLista[1].DPE_PRM_ID);
        }

        [Fact]
        public void funSelectCompra_DeUnEstadoYTipo()
        {
            // The state goes in as a string. With 0 as the next argument, both state-1 orders come
            // back; the second call pairs 3 with state 2 and gets only order 3.
            List<clsPedidoWS> lstLista = clsPedidoWS.funSelectCompra("SELECT_COMPRA", "1", 0, "C", 1);
            Assert.Equal(new[] { 1, 2 }, lstLista.Select(p => p.PED_ID));
            // PED_FECHA is a day-month-year string, not a DateTime.
            Assert.Equal(("01-12-2026", "1790000000001", "DISTRIBUIDORA ANDINA", 115m, 15m, 1, "C"),
                (lstLista[0].PED_FECHA, lstLista[0].TER_IDENTIFICACION, lstLista[0].TER_RAZONSOCIAL, lstLista[0].PED_TOTAL, lstLista[0].PED_IMPUESTO_IVA, lstLista[0].PED_ESTADO_TRAN, lstLista[0].PED_TIPO_PEDIDO));
            Assert.Equal(3, Assert.Single(clsPedidoWS.funSelectCompra("SELECT_COMPRA", "2", 3, "C", 1)).PED_ID);
        }

        [Fact]
        public void funUpdateCompra_CambiaElEstado()
        {
            // Passing null means there is no caller transaction; the test expects 1 back from the
            // update.
            Assert.Equal(1, new clsPedidoWS { PED_ID = 6, PED_ESTADO_TRAN = 9 }.funUpdateCompra(null));
            // Reading order 6 back under state 9 and type V shows the change was stored.
            Assert.Equal(9, Assert.Single(clsPedidoWS.funSelectCompra("SELECT_COMPRA", "9", 6, "V", 1)).PED_ESTADO_TRAN);
        }

        [Fact]
        public void funSelectPlan_DeLosProductos()
        {
            // Product ids are passed as one comma-separated string. Product 1 yields two scales
            // (from 1 and from 10) ahead of product 3's single scale.
            List<clsCompraWS> lstLista = clsCompraWS.funSelectPlan("1,3");
            Assert.Equal(new[] { (1, 1), (1, 10), (3, 1) }, lstLista.Select(c => (c.PRD_ID, c.EPD_CANTIDAD_DESDE)));
            Assert.Equal((1, "AMOXICILINA 500MG", 8m, 2.5m, 99), (lstLista[2].TPR_ID, lstLista[2].PRD_DESCRIPCION, lstLista[2].PRD_PVF, lstLista[2].PRD_PTJE_DSCTO, lstLista[2].EPD_CANTIDAD_HASTA));
        }

        [Fact]
        public void funSelectEscalas_DelProducto()
        {
            // Product 1 has two adjacent tiers. Quantities 1-9 get no discount or bonus;
            // quantities 10-99 get 5 percent and one bonus unit, and PRD_PVF 4.5 repeats on both
            // tiers.
            Assert.Equal(new[] { (1, 9, 0m, 0, 4.5m), (10, 99, 5m, 1, 4.5m) },
                clsCompraWS.funSelectEscalas(1).Select(c => (c.EPD_CANTIDAD_DESDE, c.EPD_CANTIDAD_HASTA, c.PRD_PTJE_DSCTO, c.PRD_BONIFICACION, c.PRD_PVF)));
        }

        [Fact]
        public void funSelectPromoAut_LaAutorizadaDeLaEmpresa()
        {
            Assert.Equal(7, clsPromocionesWS.funSelectPromoAut(1));
        }

        [Fact]
        public void funSelectUno_ElAjuste()
        {
            clsTransferenciaWS trf = clsTransferenciaWS.funSelectUno(1, 1);
            // Every column of adjustment 1 is compared, including dates that carry a time of day,
            // so the mapping must keep those times.
            Assert.Equal((1, 10, "L-01", 5, 3m, 5m, 40m, "A-1", "admin", "jefe"),
                (trf.TRI_ID, trf.TRI_PRU_ID, trf.TRI_LOTE, trf.TRI_CANTIDAD, trf.TRI_COSTO, trf.TRI_PVF, trf.TRI_MARGEN, trf.TRI_SEC_TRANSF, trf.TRI_USUARIO_CREA, trf.TRI_USUARIO_MODIFICA));
            Assert.Equal((new DateTime(2026, 1, 10), new DateTime(2028, 1, 10), new DateTime(2026, 11, 2, 10, 0, 0), new DateTime(2026, 11, 3, 9, 0, 0)),
                (trf.TRI_FECHA_ELABORACION, trf.TRI_FECHA_CADUCIDAD, trf.TRI_FECHA_CREA, trf.TRI_FECHA_MODIFICA));
            // TRI_ESTADO is descriptive text, separate from the numeric TRI_ESTADO_TRANSFERENCIA.
            Assert.Equal(("PARACETAMOL 500MG", "BODEGA CENTRO", "AJUSTE POSITIVO"), (trf.PRD_DESCRIPCION, trf.RTO_DESCRIPCION, trf.TRI_ESTADO));
        }

        [Fact]
        public void funSelectAjustes_DeLaBodega()
        {
            // Id 3 is missing because it is a transfer, as the period test below shows, not an
            // adjustment.
            Assert.Equal(new[] { (1, 1), (2, 2), (4, 1) }, clsTransferenciaWS.funSelectAjustes(1, 1).Select(t => (t.TRI_ID, t.TRI_ESTADO_TRANSFERENCIA)));
        }

        [Fact]
        public void funSelectTransfTodas_AjustesYTransferenciasDelPeriodo()
        {
            DateTime datInicio = new DateTime(2026, 11, 1), datFin = new DateTime(2026, 11, 30);
            // The statement name selects the kind of record. With the same origin and dates,
            // SELECT_AJUSTES_PERIODO gives adjustments 1 and 2, while
            // SELECT_TRANSFERENCIAS_PERIODO gives only transfer 3.
            Assert.Equal(new[] { 1, 2 }, clsTransferenciaWS.funSelectTransfTodas(1, 1, "SELECT_AJUSTES_PERIODO", datInicio, datFin).Select(t => t.TRI_ID));
            clsTransferenciaWS trf = Assert.Single(clsTransferenciaWS.funSelectTransfTodas(1, 1, "SELECT_TRANSFERENCIAS_PERIODO", datInicio, datFin));
            Assert.Equal((3, 2, "FARMACIA NORTE", "TRANSFERENCIA", 8), (trf.TRI_ID, trf.TRI_ID_DESTINO, trf.RTO_DESCRIPCION, trf.TRI_ESTADO, trf.TRI_CANTIDAD_RECIBIDA));
        }

        [Fact]
        public void funInsert_RegistraLaTransferencia()
        {
            Assert.Equal(1, funTransferencia(8, "L-8").funInsert(null));
            // The read-back finds the new row by searching today's date alone, so the insert must
            // record the current date.
            clsTransferenciaWS trf = Assert.Single(clsTransferenciaWS.funSelectTransfTodas(8, 1, "SELECT_TRANSFERENCIAS_PERIODO", DateTime.Today, DateTime.Today));
            // Every value set in funTransferencia must come back unchanged, including the
            // two-decimal TRI_MARGEN of 49.09.
            Assert.Equal((1, 20, "L-8", new DateTime(2026, 1, 2), new DateTime(2027, 5, 1), 12, 2.75m, 4.10m, 49.09m, 3, 2, "T-8", "cajero"),
                (trf.TRI_EMP_ID, trf.TRI_PRU_ID, trf.TRI_LOTE, trf.TRI_FECHA_ELABORACION, trf.TRI_FECHA_CADUCIDAD, trf.TRI_CANTIDAD, trf.TRI_COSTO, trf.TRI_PVF, trf.TRI_MARGEN,
                 trf.TRI_ESTADO_TRANSFERENCIA, trf.TRI_ID_DESTINO, trf.TRI_SEC_TRANSF, trf.TRI_USUARIO_CREA));
        }

        [Fact]
        public void funVentas_TotalesPorDiaEntreFechas()
        {
            // Days without sales are left out rather than reported as zero: 1 to 5 December yields
            // only the 1st and the 3rd.
            Assert.Equal(new[] { ("2026-12-01", 35.5m), ("2026-12-03", 8.25m) },
                clsVentasWS.funVentas("2026-12-01", "2026-12-05", "", 1).Select(v => (v.DOC_FECHA, v.DOCTOTAL)));
        }

        [Fact]
        public void funSelectVendedores_LosTercerosVendedores()
        {
            Assert.Equal(new[] { (2, "ANA TORRES"), (3, "LUIS PAEZ") }, clsVentasWS.funSelectVendedores().Select(v => (v.TER_ID, v.TER_RAZONSOCIAL)));
        }

        #endregion

        #region Reglas

        [Fact]
        public void funMake_NulosVuelvenVaciosOCero_YBanderasSiNo()
        {
            List<clsProductosWS> lstProductos = clsProductosWS.funSelectPorParametro("SELECT_DESCRIPCION", "MG", 1, 2, 1, 1);
            // The IVA and CONSEP flags arrive as SI/NO text, and the two products cover both
            // values in both columns.
            Assert.Equal(new[] { ("NO", "SI"), ("SI", "NO") }, lstProductos.Select(p => (p.PRD_IVA, p.PRD_CONSEP)));
            clsProductosWS prd = lstProductos[0];
            // The first product has these columns null in the data, and each one arrives as an
            // empty string rather than null.
            Assert.Equal(("", "", "", "", "", "", ""), (prd.PRD_CODIGO_BARRAS, prd.MAR_DESCRIPCION, prd.BANDEJA, prd.PERCHA, prd.BOD_UBICACION, prd.PMP, prd.PRESENTACION));

            clsPedidoWS ped = clsPedidoWS.funSelectCompra("SELECT_COMPRA", "1", 2, "C", 1).Single();
            // Order 2 covers the numeric side: null amounts become 0m and a null cash register id
            // becomes 0.
            Assert.Equal(("", "", "", 0m, 0m, 0m, 0), (ped.TER_IDENTIFICACION, ped.PED_USUARIO_CREA, ped.PED_USUARIO_MODIFICA, ped.PED_TOTAL, ped.PED_SUBTOTAL, ped.PED_IMPUESTO_IVA, ped.PED_CAJ_ID));

            clsTransferenciaWS trf = clsTransferenciaWS.funSelectUno(2, 1);
            // A null elaboration date maps to DateTime.Today rather than DateTime.MinValue.
            Assert.Equal(("", "", "", 0m, 0m, 0m, 0, DateTime.Today), (trf.TRI_LOTE, trf.TRI_SEC_TRANSF, trf.TRI_USUARIO_CREA, trf.TRI_COSTO, trf.TRI_PVF, trf.TRI_MARGEN, trf.TRI_CANTIDAD_RECIBIDA, trf.TRI_FECHA_ELABORACION));
        }

        [Fact]
        public void funSelectUno_SinRegistroDevuelveNulo()
        {
            // A missing id yields null rather than an exception or an empty object, so callers
            // must check for null.
            Assert.Null(clsTransferenciaWS.funSelectUno(999, 1));
        }

        [Fact]
        public void funInsertYfunUpdateCompra_EnTransaccion_ConfirmadaSeVeRevertidaNo()
        {
            // The same steps run twice, committing on the first pass and rolling back on the
            // second. The lot name and the order state tell the two passes apart afterwards.
            foreach (bool blnConfirmar in new[] { true, false })
            {
                // The test opens the connection and transaction itself, so it checks that
                // funInsert and funUpdateCompra run inside the caller's transaction.
                using (SqlConnection sqlConexion = new SqlConnection(ConfigurationManager.ConnectionStrings[Constantes.BDD_PUNTO_VENTA].ConnectionString))
                {
                    sqlConexion.Open();
                    using (SqlTransaction tran = sqlConexion.BeginTransaction())
                    {
                        Assert.Equal(1, funTransferencia(9, blnConfirmar ? "CONFIRMADA" : "REVERTIDA").funInsert(tran));
                        Assert.Equal(1, new clsPedidoWS { PED_ID = 4, PED_ESTADO_TRAN = blnConfirmar ? 2 : 5 }.funUpdateCompra(tran));
                        // Rolling back the second pass undoes both its insert and its update.
                        // Order 4 therefore keeps state 2 from the first pass instead of 5.
                        if (blnConfirmar) tran.Commit(); else tran.Rollback();
                    }
                }
            }
            // Assert.Single also shows that the rolled-back insert left no row for origin 9.
            Assert.Equal("CONFIRMADA", Assert.Single(clsTransferenciaWS.funSelectTransfTodas(9, 1, "SELECT_TRANSFERENCIAS_PERIODO", DateTime.Today, DateTime.Today)).TRI_LOTE);
            Assert.Equal(2, Assert.Single(clsPedidoWS.funSelectCompra("SELECT_COMPRA", "2", 4, "V", 1)).PED_ESTADO_TRAN);
        }

        [Fact]
        public void SentenciaInexistente_LlegaComoSqlException()
        {
            // The logic does not swallow an unknown statement name or turn it into an empty list;
            // the server error propagates as SqlException.
            Assert.Throws<SqlException>(() => clsProductosWS.funSelectPorParametro("SELECT_NADA", "P001", 1, 2, 1, 1));
        }

        #endregion

        /// <summary>
        /// Builds the same transfer each time, varying only the origin and the lot. The origin also
        /// forms TRI_SEC_TRANSF (8 gives T-8), so each writing test can find its own row.
        /// </summary>
        private static clsTransferenciaWS funTransferencia(int intOrigen, string strLote)
        {
            return new clsTransferenciaWS
            {
                TRI_EMP_ID = 1, TRI_PRU_ID = 20, TRI_LOTE = strLote, TRI_FECHA_ELABORACION = new DateTime(2026, 1, 2), TRI_FECHA_CADUCIDAD = new DateTime(2027, 5, 1),
                TRI_CANTIDAD = 12, TRI_COSTO = 2.75m, TRI_PVF = 4.10m, TRI_MARGEN = 49.09m, TRI_ESTADO_TRANSFERENCIA = 3, TRI_ID_ORIGEN = intOrigen, TRI_ID_DESTINO = 2,
                TRI_USUARIO_CREA = "cajero", TRI_SEC_TRANSF = "T-" + intOrigen
            };
        }
    }
}
