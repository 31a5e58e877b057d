/*
 * Loads the detail lines of one order for one company from prc_ptv_mantenimiento_detalle_pedido,
 * using statement SELECT_DETALLE on the BDD_PUNTO_VENTA connection. funSelect streams the rows and
 * hands each one to funMake. funMake copies the quantity, product text, price, tax and discount
 * columns into a clsDetallePedidoWS. Text columns tolerate nulls and numeric ones do not. Several
 * properties keep their defaults because no column read here fills them.
 */
using Datos;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace RetailWSLogica
{
    /// <summary>
    /// The attribute marks instances as serializable, which covers the backing fields of every
    /// auto-property.
    /// </summary>
    [Serializable]
    public class clsDetallePedidoWS
    {
        #region Constantes

        private const string strSP = "prc_ptv_mantenimiento_detalle_pedido";

        #endregion

        #region Propiedades

        public int DPE_CANTIDAD { get; set; }

        #region Producto
        public int PRU_ID { get; set; }

        public string PRD_CODIGO { get; set; }

        public string PRD_DESCRIPCION { get; set; }

        public string  MAR_DESCRIPCION { get; set; }

        public string UDM_DESCRIPCION { get; set; }

        public string PRD_IVA { get; set; }

        #endregion

        public decimal DPE_PRECIO_UNITARIO { get; set; }

        public decimal DPE_PORCENTAJE_IVA { get; set; }

        public decimal DPE_VALOR_IVA { get; set; }

        public decimal DPE_PORCENTAJE_DESCUENTO { get; set; }

        public decimal DPE_DESCUENTO { get; set; }

        public decimal DPE_SUBTOTAL { get; set; }

        public decimal DPE_VALOR_NETO { get; set; }

        #region Dependientes

        public int PRD_CONSEP { get; set; }

        public int PRU_FACTOR { get; set; }

        public int DPE_PRM_ID { get; set; }

        public int PDE_ID { get; set; }

        public int PED_ID { get; set; }

        public int DPE_EMP_ID { get; set; }

        public decimal DPE_PORCENTAJE_ICE { get; set; }

        public decimal DPE_VALOR_ICE { get; set; }

        public string DPE_USUARIO_CREA { get; set; }

        public string DPE_USUARIO_MODIFICA { get; set; }

        public decimal DPE_BASE { get; set; }

        public int DPE_ID { get; set; }

        public string DPD_TIPO_DESCUENTO { get; set; }

        public decimal DPD_DESCUENTO { get; set; }

        public decimal DPD_VALOR { get; set; }

        #endregion

        #endregion

        #region Constructores

        public clsDetallePedidoWS()
        {
        }

        #endregion

        #region Funciones
        /// <summary>
        /// Devuelve un listado de los detalles del pedido
        /// </summary>
        /// <param name="intIdPedido">ID del pedido</param>
        /// <param name="intIdEmpresa">ID de la empresa</param>
        /// <returns>Listado con los detalles del pedido</returns>
        public static List<clsDetallePedidoWS> funSelect(int intIdPedido, int intIdEmpresa)
        {
            List<clsDetallePedidoWS> lstLista = new List<clsDetallePedidoWS>();
            // There are three slots for three parameters; i starts at -1, so the pre-increments
            // land on 0, 1 and 2.
            SqlParameter[] sqlParameters = new SqlParameter[3];
            int i = -1;
            i++; sqlParameters[i] = new SqlParameter("@varSentencia", "SELECT_DETALLE");
            i++; sqlParameters[i] = new SqlParameter("@intIdPedido", intIdPedido);
            i++; sqlParameters[i] = new SqlParameter("@intIdEmpresa", intIdEmpresa);

            // Rows are added in the order the procedure returns them. The using block disposes the
            // reader even if funMake throws partway through.
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, sqlParameters))
            {
                while (sdrReader.Read())
                {
                    clsDetallePedidoWS block = funMake(sdrReader);
                    lstLista.Add(block);
                }
            }

            return lstLista;
        }
        #endregion

        #region FuncionesPrivadas

        /// <summary>
        /// Only the columns read here are filled. PDE_ID, PED_ID, DPE_EMP_ID, the ICE fields, the
        /// user fields, DPE_ID and the DPD_ fields keep 0 or null.
        /// </summary>
        private static clsDetallePedidoWS funMake(SqlDataReader sdrReader)
        {
            clsDetallePedidoWS block = new clsDetallePedidoWS();
            block.DPE_CANTIDAD  = Convert.ToInt32(sdrReader["DPE_CANTIDAD"]);
            block.PRU_ID        = Convert.ToInt32(sdrReader["PRU_ID"]);
            // A null text column becomes an empty string, so callers get "" rather than null for
            // these five product fields.
            block.PRD_CODIGO    = sdrReader["PRD_CODIGO"]       == DBNull.Value ? "" : Convert.ToString(sdrReader["PRD_CODIGO"]);
            block.PRD_DESCRIPCION = sdrReader["PRD_DESCRIPCION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PRD_DESCRIPCION"]);
            block.MAR_DESCRIPCION = sdrReader["MAR_DESCRIPCION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["MAR_DESCRIPCION"]);
            block.UDM_DESCRIPCION = sdrReader["UDM_DESCRIPCION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["UDM_DESCRIPCION"]);
            block.PRD_IVA       = sdrReader["PRD_IVA"]          == DBNull.Value ? "" : Convert.ToString(sdrReader["PRD_IVA"]);

            // Monetary columns are copied as stored, with no recomputation here. A null in any of
            // them throws InvalidCastException and stops the whole load.
            block.DPE_PRECIO_UNITARIO       = Convert.ToDecimal(sdrReader["DPE_PRECIO_UNITARIO"]);
            block.DPE_PORCENTAJE_IVA        = Convert.ToDecimal(sdrReader["DPE_PORCENTAJE_IVA"]);
            block.DPE_VALOR_IVA             = Convert.ToDecimal(sdrReader["DPE_VALOR_IVA"]);
            block.DPE_PORCENTAJE_DESCUENTO  = Convert.ToDecimal(sdrReader["DPE_PORCENTAJE_DESCUENTO"]);
            block.DPE_DESCUENTO             = Convert.ToDecimal(sdrReader["DPE_DESCUENTO"]);
            block.DPE_SUBTOTAL              = Convert.ToDecimal(sdrReader["DPE_SUBTOTAL"]);
            block.DPE_VALOR_NETO            = Convert.ToDecimal(sdrReader["DPE_VALOR_NETO"]);

            // PRD_CONSEP, PRU_FACTOR and DPE_PRM_ID are kept as integers and DPE_BASE as a
            // decimal, and all four must be non-null.
            block.PRD_CONSEP    = Convert.ToInt32(sdrReader["PRD_CONSEP"]);
            block.PRU_FACTOR    = Convert.ToInt32(sdrReader["PRU_FACTOR"]);
            block.DPE_PRM_ID    = Convert.ToInt32(sdrReader["DPE_PRM_ID"]);
            block.DPE_BASE      = Convert.ToDecimal(sdrReader["DPE_BASE"]);
            return block;
        }

        #endregion
    }
}
