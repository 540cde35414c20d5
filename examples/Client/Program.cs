// The COM client's part: where a COM client creates KNmFopevBD.KNmFopev by its ProgId, this does
// new KNmFopev(). Run: dotnet run --project examples/Client -- HOST PORT USER PASSWORD
using System;
using System.Runtime.InteropServices;
using KNmFopevBD;

namespace Client
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Builds the object that a COM client would get from its ProgId; it has to be pointed
            // at a server before any other call.
            KNmFopev server = new KNmFopev();
            try
            {
                // args[0] and args[1] are the server's host and port.
                server.Set_Appserver(args[0], args[1]);
                object dataOut;
                string txtError;
                // User and password go as a two-element array; 0 means the login succeeded, and
                // the calls below need a logged-in session.
                int ret = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out txtError);
                Console.WriteLine("ProgramLogin: " + ret + " " + txtError);
                if (ret == 0)
                {
                    int errorCount;
                    int recsOut;
                    object ownerData = null;
                    object rows = new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } };
                    server.AS_ApplyUpdates("Empleados", rows, 0, out errorCount, ref ownerData);
                    object parameters = DBNull.Value;
                    object[] read = (object[])server.AS_GetRecords("Empleados", 0, out recsOut, 0, null, ref parameters, ref ownerData);
                    Console.WriteLine("AS_GetRecords: " + recsOut + " rows");
                    foreach (object[] row in read)
                    {
                        Console.WriteLine("  " + string.Join(", ", row));
                    }
                    Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
                }
            }
            catch (COMException ex)
            {
                // KNmFopev reports failed calls as COMException.
                Console.WriteLine("COMException: " + ex.Message);
            }
            server.Dispose();
        }
    }
}
