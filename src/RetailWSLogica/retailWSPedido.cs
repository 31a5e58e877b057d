/*
 * Lists orders and updates an order's transaction state through the stored procedure
 * prc_ptv_mantenimiento_pedido on the BDD_PUNTO_VENTA connection. funSelectCompra forwards a
 * caller-chosen statement with filters for state, order id, order type and company, and it maps
 * each row with funMakeTotal. funUpdateCompra is an instance method that sends the PED_ID and
 * PED_ESTADO_TRAN already set on the object, so both must be assigned before the call. It can run
 * alone or inside a caller's SqlTransaction.
 */
using Datos;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace RetailWSLogica
{
    [Serializable]
    public class clsPedidoWS
    {
        #region Constantes

        private const string strSP = "prc_ptv_mantenimiento_pedido";

        #endregion

        #region Propiedades

        #region Pedido

        public int PED_ID { get; set; }

        public int TER_ID { get; set; }

        public string TER_IDENTIFICACION { get; set; }

        public string TER_RAZONSOCIAL { get; set; }

        public int PED_EMP_ID { get; set; }

        public string PED_FECHA { get; set; }

        public decimal PED_SUBTOTAL { get; set; }

        public decimal PED_TOTAL_DESCUENTO { get; set; }

        public decimal PED_IMPUESTO_CERO { get; set; }

        public decimal PED_IMPUESTO_ICE { get; set; }

        public decimal PED_IMPUESTO_IVA { get; set; }

        public decimal PED_TOTAL { get; set; }

        public int PED_ESTADO_TRAN { get; set; }

        public string PED_USUARIO_CREA { get; set; }

        public string PED_FECHA_CREA { get; set; }

        public string PED_USUARIO_MODIFICA { get; set; }

        public string PED_TIPO_PEDIDO { get; set; }

        public int PED_CAJ_ID { get; set; }

        #endregion

        #region PedidoDetalle


        #region Dependientes

        /// <summary>
        /// funMakeTotal does not set these two properties, so they stay 0 on loaded orders.
        /// </summary>
        public decimal PED_VALOR_ICE { get; set; }
        public decimal PED_VALOR_IVA { get; set; }

        #endregion

        #endregion

        #region Compra

        /// <summary>
        /// Neither funMakeTotal nor funUpdateCompra touches PED_ID_ORIGEN or ESTADO, so on a loaded
        /// order they stay 0 and null.
        /// </summary>
        public int PED_ID_ORIGEN { get; set; }

        public string ESTADO { get; set; }
            
        #endregion

        #endregion

        #region Constructores

        public clsPedidoWS()
        {
        }

        #endregion

        #region Funciones

        #region FuncionesPublicas


        /// <summary>
        /// Devuelve un listado de pedidos
        /// </summary>
        /// <param name="strTipo">Sentencia SQL</param>
        /// <param name="strEstado">Estado del Pedido</param>
        /// <param name="intIdPedido">Id del Pedido</param>
        /// <param name="strPedido">Tipo de Pedido</param>
        /// <param name="intEmpresa">Identificador de la Empresa</param>
        /// <returns>Listado con pedidos</returns>
        public static List<clsPedidoWS> funSelectCompra(string strTipo, string strEstado, int intIdPedido, string strPedido, int intEmpresa)
        {
            List<clsPedidoWS> lstLista = new List<clsPedidoWS>();
            SqlParameter[] sqlParameters = new SqlParameter[5];
            int i = -1;
            // strTipo is passed through unchanged as the statement name. How the procedure handles
            // a value it does not recognise is decided there, not here.
            i++; sqlParameters[i] = new SqlParameter("@varSentencia", strTipo);
            i++; sqlParameters[i] = new SqlParameter("@varEstadoTran", strEstado);
            i++; sqlParameters[i] = new SqlParameter("@intIdPedido", intIdPedido);
            i++; sqlParameters[i] = new SqlParameter("@varTipoPed", strPedido);
            i++; sqlParameters[i] = new SqlParameter("@intIdEmpresa", intEmpresa);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, sqlParameters))
            {
                while (sdrReader.Read())
                {
                    clsPedidoWS block = funMakeTotal(sdrReader);
                    lstLista.Add(block);
                }
            }

            return lstLista;
        }

        /// <summary>
        /// Actualiza los datos de un Pedido
        /// </summary>
        /// <param name="tran">Transaccion unica de la operacion</param>
        /// <returns>Numero de registros afectados</returns>
        public int funUpdateCompra(SqlTransaction tran)
        {
            int intResult = 0;
            SqlParameter[] sqlParameters = new SqlParameter[3];
            int i = -1;
            i++; sqlParameters[i] = new SqlParameter("@varSentencia", "UPDATE_COMPRA");
            i++; sqlParameters[i] = new SqlParameter("@intIdPedido",  this.PED_ID);
            i++; sqlParameters[i] = new SqlParameter("@varEstadoTran", this.PED_ESTADO_TRAN);


            // With a null transaction the update runs on its own against the BDD_PUNTO_VENTA
            // connection. With a non-null one it runs inside the caller's transaction, whose
            // commit or rollback decides whether the change stays.
            if (tran == null)
            {
                // Convert.ToInt32 turns a null object into 0, but it throws on DBNull or on text
                // that is not a number.
                intResult = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, sqlParameters));
            }
            else
            {
                intResult = Convert.ToInt32(SqlData.Scalar(tran, strSP, sqlParameters));
            }
            return intResult;
        }

        #endregion

        #region FuncionesPrivadas

        /// <summary>
        /// PED_ID, TER_ID and PED_EMP_ID must be non-null. Every other column read here falls back
        /// to "" or 0 when null, and PED_FECHA_CREA is not read at all.
        /// </summary>
        private static clsPedidoWS funMakeTotal(SqlDataReader sdrReader)
        {
            clsPedidoWS block = new clsPedidoWS();
            block.PED_ID    = Convert.ToInt32(sdrReader["PED_ID"]);
            block.TER_ID    = Convert.ToInt32(sdrReader["TER_ID"]);
            block.PED_EMP_ID = Convert.ToInt32(sdrReader["PED_EMP_ID"]);
            block.TER_IDENTIFICACION = sdrReader["TER_IDENTIFICACION"] == DBNull.Value ? "" : Convert.ToString(sdrReader["TER_IDENTIFICACION"]);
            block.TER_RAZONSOCIAL    = sdrReader["TER_RAZONSOCIAL"] == DBNull.Value ? "" : Convert.ToString(sdrReader["TER_RAZONSOCIAL"]);
            // The date is stored as text in day-month-year order with dashes, using two digits for
            // day and month and four for the year. A null or non-date value throws at this line.
            block.PED_FECHA             = Convert.ToDateTime(sdrReader["PED_FECHA"]).ToString("dd-MM-yyyy");
            block.PED_TOTAL             = sdrReader["PED_TOTAL"]            == DBNull.Value ? 0 : Convert.ToDecimal(sdrReader["PED_TOTAL"]);
            block.PED_USUARIO_CREA      = sdrReader["PED_USUARIO_CREA"]     == DBNull.Value ? "" : Convert.ToString(sdrReader["PED_USUARIO_CREA"]);
            block.PED_SUBTOTAL          = sdrReader["PED_SUBTOTAL"]         == DBNull.Value ? 0 : Convert.ToDecimal(sdrReader["PED_SUBTOTAL"]);
            block.PED_TOTAL_DESCUENTO   = sdrReader["PED_TOTAL_DESCUENTO"]  == DBNull.Value ? 0 : Convert.ToDecimal(sdrReader["PED_TOTAL_DESCUENTO"]);
            block.PED_IMPUESTO_CERO     = sdrReader["PED_IMPUESTO_CERO"]    == DBNull.Value ? 0 : Convert.ToDecimal(sdrReader["PED_IMPUESTO_CERO"]);
            block.PED_IMPUESTO_ICE      = sdrReader["PED_IMPUESTO_ICE"]     == DBNull.Value ? 0 : Convert.ToDecimal(sdrReader["PED_IMPUESTO_ICE"]);
            block.PED_IMPUESTO_IVA      = sdrReader["PED_IMPUESTO_IVA"]     == DBNull.Value ? 0 : Convert.ToDecimal(sdrReader["PED_IMPUESTO_IVA"]);
            // The value goes through Convert.ToInt16, so anything outside -32768 to 32767 throws
            // OverflowException even though the property is an int. PED_CAJ_ID below follows the
            // same rule.
            block.PED_ESTADO_TRAN       = sdrReader["PED_ESTADO_TRAN"]      == DBNull.Value ? 0 : Convert.ToInt16(sdrReader["PED_ESTADO_TRAN"]);
            block.PED_USUARIO_MODIFICA  = sdrReader["PED_USUARIO_MODIFICA"] == DBNull.Value ? "" : Convert.ToString(sdrReader["PED_USUARIO_MODIFICA"]);
            block.PED_TIPO_PEDIDO       = sdrReader["PED_TIPO_PEDIDO"]      == DBNull.Value ? "" : Convert.ToString(sdrReader["PED_TIPO_PEDIDO"]);
            block.PED_CAJ_ID            = sdrReader["PED_CAJ_ID"]           == DBNull.Value ? 0 : Convert.ToInt16(sdrReader["PED_CAJ_ID"]);
            return block;
        }

        #endregion

        #endregion
    }
}
