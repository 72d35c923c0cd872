/*
 * Wraps a WCF channel typed as IBridgeService behind the COM interfaces IKNmPahoc and IAppServer.
 * Each member turns COM-style object arguments into the object[] shapes the contract expects,
 * calls the channel, and rethrows failures as COMException. Set_Appserver must run before any
 * call, since it creates the channel and records the server and port. InicializaServer uses those
 * values to rebuild the channel and replays the last login input kept in g_data_in. Several
 * members reconnect and retry once on CommunicationException, and a few also on TimeoutException.
 * Dispose closes or aborts whichever channel is current.
 */
using System;
using Midas;
using System.ServiceModel;
using System.Runtime.InteropServices;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using KactusDiscovery;
using KNmPahocBD.ServiceReference;


namespace KNmPahocBD
{
	/// <summary>
	/// AutoDual gives COM clients a dual class interface, so they can bind to it early or late. COM
	/// registrations use the fixed Guid and ProgId.
	/// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("93CB6FDF-18A5-4FF4-8486-379AC550B484")]
	[ProgId("KNmPahocBD.KNmPahoc")]
	public class KNmPahoc : IKNmPahoc, IAppServer, IDisposable
	{
		//DECLARACIONES
		ServiceReference.IBridgeService com;
		/// <summary>
		/// ProgramLogin stores its last input here, and InicializaServer sends it again after a
		/// reconnect. It stays null until ProgramLogin has run.
		/// </summary>
		object g_data_in;
		/// <summary>
		/// Receives the output of the replayed login. No member reads it.
		/// </summary>
		object g_data_out;
		/// <summary>
		/// Holds the error text of the replayed login. It becomes the COMException message when the
		/// replay returns 1.
		/// </summary>
		string g_Txterror;

		/// <summary>
		/// Timeout and communication handlers add this text after the exception type name. Where no
		/// separator is added, the two run together, as in "System.TimeoutExceptionEl tiempo...".
		/// </summary>
		string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
		/// <summary>
		/// Kept so InicializaServer can rebuild the channel without the caller.
		/// </summary>
		string g_server;
		string g_port;

		//DEFINICIONES
		private void InicializaServer()
		{
			// Builds a new channel from the last values given to Set_Appserver, so Set_Appserver
			// must have run once before any reconnect. Set_Appserver aborts the old channel.
			Set_Appserver(g_server, g_port);
			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
			{
				throw new COMException(g_Txterror);
			}
		}

		// Constructor.
		public KNmPahoc()
		{
		}

		/// <summary>
		/// Replaces the channel each time it is called. The new proxy is the Channel of a
		/// ServiceWrapper built from the same two values.
		/// </summary>
		public void Set_Appserver(string valueA, string valueB)
		{
			g_server = valueA; g_port = valueB;
			// Abort drops the old channel at once, even when it is faulted. Close would throw on a
			// faulted channel.
			if (com != null) ((IClientChannel)com).Abort();
			com = new ServiceWrapper<IBridgeService>(valueA, valueB).Channel;
		}

