using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Datos;

namespace RetailWSLogica
{
    [Serializable]
    public class clsTransferenciaWS
    {
        #region CAMPOS
        public int TRI_ID { get; set; }          //Identificador del ajuste o transferencia en su menú
        public int TRI_EMP_ID { get; set; }          //Identificador de la empresa
        public int TRI_PRU_ID { get; set; }          //Identificador del producto en tabla producto
        public string TRI_LOTE { get; set; }            //Lote del producto de inventario origen
        public DateTime TRI_FECHA_ELABORACION { get; set; }       //Fecha de elaboración del producto del inventario de origen
        public DateTime TRI_FECHA_CADUCIDAD { get; set; }       //Fecha de caducidad del producto del inventario origen
        public int TRI_CANTIDAD { get; set; }          //Cantidad de producto a transferir, restar o agregar al inventario de origen
        public decimal TRI_COSTO { get; set; }          //Costo del producto
        public decimal TRI_PVF { get; set; }          //Precio de venta al público del producto
        public decimal TRI_MARGEN { get; set; }          //Margen de utilidad sobre el producto
        public int TRI_ESTADO_TRANSFERENCIA { get; set; }          //Estado: 1 -> Ajuste Positivo, 2 -> Ajuste Negativo, 3 -> Transferencia
        public int TRI_ID_ORIGEN { get; set; }          //Identificador de la bodega origen
        public int TRI_ID_DESTINO { get; set; }          //Identificador de la bodega destino
        public string TRI_SEC_TRANSF { get; set; }            //Secuencia de las transferencias
        public string TRI_USUARIO_CREA { get; set; }            //Usuario que creó el ajuste o la transferencia
        public DateTime TRI_FECHA_CREA { get; set; }          //Fecha de creación del ajuste o la transferencia
        public string TRI_USUARIO_MODIFICA { get; set; }            //Usuario que aprueba el ajuste o la transferencia
        public DateTime TRI_FECHA_MODIFICA { get; set; }          //Fecha de aprobación del ajuste o la transferencia

        //Solo se utilizan al hacer un select_all o select_one de esta tabla
        public string PRD_DESCRIPCION { get; set; }             //Descripcion que se obtiene al hacer un ajuste o una transferencia
        public string RTO_DESCRIPCION { get; set; }             //Descripción del punto de origen o del punto de destino
        public string TRI_ESTADO { get; set; }                  //Detalle de que es el estado que viene en el campo TRI_ESTADO_TRANSFERENCIA
        public int TRI_CANTIDAD_RECIBIDA { get; set; }          //Cantidad de producto recibida en un punto de recepción(utilizado solamente en reportes de transferencias)
        #endregion
        private const string strSP = "prc_ptv_mantenimiento_transferencia";

        /// <summary>
        ///Constructor vacío.
        /// </summary>
        public clsTransferenciaWS()
        {

        }

        /// <summary>
        /// Constructor con parámetros.
        /// </summary>
        /// <param name="TRI_ID">Identificador del ajuste o transferencia en su menú</param>
        public clsTransferenciaWS(int TRI_ID)
        {
            this.TRI_ID = TRI_ID;
        }

        /// <summary>
        /// Función que retorna un único registro, dependiendo de los parámetros de consulta enviados.
        /// </summary>
        /// <param name="intID">Identificador del ajuste o transferencia en su menú</param>
        /// <param name="intEmpID">Identificador de la empresa de la que se desea obtener el registro.</param>
        /// <returns>Retorna un registro de transferencia (clsTransferencia).</returns>
        public static clsTransferenciaWS funSelectUno(int intID, int intEmpID)
        {
            clsTransferenciaWS ent = null;

            // Three slots for three parameters. The index starts at -1 and is pre-incremented, so
            // the first parameter lands at 0.
            SqlParameter[] spaParams = new SqlParameter[3];

            int intIndex = -1;
            intIndex++; spaParams[intIndex] = new SqlParameter("@varSentencia", "SELECT_UNO");
            intIndex++; spaParams[intIndex] = new SqlParameter("@intID", intID);
            intIndex++; spaParams[intIndex] = new SqlParameter("@intEMPID", intEmpID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, spaParams))
            {
                // Only the first row is mapped; any further rows the procedure returns are
                // ignored.
                if (sdrReader.Read())
                {
                    ent = funMake(sdrReader);
                }
            }

            // Null when no row matched, so callers must check before use.
            return ent;
        }

        /// <summary>
        /// Función que retorna todos los registros de ajustes creados en una bodega (origen)
        /// </summary>
        /// <param name="intIDOrigen">Identificador de la bodega de origen (quien crea el ajuste)</param>
        /// <returns>Lista de registros (clsAjustes)</returns>
        public static List<clsTransferenciaWS> funSelectAjustes(int intIDOrigen, int intEmpID)
        {
            // An empty list, never null, is returned when the origin has no adjustments.
            List<clsTransferenciaWS> lstAjustes = new List<clsTransferenciaWS>();

            SqlParameter[] spaParams = new SqlParameter[3];

            int intIndex = -1;
            intIndex++; spaParams[intIndex] = new SqlParameter("@varSentencia", "SELECT_AJUSTES");
            intIndex++; spaParams[intIndex] = new SqlParameter("@intOrigenID", intIDOrigen);
            intIndex++; spaParams[intIndex] = new SqlParameter("@intEMPID", intEmpID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, spaParams))
            {
                while (sdrReader.Read())
                {
                    clsTransferenciaWS ent = funMake(sdrReader);
                    lstAjustes.Add(ent);
                }
            }

