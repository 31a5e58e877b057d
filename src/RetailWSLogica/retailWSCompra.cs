/*
 * Reads product plan rows and quantity-scale rows from the stored procedure
 * prc_qrt_mantenimiento_compra on the BDD_NORTARIO_WS connection, and turns each row into a
 * clsCompraWS. Both public queries build a parameter array and choose a statement through
 * @varSentencia. Both then hand every row to the same funMake, so both result sets must carry the
 * same eight columns. Nothing is cached, and each call runs the procedure again.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Datos;

namespace RetailWSLogica
{
    [Serializable]
    public class clsCompraWS
    {
        #region Constantes

        private const string strSP = "prc_qrt_mantenimiento_compra";


        #endregion

        #region Propiedades

        public int TPR_ID { get; set; }

        #region DETALLES
        public int PRD_ID { get; set; }

        public string PRD_DESCRIPCION { get; set; }

        public decimal PRD_PVF { get; set; }

        public decimal PRD_PTJE_DSCTO { get; set; }

        public int PRD_BONIFICACION { get; set; }

        public int EPD_CANTIDAD_DESDE { get; set; }

        public int EPD_CANTIDAD_HASTA { get; set; }

        #endregion

        #endregion

        #region Constructores

        public clsCompraWS() { }

        public clsCompraWS(Int32 TPR_ID)
        {
            this.TPR_ID = TPR_ID;
        }

        #endregion

        #region Funciones

        public static List<clsCompraWS> funSelectPlan(string strProdID)
        {
            List<clsCompraWS> lstLista = new List<clsCompraWS>();
            // The pre-increment from -1 fills indices 0 and 1, so adding a parameter without
            // growing the array throws IndexOutOfRangeException.
            SqlParameter[] sqlParameters = new SqlParameter[2];
            int i = -1;
            i++; sqlParameters[i] = new SqlParameter("@varSentencia", "SELECT_PLANCOMERCIAL");
            i++; sqlParameters[i] = new SqlParameter("@varPrdID", strProdID);

            // The using block disposes the reader when the loop ends or when a conversion throws.
            // An empty result returns an empty list, not null.
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_NORTARIO_WS, strSP, sqlParameters))
            {
                while (sdrReader.Read())
                {
                    clsCompraWS block = funMake(sdrReader);
                    lstLista.Add(block);
                }
            }

            return lstLista;
        }

        public static List<clsCompraWS> funSelectEscalas(Int32 intProdID)
        {
            List<clsCompraWS> lstLista = new List<clsCompraWS>();
            SqlParameter[] sqlParameters = new SqlParameter[2];
            int i = -1;
            i++; sqlParameters[i] = new SqlParameter("@varSentencia", "SELECT_ESCALA");
            i++; sqlParameters[i] = new SqlParameter("@intPrdID", intProdID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_NORTARIO_WS, strSP, sqlParameters))
            {
                while (sdrReader.Read())
                {
                    clsCompraWS block = funMake(sdrReader);
                    lstLista.Add(block);
                }
            }

            return lstLista;
        }

        /// <summary>
        /// No column gets a DBNull check here, so a null numeric column throws InvalidCastException
        /// and aborts the whole list.
        /// </summary>
        private static clsCompraWS funMake(SqlDataReader sdrReader)
        {
            clsCompraWS block = new clsCompraWS();
            block.TPR_ID                = Convert.ToInt32(sdrReader["TPR_ID"]);
            block.PRD_ID                = Convert.ToInt32(sdrReader["PRD_ID"]);
            block.PRD_DESCRIPCION       = Convert.ToString(sdrReader["PRD_DESCRIPCION"]);
            block.PRD_PVF               = Convert.ToDecimal(sdrReader["PRD_PVF"]);
            block.PRD_PTJE_DSCTO        = Convert.ToDecimal(sdrReader["PRD_PTJE_DSCTO"]);
            block.PRD_BONIFICACION      = Convert.ToInt32(sdrReader["PRD_BONIFICACION"]);
            block.EPD_CANTIDAD_DESDE    = Convert.ToInt32(sdrReader["EPD_CANTIDAD_DESDE"]);
            block.EPD_CANTIDAD_HASTA    = Convert.ToInt32(sdrReader["EPD_CANTIDAD_HASTA"]);
            return block;
        }

        #endregion
    }
}
