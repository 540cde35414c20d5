using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmFopevBD.Tests
{
    public class KNmFopevTests : IClassFixture<AppServerFixture>
    {
        /// <summary>
        /// The same fixture serves every test in this class; its Port does not change across
        /// restarts, because Start reuses it.
        /// </summary>
        private readonly AppServerFixture server;

        public KNmFopevTests(AppServerFixture server)
        {
            this.server = server;
        }

        private KNmFopev Connect()
        {
            KNmFopev com = new KNmFopev();
            com.Set_Appserver("localhost", server.Port);
            return com;
        }

        private KNmFopev Login()
        {
            KNmFopev com = Connect();
            object dataOut;
            string txtError;
            Assert.Equal(0, com.ProgramLogin(new object[] { AppServerFixture.User, AppServerFixture.Password }, out dataOut, out txtError));
            return com;
        }

        private static object[] Rows(string provider, KNmFopev com)
        {
            int errorCount;
            object ownerData = null;
            object[] rows = new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } };
            Assert.Equal(DBNull.Value, com.AS_ApplyUpdates(provider, rows, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            return rows;
        }

        /// <summary>
        /// Freezes the stand-in while the call waits a second for its reply, as a server that has the
        /// request but answers late: the call must not be sent again. Mono's stand-in stays slow for
        /// a minute after a freeze, so it is started anew.
        /// </summary>
        private void TimesOut(KNmFopev com, Action call)
        {
            ((IContextChannel)typeof(KNmFopev).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(com)).OperationTimeout = TimeSpan.FromSeconds(1);
            // With the operation timeout already cut to one second through KNmFopev's private
            // channel field, kill -STOP halts the process, so the request is taken but never
            // answered.
            server.Freeze();
            try
            {
                Assert.EndsWith("por favor ingrese nuevamente", Assert.Throws<COMException>(call).Message);
            }
            finally
            {
                // Killing and starting again gives a fresh process on the same port, with no
                // records and no logged-in sessions.
                server.Dispose();
                server.Start();
            }
        }

        [Fact]
        public void ProgramLoginChecksUserAndPassword()
        {
            KNmFopev com = Connect();
            object dataOut;
            string txtError;
            Assert.Equal(0, com.ProgramLogin(new object[] { AppServerFixture.User, AppServerFixture.Password }, out dataOut, out txtError));
            Assert.Equal(new object[] { AppServerFixture.User }, dataOut);
            Assert.Equal(1, com.ProgramLogin(new object[] { AppServerFixture.User, "mala" }, out dataOut, out txtError));
            Assert.Contains("clave", txtError);
        }

        [Fact]
        public void RecordsRoundTrip()
        {
            KNmFopev com = Login();
            object[] rows = Rows("Empleados", com);
            int recsOut;
            object parameters = DBNull.Value;
            object ownerData = null;
            Assert.Equal(rows, com.AS_GetRecords("Empleados", 0, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(2, recsOut);
            Assert.Equal("", parameters);
            Assert.Single((object[])com.AS_GetRecords("Empleados", 1, out recsOut, 0, null, ref parameters, ref ownerData));
            int errorCount;
            TimesOut(com, () => com.AS_ApplyUpdates("Salidas", rows, 0, out errorCount, ref ownerData));
        }

        [Fact]
        public void ProviderNamesAndParams()
        {
            KNmFopev com = Login();
            Rows("Cargos", com);
            // The names arrive as one comma-separated string listing every provider stored so far
            // in this server process, so only containment is checked.
            Assert.Contains("Cargos", (string)com.AS_GetProviderNames());
            object ownerData = "dueno";
            Assert.Equal("dueno", com.AS_GetParams("Cargos", ref ownerData));
        }

        [Fact]
        public void ProviderRequests()
        {
            KNmFopev com = Login();
            Assert.Equal(new object[] { "" }, com.AS_DataRequest("Cargos", DBNull.Value));
            object ownerData = null;
            Assert.Equal("fila", com.AS_RowRequest("Cargos", "fila", 0, ref ownerData));
            object parameters = "p";
            com.AS_Execute("Cargos", "UPDATE", ref parameters, ref ownerData);
        }

        [Fact]
        public void GenericWithDBNull()
        {
            object dataOut;
            Assert.Equal(1, Login().Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidorIsNow()
        {
            Assert.True(Math.Abs((Login().BuscarFechaServidor() - DateTime.Now).TotalMinutes) < 1);
        }

        [Fact]
        public void ProgramCalls()
        {
            KNmFopev com = Login();
            com.ActualizarSalidas("P01");
            com.AsignaEmpresa(new object[] { "E01" });
            object dataOut;
            com.BuscarPathProgramaArreglo(new object[] { "P01", "P02" }, "", "A", AppServerFixture.User, out dataOut);
            Assert.Equal(new object[] { "P01", "P02" }, dataOut);
            Assert.Equal(2, com.GenerarRMT(new object[] { "R1", "R2" }));
        }

        [Fact]
        public void EjecutarSQL()
        {
            object dataOut;
            string error;
            KNmFopev com = Login();
            Assert.Equal(0, com.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            TimesOut(com, () => com.EjecutarSQL(new object[] { "DELETE FROM Salidas" }, out dataOut, out error));
        }

        [Fact]
        public void ErrorsBecomeCOMExceptions()
        {
            KNmFopev com = Login();
            int recsOut;
            object parameters = DBNull.Value;
            object ownerData = null;
            COMException ex = Assert.Throws<COMException>(() => com.AS_GetRecords("Nadie", 0, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Contains("Nadie", ex.Message);
            object dataOut;
            string txtError;
            // A plain string in place of the user and password array is expected to fail as a
            // COMException.
            Assert.Throws<COMException>(() => com.ProgramLogin("ana", out dataOut, out txtError));
        }

        [Fact]
        public void ReconnectsAfterServerRestart()
        {
            KNmFopev com = Login();
            // The restart drops the session that Login opened, so the old channel's next call
            // fails.
            server.Dispose();
            server.Start();
            object dataOut;
            string error;
            COMException ex = Assert.Throws<COMException>(() => com.Generic(new object[] { "x" }, out dataOut));
            Assert.EndsWith("por favor ingrese nuevamente", ex.Message);
            // The new process accepts EjecutarSQL only from a session that has run ProgramLogin,
            // and the test does not log in again, so a 0 here expects KNmFopev to have logged in
            // anew by itself.
            Assert.Equal(0, com.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        }
    }
}
