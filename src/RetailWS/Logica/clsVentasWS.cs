/*
 * Reads sales history and the seller list from the point-of-sale web-service database through
 * stored procedures, and returns each as a list of clsVentasWS. The class carries two row shapes:
 * funVentas fills only DOC_FECHA and DOCTOTAL through funMake, while funSelectVendedores fills
 * only TER_ID and TER_RAZONSOCIAL, so in each list the other pair keeps its default. Each reader
 * is disposed by its using block once all rows are copied.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Datos;

namespace RetailWSLogica
{
    [Serializable]
    public class clsVentasWS
    {
        private const string strSP = "prc_ptv_mantenimiento_documento";

        public string DOC_FECHA { get; set; }
        public decimal DOCTOTAL { get; set; }
        public int TER_ID { get; set; }
        public string TER_RAZONSOCIAL { get; set; }

        public clsVentasWS() { }

        public static List<clsVentasWS> funVentas(string strDesde, string strHasta, string strFiltro, int intIdEmpresa)
        {
            List<clsVentasWS> lstVentas = new List<clsVentasWS>();

            SqlParameter[] spaParams = new SqlParameter[5];

            int intIndex = -1;
            intIndex++; spaParams[intIndex] = new SqlParameter("@varSentencia", "SELECT_HISTORY");
            intIndex++; spaParams[intIndex] = new SqlParameter("@strFechaInicio", strDesde);
            intIndex++; spaParams[intIndex] = new SqlParameter("@strFechaFinal", strHasta);
            intIndex++; spaParams[intIndex] = new SqlParameter("@varAuxiliar", strFiltro);
            intIndex++; spaParams[intIndex] = new SqlParameter("@intIdEmpresa", intIdEmpresa);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA_WS, strSP, spaParams))
            {
                while (sdrReader.Read())
                {
                    clsVentasWS ent = funMake(sdrReader);
                    lstVentas.Add(ent);
                }
            }

            return lstVentas;
        }

        /// <summary>
        /// Uses a different procedure than strSP and takes no company filter, so in every item
        /// DOC_FECHA stays null and DOCTOTAL stays zero.
        /// </summary>
        public static List<clsVentasWS> funSelectVendedores()
        {
            List<clsVentasWS> lstVendedores = new List<clsVentasWS>();
            SqlParameter[] spaParams = new SqlParameter[1];

            int intIndex = -1;
            intIndex++; spaParams[intIndex] = new SqlParameter("@varSentencia", "SELECT_VENDEDORES");

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA_WS, "prc_ptv_mantenimiento_tercero", spaParams))
            {
                while (sdrReader.Read())
                {
                    lstVendedores.Add(new clsVentasWS()
                    {
                        TER_ID = Convert.ToInt32(sdrReader["TER_ID"]),
                        TER_RAZONSOCIAL = Convert.ToString(sdrReader["TER_RAZONSOCIAL"])
                    });
                }
            }

            return lstVendedores;
        }

        private static clsVentasWS funMake(SqlDataReader sdrReader)
        {
            clsVentasWS doc = new clsVentasWS();

            // The value is turned to text and parsed back using the current culture. A DBNull
            // total becomes an empty string, which Convert.ToDecimal rejects with a
            // FormatException.
            doc.DOCTOTAL = Convert.ToDecimal(sdrReader["DOC_TOTAL"].ToString());
            doc.DOC_FECHA = sdrReader["DOC_FECHA"].ToString();

            return doc;
        }
    }
}
