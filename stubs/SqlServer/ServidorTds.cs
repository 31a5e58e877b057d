// Sustituto de Microsoft SQL Server, que no se puede tener en estas maquinas.
// Habla con System.Data.SqlClient lo que la libreria usa de TDS 7.4 en 127.0.0.1 (login sin cifrado,
// llamadas RPC a procedimientos almacenados, transacciones, errores) y entrega el trabajo SQL a SQLite:
// cada procedimiento y @varSentencia es una fila de la tabla procedimiento (esquema.sql) con la
// sentencia SQLite de esa rama. Cada conexion de cliente trabaja en su propia conexion SQLite.
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServer
{
    public class ServidorTds : IDisposable
    {
        #region Constantes

        private static readonly byte[] bytColacion = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        #endregion

        #region Campos

        private readonly string strConexion = "Data Source=tds" + Guid.NewGuid().ToString("N") + ";Mode=Memory;Cache=Shared";
        private readonly SqliteConnection sqlMaestra;
        private readonly TcpListener tcpEscucha;
        private long lngTransaccion;

        #endregion

        public int Puerto { get { return ((IPEndPoint)tcpEscucha.LocalEndpoint).Port; } }

        /// <summary>
        /// Crea la base con su esquema, carga los archivos de datos y escucha en 127.0.0.1
        /// </summary>
        /// <param name="intPuerto">Puerto (0 = uno libre)</param>
        /// <param name="strArchivos">Archivos SQL con los datos</param>
        public ServidorTds(int intPuerto, params string[] strArchivos)
        {
            sqlMaestra = new SqliteConnection(strConexion);
            sqlMaestra.Open();
            funEjecutar(sqlMaestra, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "esquema.sql")));
            foreach (string strArchivo in strArchivos)
            {
                funEjecutar(sqlMaestra, File.ReadAllText(strArchivo));
            }
            tcpEscucha = new TcpListener(IPAddress.Loopback, intPuerto);
            tcpEscucha.Start();
            new Thread(funAceptar) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            tcpEscucha.Stop();
            sqlMaestra.Dispose();
        }

        #region FuncionesPrivadas

        private void funAceptar()
        {
            try
            {
                while (true)
                {
                    TcpClient tcpCliente = tcpEscucha.AcceptTcpClient();
                    new Thread(() => funAtender(tcpCliente)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // el servidor se detuvo
            }
        }

        private void funAtender(TcpClient tcpCliente)
        {
            using (tcpCliente)
            using (NetworkStream stmRed = tcpCliente.GetStream())
            using (SqliteConnection sqlConexion = new SqliteConnection(strConexion))
            {
                sqlConexion.Open();
                try
                {
                    byte[] bytMensaje;
                    while ((bytMensaje = funLeer(stmRed, out byte bytTipo)) != null)
                    {
                        MemoryStream stmRespuesta = new MemoryStream();
                        BinaryWriter w = new BinaryWriter(stmRespuesta);
                        try
                        {
                            switch (bytTipo)
                            {
                                case 0x12: // PRELOGIN: VERSION y ENCRYPTION = no soportado
                                    w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 0x02 });
                                    break;
                                // Any login is accepted: the LOGIN7 contents, including user,
                                // password and database, are never read, whereas SQL Server checks
                                // the credentials and switches to the requested database.
                                case 0x10: // LOGIN7: colacion, LOGINACK (TDS 7.4) y DONE
                                    funEnvChange(w, 7, bytColacion, new byte[0]);
                                    w.Write((byte)0xAD);
                                    w.Write((ushort)28);
                                    w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
                                    funBVarChar(w, "SqlServer");
                                    w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
                                    funDone(w, 0, 0);
                                    break;
                                case 0x03:
                                    funRpc(sqlConexion, bytMensaje, w);
                                    break;
                                case 0x0E:
                                    funTransaccion(sqlConexion, bytMensaje, w);
                                    break;
                                // Only prelogin, login, RPC and transaction-manager requests are
                                // served here; an SQL batch or an attention (cancel) request comes
                                // back as an error, whereas SQL Server runs the batch or cancels
                                // the running request.
                                default:
                                    throw new NotSupportedException("Solicitud TDS no soportada: " + bytTipo);
                            }
                        }
                        catch (Exception ex) when (!(ex is IOException))
                        {
                            stmRespuesta.SetLength(0);
                            funError(w, ex.Message);
                        }
                        funEnviar(stmRed, stmRespuesta.ToArray());
                    }
                }
                catch (IOException)
                {
                    // el cliente cerro la conexion
                }
            }
        }

        /// <summary>
        /// Llamada a un procedimiento: ejecuta la sentencia de su rama con los parametros recibidos
        /// </summary>
        private void funRpc(SqliteConnection sqlConexion, byte[] bytMensaje, BinaryWriter w)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(bytMensaje));
            r.ReadBytes(r.ReadInt32() - 4); // ALL_HEADERS
            string strSP = funTexto(r, r.ReadUInt16());
            r.ReadUInt16(); // opciones
            SqliteCommand sqlComando = sqlConexion.CreateCommand();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                string strNombre = funTexto(r, r.ReadByte());
                // The status byte is ignored, so output parameters are handled as plain inputs,
                // and neither their values nor a return status are sent back, unlike SQL Server.
                r.ReadByte(); // estado
                sqlComando.Parameters.AddWithValue(strNombre, funValor(r) ?? DBNull.Value);
            }

            SqliteCommand sqlRama = sqlConexion.CreateCommand();
            sqlRama.CommandText = "SELECT texto FROM procedimiento WHERE nombre = $nombre AND sentencia = $sentencia";
            sqlRama.Parameters.AddWithValue("$nombre", strSP);
            sqlRama.Parameters.AddWithValue("$sentencia", sqlComando.Parameters.Contains("@varSentencia") ? sqlComando.Parameters["@varSentencia"].Value : DBNull.Value);
            sqlComando.CommandText = sqlRama.ExecuteScalar() as string
                ?? throw new InvalidOperationException("El procedimiento " + strSP + " no existe o no tiene la sentencia pedida");

            List<object[]> lstFilas = new List<object[]>();
            string[] strColumnas;
            using (SqliteDataReader sdrReader = sqlComando.ExecuteReader())
            {
                strColumnas = Enumerable.Range(0, sdrReader.FieldCount).Select(sdrReader.GetName).ToArray();
                while (sdrReader.Read())
                {
                    object[] objFila = new object[strColumnas.Length];
                    sdrReader.GetValues(objFila);
                    lstFilas.Add(objFila);
                }
            }

            // tipo de cada columna: 1 = INTN 8, 2 = FLTN 8, otro = NVARCHAR(4000)
            int[] intTipos = Enumerable.Range(0, strColumnas.Length)
                .Select(c => lstFilas.Select(f => f[c] is DBNull ? 0 : f[c] is long ? 1 : f[c] is double ? 2 : 3).DefaultIfEmpty(0).Max()).ToArray();
            if (strColumnas.Length > 0)
            {
                w.Write((byte)0x81);
                w.Write((ushort)strColumnas.Length);
                for (int c = 0; c < strColumnas.Length; c++)
                {
                    w.Write(0);
                    w.Write((ushort)1); // nullable
                    if (intTipos[c] == 1 || intTipos[c] == 2)
                    {
                        w.Write(new byte[] { (byte)(intTipos[c] == 1 ? 0x26 : 0x6D), 8 });
                    }
                    else
                    {
                        w.Write((byte)0xE7);
                        w.Write((ushort)8000);
                        w.Write(bytColacion);
                    }
                    funBVarChar(w, strColumnas[c]);
                }
            }
            foreach (object[] objFila in lstFilas)
            {
                w.Write((byte)0xD1);
                for (int c = 0; c < objFila.Length; c++)
                {
                    bool blnNulo = objFila[c] is DBNull;
                    if (intTipos[c] == 1 || intTipos[c] == 2)
                    {
                        w.Write((byte)(blnNulo ? 0 : 8));
                        if (!blnNulo && intTipos[c] == 1) w.Write(Convert.ToInt64(objFila[c]));
                        if (!blnNulo && intTipos[c] == 2) w.Write(Convert.ToDouble(objFila[c]));
                    }
                    else if (blnNulo)
                    {
                        w.Write((ushort)0xFFFF);
                    }
                    else
                    {
                        byte[] bytTexto = Encoding.Unicode.GetBytes(Convert.ToString(objFila[c], CultureInfo.InvariantCulture));
                        w.Write((ushort)bytTexto.Length);
                        w.Write(bytTexto);
                    }
                }
            }
            // The count is the number of rows read, so an INSERT, UPDATE or DELETE with no result
            // set reports 0, unlike SQL Server, which reports the rows it affected.
            funDone(w, 0x10, lstFilas.Count);
        }

        /// <summary>
        /// Peticion del gestor de transacciones: BEGIN (5), COMMIT (7) o ROLLBACK (8)
        /// </summary>
        private void funTransaccion(SqliteConnection sqlConexion, byte[] bytMensaje, BinaryWriter w)
        {
            byte[] bytActual = bytMensaje.Skip(10).Take(8).ToArray(); // descriptor de ALL_HEADERS
            switch (BitConverter.ToUInt16(bytMensaje, BitConverter.ToInt32(bytMensaje, 0)))
            {
                case 5:
                    // The isolation level carried in the begin request is not read, so the SQLite
                    // transaction's own behaviour applies, whereas SQL Server would switch to the
                    // requested level.
                    funEjecutar(sqlConexion, "BEGIN");
                    funEnvChange(w, 8, BitConverter.GetBytes(Interlocked.Increment(ref lngTransaccion)), new byte[0]);
                    break;
                case 7:
                    funEjecutar(sqlConexion, "COMMIT");
                    funEnvChange(w, 9, new byte[0], bytActual);
                    break;
                case 8:
                    funEjecutar(sqlConexion, "ROLLBACK");
                    funEnvChange(w, 10, new byte[0], bytActual);
                    break;
                default:
                    throw new NotSupportedException("Peticion de transaccion no soportada");
            }
            funDone(w, 0, 0);
        }

        /// <summary>
        /// Lee el valor de un parametro RPC (TYPE_INFO y valor) para SQLite
        /// </summary>
        private static object funValor(BinaryReader r)
        {
            // Only NVARCHAR, INTN, DATETIMN and NUMERIC/DECIMAL parameters are read, and DATETIMN
            // reaches SQLite as text; any other type, such as bit or varbinary, makes the call
            // fail, whereas SQL Server accepts them.
            byte bytTipo = r.ReadByte();
            if (bytTipo == 0xE7) // NVARCHAR
            {
                int intMaximo = r.ReadUInt16();
                r.ReadBytes(5); // colacion
                if (intMaximo != 0xFFFF)
                {
                    int intBytes = r.ReadUInt16();
                    return intBytes == 0xFFFF ? null : funTexto(r, intBytes / 2);
                }
                if (r.ReadUInt64() == ulong.MaxValue) return null; // PLP nulo
                StringBuilder sbTexto = new StringBuilder();
                for (int intBytes; (intBytes = r.ReadInt32()) > 0;)
                {
                    sbTexto.Append(funTexto(r, intBytes / 2));
                }
                return sbTexto.ToString();
            }
            r.ReadByte(); // largo maximo
            byte bytEscala = 0;
            if (bytTipo == 0x6C || bytTipo == 0x6A)
            {
                r.ReadByte(); // precision
                bytEscala = r.ReadByte();
            }
            int intLargo = r.ReadByte();
            if (intLargo == 0) return null;
            switch (bytTipo)
            {
                case 0x26: // INTN
                    return intLargo == 4 ? r.ReadInt32() : r.ReadInt64();
                case 0x6F: // DATETIMN: dias desde 1900-01-01 y 1/300 de segundo
                    return new DateTime(1900, 1, 1).AddDays(r.ReadInt32()).AddMilliseconds(r.ReadUInt32() * 10 / 3.0)
                        .ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                case 0x6C: // NUMERICN
                case 0x6A: // DECIMALN
                    bool blnNegativo = r.ReadByte() == 0;
                    byte[] bytValor = new byte[16];
                    r.Read(bytValor, 0, intLargo - 1);
                    return (double)new decimal(BitConverter.ToInt32(bytValor, 0), BitConverter.ToInt32(bytValor, 4), BitConverter.ToInt32(bytValor, 8), blnNegativo, bytEscala);
                default:
                    throw new NotSupportedException("Tipo de parametro no soportado: " + bytTipo);
            }
        }

        private static byte[] funLeer(Stream stmRed, out byte bytTipo)
        {
            MemoryStream stmMensaje = new MemoryStream();
            byte[] bytCabecera = new byte[8];
            do
            {
                bytTipo = 0;
                if (stmRed.ReadAtLeast(bytCabecera, 8, false) < 8) return null;
                bytTipo = bytCabecera[0];
                byte[] bytDatos = new byte[(bytCabecera[2] << 8 | bytCabecera[3]) - 8];
                stmRed.ReadExactly(bytDatos);
                stmMensaje.Write(bytDatos);
            } while ((bytCabecera[1] & 0x01) == 0);
            return stmMensaje.ToArray();
        }

        private static void funEnviar(Stream stmRed, byte[] bytRespuesta)
        {
            int intPosicion = 0;
            byte bytPaquete = 1;
            do
            {
                int intLargo = Math.Min(4088, bytRespuesta.Length - intPosicion);
                bool blnUltimo = intPosicion + intLargo == bytRespuesta.Length;
                stmRed.Write(new byte[] { 0x04, (byte)(blnUltimo ? 1 : 0), (byte)((intLargo + 8) >> 8), (byte)(intLargo + 8), 0, 0, bytPaquete++, 0 });
                stmRed.Write(bytRespuesta, intPosicion, intLargo);
                intPosicion += intLargo;
            } while (intPosicion < bytRespuesta.Length);
        }

        private static void funError(BinaryWriter w, string strMensaje)
        {
            byte[] bytMensaje = Encoding.Unicode.GetBytes(strMensaje);
            w.Write((byte)0xAA);
            w.Write((ushort)(14 + bytMensaje.Length));
            w.Write(50000); // numero
            w.Write(new byte[] { 1, 16 }); // estado y clase
            w.Write((ushort)strMensaje.Length);
            w.Write(bytMensaje);
            w.Write(new byte[] { 0, 0 }); // servidor y procedimiento
            w.Write(0); // linea
            funDone(w, 0x02, 0);
        }

        private static void funDone(BinaryWriter w, ushort intEstado, long lngFilas)
        {
            w.Write((byte)0xFD);
            w.Write(intEstado);
            w.Write((ushort)0);
            w.Write(lngFilas);
        }

        private static void funEnvChange(BinaryWriter w, byte bytTipo, byte[] bytNuevo, byte[] bytAnterior)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + bytNuevo.Length + bytAnterior.Length));
            w.Write(bytTipo);
            w.Write((byte)bytNuevo.Length);
            w.Write(bytNuevo);
            w.Write((byte)bytAnterior.Length);
            w.Write(bytAnterior);
        }

        private static void funBVarChar(BinaryWriter w, string strTexto)
        {
            w.Write((byte)strTexto.Length);
            w.Write(Encoding.Unicode.GetBytes(strTexto));
        }

        private static string funTexto(BinaryReader r, int intCaracteres)
        {
            return Encoding.Unicode.GetString(r.ReadBytes(intCaracteres * 2));
        }

        private static void funEjecutar(SqliteConnection sqlConexion, string strSql)
        {
            using (SqliteCommand sqlComando = sqlConexion.CreateCommand())
            {
                sqlComando.CommandText = strSql;
                sqlComando.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
