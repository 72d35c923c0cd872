using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using AppServer;
using KNmPahocBD;
using Xunit;

namespace Tests
{
	// Each test hosts the stand-in application server on a free loopback port and calls one
	// KNmPahoc as the example client does.
	public class KNmPahocTests : IDisposable
	{
		readonly int port;
		ServiceHost host;
		readonly KNmPahoc server = new KNmPahoc();

		public KNmPahocTests()
		{
			// Port 0 lets the system pick a free port; the listener is stopped so that
			// BridgeService.Open can bind that port.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			host = BridgeService.Open(port);
			server.Set_Appserver("localhost", port.ToString());
		}

		public void Dispose()
		{
			// Abort shuts the host at once, without waiting for open sessions to close.
			host.Abort();
		}

		int Login(string user)
		{
			object data; string error;
			return server.ProgramLogin(new object[] { user, "secret" }, out data, out error);
		}

		void RestartHost()
		{
			// The new host starts with no sessions, so the per-session user and company are lost,
			// while the static Packets survive.
			host.Abort();
			host = BridgeService.Open(port);
			Thread.Sleep(500);
		}

		[Fact]
		public void LoginReturnsTheUserAndARefusalGivesOneWithTheServerText()
		{
			object data; string error;
			Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "secret" }, out data, out error));
			Assert.Equal(new object[] { "ana" }, data);
			Assert.Equal(1, server.ProgramLogin(new object[] { "", "secret" }, out data, out error));
			Assert.Equal("The login needs a user", error);
		}

		[Fact]
		public void ProviderCallsReachTheServerAndBringTheirDataBack()
		{
			Login("ana");
			int errors, records;
			object owner = "owner", parameters = DBNull.Value;
			byte[] delta = { 1, 2, 3 };
			Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Orders", delta, 0, out errors, ref owner));
			Assert.Equal(delta, server.AS_GetRecords("Orders", -1, out records, 0, null, ref parameters, ref owner));
			Assert.Equal(1, records);
			Assert.Equal("", parameters);
			// Packets is static and shared by every host in the process, so this checks
			// membership, not the whole list.
			Assert.Contains("Orders", ((string)server.AS_GetProviderNames()).Split(','));
			// Join of { "a", 1 } gives "a,1".
			Assert.Equal("a,1", server.AS_DataRequest("Orders", new object[] { "a", 1 }));
			Assert.Equal("", server.AS_DataRequest("Orders", DBNull.Value));
			Assert.Equal("Orders", server.AS_GetParams("Orders", ref owner));
			Assert.Equal("row", server.AS_RowRequest("Orders", "row", 0, ref owner));
			parameters = "p";
			server.AS_Execute("Orders", "command", ref parameters, ref owner);
			Assert.Equal("Orders,command,p", parameters);
			Assert.Equal("owner", owner);
		}

		[Fact]
		public void GenericSendsDBNullAsAnEmptyString()
		{
			Login("ana");
			object data;
			Assert.Equal(0, server.Generic(DBNull.Value, out data));
			// Echo puts the sent item first, then the user "ana", then null because no company was
			// assigned in this session.
			Assert.Equal(new object[] { "", "ana", null }, data);
		}

		[Fact]
		public void PassThroughCallsAnswerFromTheServer()
		{
			Login("ana");
			Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
			server.ActualizarSalidas("P01");
			object data;
			server.BuscarPathProgramaArreglo(new object[] { "P01" }, "params", "A", "ana", out data);
			// The four items received, then the session user "ana" and a null company.
			Assert.Equal(new object[] { new object[] { "P01" }, "params", "A", "ana", "ana", null }, data);
			Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
		}

		[Fact]
		public void EjecutarSQLRunsForTheAssignedCompanyAndUser()
		{
			Login("ana");
			server.AsignaEmpresa(new object[] { "ACME" });
			object data; string error;
			Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
			Assert.Equal(new object[] { "SELECT 1", "ana", "ACME" }, data);
			Assert.Equal("", error);
		}

		[Fact]
		public void ProcesarAndProgresoAnswer()
		{
			Login("ana");
			object data; string error;
			Assert.Equal(0, server.Procesar(new object[] { "job" }, out data, out error));
			Assert.Equal(new object[] { "job", "ana", null }, data);
			Assert.Equal(0, server.Progreso(new object[] { "job" }, out data, out error));
			Assert.Equal(new object[] { "job", "ana", null }, data);
		}

		[Fact]
		public void AServerFaultReachesTheCallerAsACOMException()
		{
			object data; string error;
			// Without a login, Received throws a FaultException; the test expects its text in a
			// COMException.
			COMException e = Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
			Assert.Equal("EjecutarSQL: there is no login in this session", e.Message);
		}

		[Fact]
		public void AfterALostConnectionTheKeptLoginIsUsedAgainAndItsRefusalIsThrown()
		{
			Login("ana");
			RestartHost();
			object data; string error;
			// The restarted host has no login, so this succeeds only if the client logs in again
			// with the credentials it kept.
			Assert.Equal(0, server.Progreso(new object[] { "job" }, out data, out error));
			Assert.Equal(new object[] { "job", "ana", null }, data);
			// The refused empty user becomes the kept login, so the next reconnect is expected to
			// fail with the server's refusal text.
			Login("");
			RestartHost();
			COMException e = Assert.Throws<COMException>(() => server.Progreso(new object[] { "job" }, out data, out error));
			Assert.Equal("The login needs a user", e.Message);
		}

		// The stand-in server prints a line a call; this writer makes each call take two seconds.
		class SlowWriter : StringWriter
		{
			/// <summary>
			/// Console.SetOut is process-wide, so the in-process server's log line for each call
			/// sleeps here for two seconds.
			/// </summary>
			public override void WriteLine(string value) { Thread.Sleep(2000); }
		}

		// Logs in, gives the channel a one second timeout and slows the server down.
		void LoginOnASlowServer()
		{
			Login("ana");
			// Reads the client's private channel field "com" by name to set its timeout.
			object channel = typeof(KNmPahoc).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
			((IContextChannel)channel).OperationTimeout = TimeSpan.FromSeconds(1);
			// Set after the login, so the login itself is not slowed.
			Console.SetOut(new SlowWriter());
		}

		[Fact]
		public void ATimeoutInApplyUpdatesOrEjecutarSQLIsThrownAndTheCallIsNotSentAgain()
		{
			TextWriter output = Console.Out;
			try
			{
				int errors; object owner = null, data; string error;
				LoginOnASlowServer();
				Assert.Contains("TimeoutException", Assert.Throws<COMException>(() => server.AS_ApplyUpdates("Orders", new byte[] { 1 }, 0, out errors, ref owner)).Message);
				// The console is restored before the client reconnects and logs in again at normal
				// speed.
				Console.SetOut(output);
				server.Set_Appserver("localhost", port.ToString());
				LoginOnASlowServer();
				Assert.Contains("TimeoutException", Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "UPDATE t" }, out data, out error)).Message);
			}
			finally
			{
				Console.SetOut(output);
			}
		}

		[Fact]
		public void ProcesarReturnsTheErrorTextAfterALostConnection()
		{
			Login("ana");
			RestartHost();
			object data; string error;
			Assert.Equal(0, server.Procesar(new object[] { "job" }, out data, out error));
			// Unlike Progreso, Procesar is expected to return 0 with a non-empty error text after
			// the connection is lost.
			Assert.NotEmpty(error);
		}

		[Fact]
		public void CallsAfterDisposeFail()
		{
			Login("ana");
			server.Dispose();
			Assert.Throws<COMException>(() => server.BuscarFechaServidor());
		}
	}
}