            return lstAjustes;
        }

        /// <summary>
        /// Retorna todas las transferencias de inventario de un periodo de fechas, para un PDV en específico.
        /// </summary>
        /// <param name="intIDOrigen">El id del PDV origen de transferencia.</param>
        /// <param name="intEmpID">El id de la empresa.</param>
        /// <param name="strSentencia">Qué tipo de inventario de transferencia quiere ver: ajustes o transferencias.</param>
        /// <param name="datFechaInicio">La fecha de inicio de la consulta.</param>
        /// <param name="datFechaFin">La fecha de fin de la consulta.</param>
        /// <returns>Una lista de transferencias de todas las transferencias del periodo/PDV.</returns>
        public static List<clsTransferenciaWS> funSelectTransfTodas(int intIDOrigen, int intEmpID, string strSentencia, DateTime datFechaInicio, DateTime datFechaFin)
        {
            List<clsTransferenciaWS> lstTransferencias = new List<clsTransferenciaWS>();

            SqlParameter[] spaParams = new SqlParameter[5];

            int intIndex = -1;
            // The caller's text goes straight into @varSentencia, so it must name a branch the
            // procedure knows, such as one for adjustments or one for transfers.
            intIndex++; spaParams[intIndex] = new SqlParameter("@varSentencia", strSentencia);
            intIndex++; spaParams[intIndex] = new SqlParameter("@intOrigenID", intIDOrigen);
            intIndex++; spaParams[intIndex] = new SqlParameter("@intEMPID", intEmpID);
            // The range start and end travel in the parameters named for the production and expiry
            // dates; the procedure reads them as the period limits.
            intIndex++; spaParams[intIndex] = new SqlParameter("@datFechaElabora", datFechaInicio);
            intIndex++; spaParams[intIndex] = new SqlParameter("@datFechaCaduca", datFechaFin);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, spaParams))
            {
                while (sdrReader.Read())
                {
                    clsTransferenciaWS ent = funMake(sdrReader);
                    lstTransferencias.Add(ent);
                }
            }

            return lstTransferencias;
        }

        /// <summary>
        /// Función que ingresa un nuevo ajuste o transferencia.
        /// </summary>
        /// <param name="tran">Transacción en curso.</param>
        /// <returns>Retorna el número de registros afectados.</returns>
        public int funInsert(SqlTransaction tran)
        {
            int intAfectados = 0;

            // Fifteen slots, one per parameter below. Adding a field to the insert means growing
            // this size as well.
            SqlParameter[] spaParams = new SqlParameter[15];

            int intIndex = -1;
            intIndex++; spaParams[intIndex] = new SqlParameter("@varSentencia", "INSERT");
            intIndex++; spaParams[intIndex] = new SqlParameter("@intEmpID", this.TRI_EMP_ID);
            intIndex++; spaParams[intIndex] = new SqlParameter("@intPruID", this.TRI_PRU_ID);
            intIndex++; spaParams[intIndex] = new SqlParameter("@varLote", this.TRI_LOTE);
            intIndex++; spaParams[intIndex] = new SqlParameter("@datFechaElabora", this.TRI_FECHA_ELABORACION);
            intIndex++; spaParams[intIndex] = new SqlParameter("@datFechaCaduca", this.TRI_FECHA_CADUCIDAD);
            intIndex++; spaParams[intIndex] = new SqlParameter("@intCantidad", this.TRI_CANTIDAD);
            intIndex++; spaParams[intIndex] = new SqlParameter("@decCosto", this.TRI_COSTO);
            intIndex++; spaParams[intIndex] = new SqlParameter("@decPVF", this.TRI_PVF);
            intIndex++; spaParams[intIndex] = new SqlParameter("@decMargen", this.TRI_MARGEN);
            intIndex++; spaParams[intIndex] = new SqlParameter("@intEstadoTransferencia", this.TRI_ESTADO_TRANSFERENCIA);
            intIndex++; spaParams[intIndex] = new SqlParameter("@intOrigenID", this.TRI_ID_ORIGEN);
            intIndex++; spaParams[intIndex] = new SqlParameter("@intDestinoID", this.TRI_ID_DESTINO);
            intIndex++; spaParams[intIndex] = new SqlParameter("@varUsuarioCrea", this.TRI_USUARIO_CREA);
            intIndex++; spaParams[intIndex] = new SqlParameter("@varSecTrans", this.TRI_SEC_TRANSF);

            // Without a transaction the call runs on its own under the connection name. With one
            // it goes through tran, so the insert commits or rolls back with the caller's other
            // work.
            if (tran == null)
            {
                // The result is whatever first scalar the procedure selects, converted to int; a
                // null scalar gives 0.
                intAfectados = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, spaParams));
            }
            else
            {
                intAfectados = Convert.ToInt32(SqlData.Scalar(tran, strSP, spaParams));
            }

            return intAfectados;
        }

        /// <summary>
        /// Función que inicializa una nueva instancia de la clase clsTransferencia.
        /// </summary>
        /// <param name="sdrReader">Reader que contiene los datos a poblar.</param>
        /// <returns>Retorna una nueva instancia de la clase clsTransferencia.</returns>
        private static clsTransferenciaWS funMake(SqlDataReader sdrReader)
        {
            // Every select branch that uses this must return all columns read here, including the
            // display ones. A missing column throws IndexOutOfRangeException.
            clsTransferenciaWS trf = new clsTransferenciaWS();

            // These integer columns are read without a DBNull check, so a null in TRI_ID,
            // TRI_EMP_ID, TRI_PRU_ID, TRI_CANTIDAD, TRI_ESTADO_TRANSFERENCIA, TRI_ID_ORIGEN or
            // TRI_ID_DESTINO throws InvalidCastException.
            trf.TRI_ID = Convert.ToInt32(sdrReader["TRI_ID"]);
            trf.TRI_EMP_ID = Convert.ToInt32(sdrReader["TRI_EMP_ID"]);
            trf.TRI_PRU_ID = Convert.ToInt32(sdrReader["TRI_PRU_ID"]);
            trf.TRI_LOTE = sdrReader["TRI_LOTE"] != DBNull.Value ? Convert.ToString(sdrReader["TRI_LOTE"]) : "";
            // A null date falls back to DateTime.Today, so after mapping a missing date cannot be
            // told apart from one recorded today.
            trf.TRI_FECHA_ELABORACION = sdrReader["TRI_FECHA_ELABORACION"] != DBNull.Value ? Convert.ToDateTime(sdrReader["TRI_FECHA_ELABORACION"]) : DateTime.Today;
            trf.TRI_FECHA_CADUCIDAD = sdrReader["TRI_FECHA_CADUCIDAD"] != DBNull.Value ? Convert.ToDateTime(sdrReader["TRI_FECHA_CADUCIDAD"]) : DateTime.Today;
            trf.TRI_CANTIDAD = Convert.ToInt32(sdrReader["TRI_CANTIDAD"]);
            // Null cost, price and margin become 0, the same as a stored zero.
            trf.TRI_COSTO = sdrReader["TRI_COSTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["TRI_COSTO"]) : 0;
            trf.TRI_PVF = sdrReader["TRI_PVF"] != DBNull.Value ? Convert.ToDecimal(sdrReader["TRI_PVF"]) : 0;
            trf.TRI_MARGEN = sdrReader["TRI_MARGEN"] != DBNull.Value ? Convert.ToDecimal(sdrReader["TRI_MARGEN"]) : 0;
            trf.TRI_ESTADO_TRANSFERENCIA = Convert.ToInt32(sdrReader["TRI_ESTADO_TRANSFERENCIA"]);
            trf.TRI_ID_ORIGEN = Convert.ToInt32(sdrReader["TRI_ID_ORIGEN"]);
            trf.TRI_ID_DESTINO = Convert.ToInt32(sdrReader["TRI_ID_DESTINO"]);
            trf.TRI_SEC_TRANSF = sdrReader["TRI_SEC_TRANSF"] != DBNull.Value ? Convert.ToString(sdrReader["TRI_SEC_TRANSF"]) : "";
            trf.TRI_USUARIO_CREA = sdrReader["TRI_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["TRI_USUARIO_CREA"]) : "";
            // Creation and approval dates also default to today when null, so an unapproved record
            // still shows an approval date.
            trf.TRI_FECHA_CREA = sdrReader["TRI_FECHA_CREA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["TRI_FECHA_CREA"]) : DateTime.Today;
            trf.TRI_USUARIO_MODIFICA = sdrReader["TRI_USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["TRI_USUARIO_MODIFICA"]) : "";
            trf.TRI_FECHA_MODIFICA = sdrReader["TRI_FECHA_MODIFICA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["TRI_FECHA_MODIFICA"]) : DateTime.Today;

            //Estos campos son solamente para devolver por medio del WebService al servicio Web Api
            trf.PRD_DESCRIPCION = sdrReader["PRD_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_DESCRIPCION"]) : "";
            trf.RTO_DESCRIPCION = sdrReader["RTO_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["RTO_DESCRIPCION"]) : "";
            trf.TRI_ESTADO = sdrReader["TRI_ESTADO"] != DBNull.Value ? Convert.ToString(sdrReader["TRI_ESTADO"]) : "";
            // Null received quantity maps to 0, since only transfer reports fill this column.
            trf.TRI_CANTIDAD_RECIBIDA = sdrReader["TRI_CANTIDAD_RECIBIDA"] != DBNull.Value ? Convert.ToInt32(sdrReader["TRI_CANTIDAD_RECIBIDA"]) : 0;

            return trf;
        }
    }
}
