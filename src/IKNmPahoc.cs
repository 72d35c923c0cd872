using System;
using Midas;
using System.ServiceModel;
using System.Runtime.InteropServices;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;


namespace KNmPahocBD
{
	/// <summary>
	/// Interface administrada que se expondra para el Data del Appserver MIDAS, la interfaz debe ser COM para poder exponerse
	/// </summary>
	[ComVisible(true), Guid("411F5567-3A0D-4244-BDE6-B924E8280F07")] // No cambiar el Guid o de lo contrario los appserver no podran exponer esta interfaz
	public interface IKNmPahoc
	{
		/// <summary>
		///Establece el server .net en el que se estan procesando los datos .
		/// </summary>
		void Set_Appserver(string valueA, string valueB); //Kactus Discovery

		/// <summary>
		/// Logs in on the current channel; the data given here is kept so the session can be opened
		/// again after a reconnect.
		/// </summary>
		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

		/// <summary>
		/// Conjuto de procediminetos diversos.
		/// </summary>
		/// <param name="pDataIN">
		///Conjunto de datos a enviar que contiene el nombre del procedimiento y los parámetros que se enviaran.
		/// </param>
		/// <param name="pDataOUT">
		///Devuelve el valor que retorna el método así como los parámetros que retorne este método según la declaración de la clase remota.
		/// </param>
		int Generic(object pDataIN, out object pDataOUT);

		/// <summary>
		/// Obtiene la fecha y hora del servidor
		/// </summary>    
		/// <returns>
		/// Devuelve la fecha y hora del servidor
		/// </returns>
		DateTime BuscarFechaServidor();

		/// <summary>
		/// Sends only the code to the server. A lost connection is reported to the client and never
		/// retried.
		/// </summary>
		void ActualizarSalidas(string pStCodProg);

		void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

		int GenerarRMT(object pDataIN);

		void AsignaEmpresa(object pDataIN);

		/// <summary>
		/// Runs a query from an object array; after a lost connection or timeout it logs in again
		/// and retries once.
		/// </summary>
		int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

		/// <summary>
		/// A lost connection or timeout returns 0 with the error text in pStError instead of
		/// throwing.
		/// </summary>
		int Procesar(object pDataIn, out object pDataOut, out string pStError);

		int Progreso(object pDataIn, out object pDataOut, out string pStError);

	}
}
