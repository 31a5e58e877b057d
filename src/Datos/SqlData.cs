using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Datos
{
    /// <summary>
    /// Ejecuta procedimientos almacenados de SQL Server
    /// </summary>
    public static class SqlData
    {
        #region FuncionesPublicas

        /// <summary>
        /// Ejecuta un procedimiento y devuelve su lector abierto; la conexion se cierra al cerrar el lector
        /// </summary>
        /// <param name="strBDD">Nombre de la cadena de conexion (Constantes)</param>
        /// <param name="strSP">Procedimiento almacenado</param>
        /// <param name="sqlParameters">Parametros del procedimiento</param>
        /// <returns>Lector con las filas del procedimiento</returns>
        public static SqlDataReader Reader(string strBDD, string strSP, SqlParameter[] sqlParameters)
        {
            SqlConnection sqlConexion = funConexion(strBDD);
            try
            {
                sqlConexion.Open();
                return funComando(sqlConexion, null, strSP, sqlParameters).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                sqlConexion.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Ejecuta un procedimiento en una conexion propia y devuelve la primera columna de la primera fila
        /// </summary>
        /// <param name="strBDD">Nombre de la cadena de conexion (Constantes)</param>
        /// <param name="strSP">Procedimiento almacenado</param>
        /// <param name="sqlParameters">Parametros del procedimiento</param>
        /// <returns>Primera columna de la primera fila</returns>
        public static object Scalar(string strBDD, string strSP, SqlParameter[] sqlParameters)
        {
            using (SqlConnection sqlConexion = funConexion(strBDD))
            {
                sqlConexion.Open();
                return funComando(sqlConexion, null, strSP, sqlParameters).ExecuteScalar();
            }
        }

        /// <summary>
        /// Ejecuta un procedimiento dentro de la transaccion recibida, que queda abierta
        /// </summary>
        /// <param name="tran">Transaccion en curso</param>
        /// <param name="strSP">Procedimiento almacenado</param>
        /// <param name="sqlParameters">Parametros del procedimiento</param>
        /// <returns>Primera columna de la primera fila</returns>
        public static object Scalar(SqlTransaction tran, string strSP, SqlParameter[] sqlParameters)
        {
            return funComando(tran.Connection, tran, strSP, sqlParameters).ExecuteScalar();
        }

        #endregion

        #region FuncionesPrivadas

        private static SqlConnection funConexion(string strBDD)
        {
            return new SqlConnection(ConfigurationManager.ConnectionStrings[strBDD].ConnectionString);
        }

        private static SqlCommand funComando(SqlConnection sqlConexion, SqlTransaction tran, string strSP, SqlParameter[] sqlParameters)
        {
            SqlCommand sqlComando = new SqlCommand(strSP, sqlConexion, tran);
            sqlComando.CommandType = CommandType.StoredProcedure;
            sqlComando.Parameters.AddRange(sqlParameters);
            return sqlComando;
        }

        #endregion
    }
}
