namespace Datos
{
    /// <summary>
    /// Nombres de las cadenas de conexion de las bases de datos (connectionStrings de App.config / Web.config)
    /// </summary>
    public static class Constantes
    {
        #region Constantes

        public const string BDD_PUNTO_VENTA = "PUNTO_VENTA";

        public const string BDD_PUNTO_VENTA_WS = "PUNTO_VENTA_WS";

        public const string BDD_NORTARIO_WS = "NORTARIO_WS";

        #endregion
    }
}
