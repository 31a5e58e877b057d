using System;
using System.Data.SqlClient;
using Datos;

namespace RetailWSLogica
{
    /// <summary>
    /// Clase que contiene la lógica de la promoción 'adulto más pagando uno'.
    /// </summary>
    [Serializable]
    public class clsPromocionesWS
    {
        private const string strSP = "prc_qrt_mantenimiento_PMP";

        /// <summary>
        /// Función que retorna el ID de la promoción 'adulto más pagando uno' .
        /// </summary>
        /// <param name="intEmpID">ID de la empresa a consultar.</param>
        /// <returns>El ID de la promoción.</returns>
        public static int funSelectPromoAut(int intEmpID)
        {
            // The array length must equal the number of parameters filled below, or the next
            // assignment throws IndexOutOfRangeException.
            SqlParameter[] parParamentros = new SqlParameter[2];
            int intIndexParam = -1;
            intIndexParam++; parParamentros[intIndexParam] = new SqlParameter("@varSentencia", "SELECT_PMP_AUTORIZADO");
            intIndexParam++; parParamentros[intIndexParam] = new SqlParameter("@intIdEmpresa", intEmpID);

            // A null scalar converts to 0, but a DBNull value makes Convert.ToInt32 throw
            // InvalidCastException, so a missing promotion only reads as 0 when no value comes
            // back at all.
            return Convert.ToInt32(SqlData.Scalar(Constantes.BDD_NORTARIO_WS, strSP, parParamentros));
        }

    }
}
