// Stand-in for the application server behind IBridgeService: a WCF host that keeps what it is
// given in memory and answers from what each call receives and from its session's login and
// company. It prints one line a call and runs until it is stopped: mono AppServer.exe PORT
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmPahocBD.ServiceReference;

namespace AppServer
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class BridgeService : IBridgeService
	{
		// Packets kept by AS_ApplyUpdates under their provider names, for every session.
		static readonly Dictionary<string, object> Packets = new Dictionary<string, object>();
		string user;
		object company;

		public static ServiceHost Open(int port)
		{
			ServiceHost host = new ServiceHost(typeof(BridgeService));
			host.AddServiceEndpoint(typeof(IBridgeService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/");
			host.Open();
			return host;
		}

		static void Main(string[] args)
		{
			Open(int.Parse(args[0]));
			Console.WriteLine("Listening on net.tcp://localhost:" + args[0] + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		static string Join(object value)
		{
			object[] items = value as object[];
			return items == null ? Convert.ToString(value) : string.Join(",", items.Select(Join));
		}

		void Received(string operation, params object[] values)
		{
			Console.WriteLine(operation + "(" + Join(values) + ")");
			if (user == null) throw new FaultException(operation + ": there is no login in this session");
		}

		// What a call received, then the session's user and company.
		object[] Echo(params object[] received)
		{
			return received.Concat(new object[] { user, company }).ToArray();
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Received("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
			lock (Packets) Packets[ProviderName] = Delta;
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			Received("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
			object packet;
			lock (Packets) RecsOut = Packets.TryGetValue(ProviderName, out packet) ? 1 : 0;
			return packet;
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			Received("AS_DataRequest", ProviderName, Data);
			return Join(Data);
		}

		public object AS_GetProviderNames()
		{
			Received("AS_GetProviderNames");
			lock (Packets) return string.Join(",", Packets.Keys);
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			Received("AS_GetParams", ProviderName, OwnerData);
			return ProviderName;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			Received("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
			return Row;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			Received("AS_Execute", ProviderName, CommandText, Params, OwnerData);
			Params = Join(new object[] { ProviderName, CommandText, Params });
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			string name = Convert.ToString(pDataIN[0]);
			Console.WriteLine("ProgramLogin(" + name + ")");
			if (string.IsNullOrEmpty(name))
			{
				pDataOUT = null;
				pStError = "The login needs a user";
				return 1;
			}
			user = name;
			pDataOUT = new object[] { user };
			pStError = "";
			return 0;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			Received("Generic", pDataIN);
			pDataOUT = Echo(pDataIN);
			return 0;
		}

		public DateTime BuscarFechaServidor()
		{
			Received("BuscarFechaServidor");
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Received("ActualizarSalidas", pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Received("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
			pDataOUT = Echo(pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Received("GenerarRMT", pDataIN);
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Received("AsignaEmpresa", pDataIN);
			company = pDataIN[0];
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Received("EjecutarSQL", pDataIN);
			pDataOUT = Echo(pDataIN);
			pStError = "";
			return 0;
		}

		public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			Received("Procesar", pDataIn);
			pDataOut = Echo(pDataIn);
			pStError = "";
			return 0;
		}

		public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			Received("Progreso", pDataIn);
			pDataOut = Echo(pDataIn);
			pStError = "";
			return 0;
		}
	}
}
