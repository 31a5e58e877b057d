// Sustituto de Microsoft SQL Server: arranca el servidor TDS de ServidorTds.cs.
// Uso: dotnet run --project stubs/SqlServer -- <puerto> [datos.sql ...]
using System;
using System.Linq;
using System.Threading;

namespace SqlServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (ServidorTds servidor = new ServidorTds(int.Parse(args[0]), args.Skip(1).ToArray()))
            {
                Console.WriteLine("SQL Server (sustituto) escuchando en 127.0.0.1," + servidor.Puerto);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
