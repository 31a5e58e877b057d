/*
 * Queries products, prices, product types and brands from the stored procedure
 * prc_ptv_consulta_producto on the BDD_PUNTO_VENTA connection. Each public method fills a
 * parameter array, picks a statement through @varSentencia and hands every row to its own builder,
 * so one class carries four different shapes of result. funMake fills inventory, price and storage
 * fields, and funMakePrecios fills product and price fields without stock or storage.
 * funMakeTipoProducto and funMakeMarca fill only an id and a description. Properties a builder
 * does not set keep 0 or null, so a caller has to know which method produced an object.
 */
using Datos;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace RetailWSLogica
{
    [Serializable]
    public class clsProductosWS
    {
        #region Constantes

        /// <summary>
        /// All four queries use this procedure, and the statement name chosen by each method
        /// selects the result set.
        /// </summary>
        private const string strSP = "prc_ptv_consulta_producto";

        #endregion

        #region Propiedades

        public string PRD_ID { get; set; }
        public string PRD_CODIGO_BARRAS { get; set; }

        public int PRU_ID { get; set; }

        public string PRD_CODIGO { get; set; }

        public string PRD_DESCRIPCION { get; set; }

        public string MAR_DESCRIPCION { get; set; }

        /// <summary>
        /// These are 64-bit counts read with Convert.ToInt64, and only funMake fills the two stock
        /// figures.
        /// </summary>
        public long INV_EXISTENCIA_ACTUAL { get; set; }

        public long INV_EXISTENCIA_RESERVADA { get; set; }

        public int PRU_FACTOR { get; set; }

        public string UDM_DESCRIPCION { get; set; }

        /// <summary>
        /// Prices, discounts, cost and similar figures are held as text made by Convert.ToString,
        /// which formats numbers with the current culture. A value such as 1.5 can therefore appear
        /// as "1,5" under a culture that uses a comma.
        /// </summary>
        public string PPC_PVP { get; set; }

        public string PPC_PORCENTAJE_DESCUENTO { get; set; }

        public string PRD_IVA { get; set; }

        public string PRD_CONSEP { get; set; }


        public string VALOR_DESCUENTO { get; set; }

        public string PRECIO_FINAL { get; set; }

        public string RENTABILIDAD { get; set; }

        public string COSTO { get; set; }

        public string BANDEJA { get; set; }

        public string PERCHA { get; set; }

        public int INV_ID { get; set; }

        public int BOD_ID { get; set; }

        public string BOD_DESCRIPCION { get; set; }

        public string BOD_UBICACION { get; set; }

        public string PMP { get; set; }

        public string PRESENTACION { get; set; }

        public int MAR_ID { get; set; }

        public int TPR_ID { get; set; }

        public string TPR_DESCRIPCION { get; set; }

        public string CAT_DESCRIPCION { get; set; }

        #endregion

        #region Constructores

        public clsProductosWS()
        {
        }


        /// <summary>
        /// Only INV_ID is set; every other property keeps its default.
        /// </summary>
        public clsProductosWS(Int32 INV_ID)
        {
            this.INV_ID = INV_ID;

        }

        #endregion

        #region Funciones

        #region FuncionesPublicas

        /// <summary>
        /// Devuelve un listado de productos
        /// </summary>
        /// <param name="strFiltro">Filtro a evaluar</param>
        /// <param name="strParametro">Parametro de busqueda</param>
        /// <param name="intIdEmpresa">Identificador de Empresa</param>
        /// <param name="intIdConvenio">Identificador de Convenio</param>
        /// <param name="intIdCaja">Identificador de Caja</param>
        /// <param name="intSucursal">Sucursal</param>
        /// <returns>Listado de productos</returns>
        public static List<clsProductosWS> funSelectPorParametro(string strFiltro, string strParametro, int intIdEmpresa, int intIdConvenio, int intIdCaja, int intSucursal)
        {
            List<clsProductosWS> lstLista = new List<clsProductosWS>();
            // There are six slots. The pre-increment from -1 puts the parameters at indices 0 to
            // 5, and adding one without resizing throws IndexOutOfRangeException.
            SqlParameter[] sqlParameters = new SqlParameter[6];
            int i = -1;
            // strFiltro is the statement name itself and strParametro is its search value, so the
            // filtering rule lives in the procedure. Whatever statement is chosen must return
            // every column funMake reads.
            i++; sqlParameters[i] = new SqlParameter("@varSentencia", strFiltro);
            i++; sqlParameters[i] = new SqlParameter("@varValor", strParametro);
            i++; sqlParameters[i] = new SqlParameter("@intIdEmpresa", intIdEmpresa);
            i++; sqlParameters[i] = new SqlParameter("@intIdConvenio", intIdConvenio);
            i++; sqlParameters[i] = new SqlParameter("@intIdCaja", intIdCaja);
            i++; sqlParameters[i] = new SqlParameter("@intSucursal", intSucursal);

            // An empty result gives an empty list. The reader is disposed at the end of the using
            // block even when a builder throws on a null numeric column.
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, sqlParameters))
            {
                while (sdrReader.Read())
                {
                    clsProductosWS block = funMake(sdrReader);
                    lstLista.Add(block);
                }
            }

            return lstLista;
        }

        /// <summary>
        /// Devuelve un listado de productos con sus respectivos valores
        /// </summary>
        /// <param name="intTipoProducto">Tipo de Producto a busqueda</param>
        /// <param name="intIdMarca">Identificador de Marca</param>
        /// <param name="intIdEmpresa">Identificador de Empresa</param>
        /// <returns>Listado de productos con sus valores</returns>
        public static List<clsProductosWS> funSelectPrecios(int intTipoProducto, int intIdMarca, int intIdEmpresa)
        {
            List<clsProductosWS> lstLista = new List<clsProductosWS>();
            // Four parameters filter by product type, brand and company. The ids pass straight to
            // the procedure, with no check here for 0 or negative values.
            SqlParameter[] sqlParameters = new SqlParameter[4];
            int i = -1;
            // The price query maps rows with funMakePrecios, which reads CAT_DESCRIPCION but no
            // stock, cost or storage columns.
            i++; sqlParameters[i] = new SqlParameter("@varSentencia", "SELECT_PRECIOS");
            i++; sqlParameters[i] = new SqlParameter("@intIdTipoProducto", intTipoProducto);
            i++; sqlParameters[i] = new SqlParameter("@intIdMarca", intIdMarca);
            i++; sqlParameters[i] = new SqlParameter("@intIdEmpresa", intIdEmpresa);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, sqlParameters))
            {
                while (sdrReader.Read())
                {
                    clsProductosWS block = funMakePrecios(sdrReader);
                    lstLista.Add(block);
                }
            }

            return lstLista;
        }

        /// <summary>
        /// Devuelve un listado de tipos de productos
        /// </summary>
        /// <param name="strValor">Parametros de busqueda</param>
        /// <returns>Listado de productos</returns>
        public static List<clsProductosWS> funSelectTipoProducto(string strValor)
        {
            List<clsProductosWS> lstLista = new List<clsProductosWS>();
            SqlParameter[] sqlParameters = new SqlParameter[2];
            int i = -1;
            // funMakeTipoProducto builds these rows, so each object carries only TPR_ID and
            // TPR_DESCRIPCION. Every other string property is null, not "".
            i++; sqlParameters[i] = new SqlParameter("@varSentencia", "SELECT_TIPO_PRODUCTO");
            i++; sqlParameters[i] = new SqlParameter("@varValor", strValor);
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, sqlParameters))
            {
                while (sdrReader.Read())
                {
                    clsProductosWS block = funMakeTipoProducto(sdrReader);
                    lstLista.Add(block);
                }
            }

            return lstLista;
        }

        /// <summary>
        /// Same flow as funSelectTipoProducto but with statement SELECT_MARCA, so each object
        /// carries only MAR_ID and MAR_DESCRIPCION.
        /// </summary>
        public static List<clsProductosWS> funSelectMarca(string strValor)
        {
            List<clsProductosWS> lstLista = new List<clsProductosWS>();
            SqlParameter[] sqlParameters = new SqlParameter[2];
            int i = -1;
            i++; sqlParameters[i] = new SqlParameter("@varSentencia", "SELECT_MARCA");
            i++; sqlParameters[i] = new SqlParameter("@varValor", strValor);
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, sqlParameters))
            {
                while (sdrReader.Read())
                {
                    clsProductosWS block = funMakeMarca(sdrReader);
                    lstLista.Add(block);
                }
            }

            return lstLista;
        }

        #endregion

        #region FuncionesPrivadas
        /// <summary>
        /// The shared price columns map the same way as in funMake, plus CAT_DESCRIPCION. The
        /// INV_EXISTENCIA_ counts, the storage fields, INV_ID and BOD_ID stay at their defaults.
        /// </summary>
        private static clsProductosWS funMakePrecios(SqlDataReader sdrReader)
        {
            clsProductosWS block = new clsProductosWS();
            // PRD_ID is kept as text, so a null id becomes "" instead of throwing. PRU_ID and
            // PRU_FACTOR must be non-null.
            block.PRD_ID = sdrReader["PRD_ID"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PRD_ID"]);
            block.PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]);
            block.PRD_CODIGO = sdrReader["PRD_CODIGO"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PRD_CODIGO"]);
            block.PRD_DESCRIPCION = sdrReader["PRD_DESCRIPCION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PRD_DESCRIPCION"]);
            block.MAR_DESCRIPCION = sdrReader["MAR_DESCRIPCION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["MAR_DESCRIPCION"]);
            block.CAT_DESCRIPCION = sdrReader["CAT_DESCRIPCION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["CAT_DESCRIPCION"]);
            block.PRU_FACTOR = Convert.ToInt32(sdrReader["PRU_FACTOR"]);
            block.UDM_DESCRIPCION = sdrReader["UDM_DESCRIPCION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["UDM_DESCRIPCION"]);
            // The flag is turned into text: 1 gives "SI", and 0 or any other number gives "NO". A
            // null throws InvalidCastException.
            block.PRD_IVA = (Convert.ToInt32(sdrReader["PRD_IVA"]) == 1 ? "SI" : "NO");
            block.PPC_PVP = sdrReader["PPC_PVP"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PPC_PVP"]);
            block.PPC_PORCENTAJE_DESCUENTO = sdrReader["PPC_PORCENTAJE_DESCUENTO"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PPC_PORCENTAJE_DESCUENTO"]);
            block.VALOR_DESCUENTO = sdrReader["VALOR_DESCUENTO"] == DBNull.Value ? "" : Convert.ToString(sdrReader["VALOR_DESCUENTO"]);
            block.PRECIO_FINAL = sdrReader["PRECIO_FINAL"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PRECIO_FINAL"]);
            return block;
        }

        /// <summary>
        /// This builder serves funSelectPorParametro and is the widest mapping in the class. Every
        /// column it names must exist in the result, or the reader's indexer throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static clsProductosWS funMake(SqlDataReader sdrReader)
        {
            clsProductosWS block = new clsProductosWS();
            block.PRD_ID = sdrReader["PRD_ID"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PRD_ID"]);
            block.PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]);
            block.PRD_CODIGO_BARRAS = sdrReader["PRD_CODIGO_BARRAS"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PRD_CODIGO_BARRAS"]);
            block.PRD_CODIGO = sdrReader["PRD_CODIGO"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PRD_CODIGO"]);
            block.PRD_DESCRIPCION = sdrReader["PRD_DESCRIPCION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PRD_DESCRIPCION"]);
            block.MAR_DESCRIPCION = sdrReader["MAR_DESCRIPCION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["MAR_DESCRIPCION"]);
            // Stock counts must be non-null. If the column type carries a fraction,
            // Convert.ToInt64 rounds to the nearest even number, so 2.5 becomes 2 and 3.5 becomes
            // 4.
            block.INV_EXISTENCIA_ACTUAL = Convert.ToInt64(sdrReader["INV_EXISTENCIA_ACTUAL"]);
            block.INV_EXISTENCIA_RESERVADA = Convert.ToInt64(sdrReader["INV_EXISTENCIA_RESERVADA"]);
            block.PRU_FACTOR           = Convert.ToInt32(sdrReader["PRU_FACTOR"]);
            block.UDM_DESCRIPCION           = sdrReader["UDM_DESCRIPCION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["UDM_DESCRIPCION"]);
            block.PRD_IVA               = (Convert.ToInt32(sdrReader["PRD_IVA"]) == 1 ? "SI" : "NO");
            block.PPC_PVP               = sdrReader["PPC_PVP"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PPC_PVP"]);
            block.PPC_PORCENTAJE_DESCUENTO = sdrReader["PPC_PORCENTAJE_DESCUENTO"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PPC_PORCENTAJE_DESCUENTO"]);
            block.VALOR_DESCUENTO       = sdrReader["VALOR_DESCUENTO"] == DBNull.Value ? "" : Convert.ToString(sdrReader["VALOR_DESCUENTO"]);
            block.PRECIO_FINAL          = sdrReader["PRECIO_FINAL"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PRECIO_FINAL"]);
            // The same rule as PRD_IVA applies: 1 gives "SI" and anything else gives "NO".
            block.PRD_CONSEP            = (Convert.ToInt32(sdrReader["PRD_CONSEP"]) == 1 ? "SI" : "NO");
            block.RENTABILIDAD          = sdrReader["RENTABILIDAD"] == DBNull.Value ? "" : Convert.ToString(sdrReader["RENTABILIDAD"]);
            block.COSTO                 = sdrReader["COSTO"] == DBNull.Value ? "" : Convert.ToString(sdrReader["COSTO"]);
            block.BANDEJA               = sdrReader["BANDEJA"] == DBNull.Value ? "" : Convert.ToString(sdrReader["BANDEJA"]);
            block.PERCHA                = sdrReader["PERCHA"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PERCHA"]);
            block.INV_ID                = Convert.ToInt32(sdrReader["INV_ID"]);
            // The warehouse properties are filled from the columns BOG_ID, BOG_DESCRIPCION and
            // BOG_UBICACION, so the result set must carry those names.
            block.BOD_ID                = Convert.ToInt32(sdrReader["BOG_ID"]);
            block.BOD_DESCRIPCION       = sdrReader["BOG_DESCRIPCION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["BOG_DESCRIPCION"]);
            block.BOD_UBICACION         = sdrReader["BOG_UBICACION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["BOG_UBICACION"]);
            block.PMP                   = sdrReader["PMP"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PMP"]);
            block.PRESENTACION          = sdrReader["PRESENTACION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PRESENTACION"]);
            return block;
        }

        /// <summary>
        /// Small builder for product types: TPR_ID must be non-null, and a null description becomes
        /// "".
        /// </summary>
        private static clsProductosWS funMakeTipoProducto(SqlDataReader sdrReader)
        {
            clsProductosWS block = new clsProductosWS();
            block.TPR_ID = Convert.ToInt32(sdrReader["TPR_ID"]);
            block.TPR_DESCRIPCION = sdrReader["TPR_DESCRIPCION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["TPR_DESCRIPCION"]);
            return block;
        }

        /// <summary>
        /// Small builder for brands, with the same null rules as funMakeTipoProducto applied to
        /// MAR_ID and MAR_DESCRIPCION.
        /// </summary>
        private static clsProductosWS funMakeMarca(SqlDataReader sdrReader)
        {
            clsProductosWS block = new clsProductosWS();
            block.MAR_ID = Convert.ToInt32(sdrReader["MAR_ID"]);
            block.MAR_DESCRIPCION = sdrReader["MAR_DESCRIPCION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["MAR_DESCRIPCION"]);
            return block;
        }
        #endregion
        #endregion
    }
}