		/// <summary>
		/// The IAppServer call that sends a client delta to the named provider. ErrorCount and
		/// OwnerData come back from the server.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			try
			{
				object Response = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);  //Respuesta
				// A null reply becomes DBNull.Value, which COM interop passes to the caller as a
				// null variant.
				if (Response == null) { return DBNull.Value; }
				else { return Response; }
			}
			catch (FaultException e)
			{
				// A FaultException carries an error raised by the service. Only its message is
				// passed on, without the type name.
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				// The channel is rebuilt and the login replayed, then the same delta is sent once
				// more. An exception from this second call is not caught here.
				InicializaServer();
				object Response = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);  //Respuesta
				if (Response == null) { return DBNull.Value; }
				else { return Response; }
			}
			catch (System.TimeoutException e)
			{
				// The server may still be applying the delta, so it is not sent again.
				throw new COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// Normalizes CommandText and Params before the call, because the contract needs a string
		/// and an object[].
		/// </summary>
		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			if (CommandText == null)
			{
				// A null CommandText is sent as an empty string.
				CommandText = "";
			}

			// A DBNull Params becomes "" and is then wrapped below, so the server receives [""].
			if (Params == System.DBNull.Value)
			{
				Params = "";
			}
			object[] Parametros;

			// An array is passed through as it is, and any other value is wrapped as a single
			// element. For example, object[]{1, 2} stays the same, while 5 becomes [5].
			if (Params is object[] && (Params != System.DBNull.Value))
			{
				Parametros = (object[])Params;
			}
			else
			{
				Parametros = new object[1];
				Parametros[0] = Params;
			}

			try
			{
				object Response = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData); //Respuesta
				// The caller's Params is set to "" after the call. Any value the server wrote back
				// into Parametros is not returned to the caller.
				Params = "";
				return Response; //Respuesta

			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				InicializaServer();
				object Response = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData); //Respuesta
				Params = "";
				return Response; //Respuesta
			}
			catch (System.TimeoutException e)
			{
				// Unlike AS_ApplyUpdates, a timeout here also reconnects and repeats the read.
				InicializaServer();
				object Response = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData); //Respuesta
				Params = "";
				return Response; //Respuesta
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// A non-DBNull Data must already be an object[]. The cast runs outside the try, so an
		/// InvalidCastException reaches the caller as it is.
		/// </summary>
		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] Parametros;

			if (Data != System.DBNull.Value)
			{
				Parametros = (object[])Data;
			}
			else
			{
				// DBNull is sent as a one-element array holding "".
				Parametros = new object[1];
				Parametros[0] = "";
			}
			try
			{
				return com.AS_DataRequest(ProviderName, Parametros);  //Respuesta
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				InicializaServer();
				return com.AS_DataRequest(ProviderName, Parametros);  //Respuesta
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// Returns what the service reports as provider names. After a reconnect it asks once more.
		/// </summary>
		public object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames(); //Respuesta
			}
			catch (FaultException e) { throw new COMException(e.Message); }
			catch (System.ServiceModel.CommunicationException e)
			{
				InicializaServer();
				return com.AS_GetProviderNames(); //Respuesta
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// Same reconnect-once pattern as AS_GetProviderNames, with OwnerData passed both ways.
		/// </summary>
		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData); //Respuesta
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData); //Respuesta
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// Same reconnect-once pattern. Row and RequestType go to the server unchanged.
		/// </summary>
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); //Respuesta
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); //Respuesta
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// Never retries. A communication failure is rethrown with only its message, not the type
		/// name.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				throw new COMException(e.Message);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// Saves the input before the cast, so even a login that then fails is what
		/// InicializaServer replays later.
		/// </summary>
		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
			try
			{
				g_data_in = p_data_in;
				// The COM caller must pass an object[]. Any other type raises
				// InvalidCastException, which the last handler rethrows as a COMException.
				object[] P_data_in = (object[])p_data_in;
				object[] P_data_out; int result;
				result = com.ProgramLogin(P_data_in, out P_data_out, out p_txtError);
				p_data_out = P_data_out;
				return result;
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				// On communication or timeout errors this returns 0 with the error text instead of
				// throwing. InicializaServer throws only on 1, so a replay that fails this way
				// does not stop the retry that follows it.
				p_data_out = 0;
				p_txtError = e.Message;
				return 0;
			}
			catch (TimeoutException e)
			{
				p_data_out = 0;
				p_txtError = e.Message;
				return 0;
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.Message);
			}
		}

		/// <summary>
		/// DBNull input is sent as [""]. Other input is cast outside the try, so a non-array fails
		/// before any call is made.
		/// </summary>
		public int Generic(object pDataIN, out object pDataOUT)
		{
			object[] p_dataIN;
			if (pDataIN is System.DBNull)
			{
				p_dataIN = new object[1];
				p_dataIN[0] = "";
			}
			else
			{
				p_dataIN = (object[])pDataIN;
			}
			try
			{
				// The out array from the service is handed to the COM caller as a plain object.
				int iRetVal = com.Generic(p_dataIN, out object[] p_dataOUT_query);

				pDataOUT = p_dataOUT_query;
				return iRetVal;
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				// No reconnect here. Both channel errors end with the inactivity message.
				throw new COMException(e.GetType().FullName + Message);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// From here on, the messages put two spaces between the type name and the text.
		/// </summary>
		public DateTime BuscarFechaServidor()
		{
			try
			{
				return com.BuscarFechaServidor();
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				throw new COMException(e.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + "  " + Message);
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		/// <summary>
		/// Like the members after it down to AsignaEmpresa, this forwards a single call with no
		/// retry. Channel failures become COMException with the inactivity message.
		/// </summary>
		public void ActualizarSalidas(string pStCodProg)
		{
			try
			{
				com.ActualizarSalidas(pStCodProg);
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				throw new COMException(e.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + "  " + Message);
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		/// <summary>
		/// pArrPrograma must be an object[]. The array returned by the service comes back through
		/// pDataOUT.
		/// </summary>
		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{
			try
			{
				object[] P_arrPrograma = (object[])pArrPrograma;
				object[] P_dataOUT;
				com.BuscarPathProgramaArreglo(P_arrPrograma, pStParams, pStTipUsua, pStCodUsua, out P_dataOUT);
				pDataOUT = P_dataOUT;
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				throw new COMException(e.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + "  " + Message);
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		/// <summary>
		/// The int from the service is passed through unchanged.
		/// </summary>
		public int GenerarRMT(object pDataIN)
		{
			try
			{
				object[] P_dataIN = (object[])pDataIN;
				int response = com.GenerarRMT(P_dataIN); //Respuesta
				return response;
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				throw new COMException(e.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + "  " + Message);
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public void AsignaEmpresa(object pDataIN)
		{
			try
			{
				object[] P_dataIN = (object[])pDataIN;
				com.AsignaEmpresa(P_dataIN);
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				throw new COMException(e.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + "  " + Message);
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		/// <summary>
		/// Casts the input again inside the retry block, because the variable from the try block is
		/// out of scope there.
		/// </summary>
		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
		{
			try
			{
				object[] P_dataIN = (object[])pDataIN;
				int response = com.EjecutarSQL(P_dataIN, out object[] P_dataOUT, out pStError); //Respuesta
				pDataOUT = P_dataOUT;
				return response;
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				// Reconnects and sends the same input once more. A second failure is not caught.
				InicializaServer();
				object[] P_dataIN = (object[])pDataIN;
				int response = com.EjecutarSQL(P_dataIN, out object[] P_dataOUT, out pStError); //Respuesta
				pDataOUT = P_dataOUT;
				return response;
			}
			catch (TimeoutException e)
			{
				// The server may still be running the statement, so it is not sent again.
				throw new COMException(e.GetType().FullName + "  " + Message);
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		/// <summary>
		/// Never reconnects. Channel errors return 0, with pDataOut set to a boxed 0 and pStError
		/// set to the exception message.
		/// </summary>
		public int Procesar(object pDataIn, out object pDataOut, out string pStError)
		{
			try
			{
				object[] P_dataIN = (object[])pDataIn;
				object[] P_dataOut;
				int response = com.Procesar(P_dataIN, out P_dataOut, out pStError);
				pDataOut = P_dataOut;
				return response;
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				pDataOut = 0;
				pStError = e.Message;
				return 0;
			}
			catch (TimeoutException e)
			{
				pDataOut = 0;
				pStError = e.Message;
				return 0;
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		/// <summary>
		/// Both communication errors and timeouts rebuild the channel and call once more.
		/// </summary>
		public int Progreso(object pDataIn, out object pDataOut, out string pStError)
		{
			try
			{
				object[] P_dataIN = (object[])pDataIn;
				object[] P_dataOut;
				int response = com.Progreso(P_dataIN, out P_dataOut, out pStError);
				pDataOut = P_dataOut;
				return response;
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				InicializaServer();
				object[] P_dataIN = (object[])pDataIn;
				object[] P_dataOut;

				int response = com.Progreso(P_dataIN, out P_dataOut, out pStError);
				pDataOut = P_dataOut;
				return response;
			}
			catch (TimeoutException e)
			{
				InicializaServer();
				object[] P_dataIN = (object[])pDataIn;
				object[] P_dataOut;
				int response = com.Progreso(P_dataIN, out P_dataOut, out pStError);
				pDataOut = P_dataOut;
				return response;
			}
			catch (Exception e)
			{
				// Error capturado para enviar mensajes de excepcion
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		/// <summary>
		/// A faulted channel is aborted, because Close would throw on it. Otherwise Close lets the
		/// session end in an orderly way.
		/// </summary>
		public void Dispose()
		{
			if (com != null)
			{
				IClientChannel channel = (IClientChannel)com;
				if (channel.State == CommunicationState.Faulted) channel.Abort();
				else channel.Close();
			}
		}
	}
}
