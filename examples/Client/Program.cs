// Does the COM client's part: mono Client.exe SERVER PORT USER PASSWORD "SQL TEXT"
using System;
using KNmPahocBD;

namespace Client
{
	class Program
	{
		static string Text(object data)
		{
			object[] items = data as object[];
			return items == null ? Convert.ToString(data) : string.Join(",", items);
		}

		static int Main(string[] args)
		{
			// A COM client gets this object from CreateOleObject('KNmPahocBD.KNmPahoc'); there is no COM here.
			KNmPahoc server = new KNmPahoc();
			server.Set_Appserver(args[0], args[1]);
			object data; string error;
			int code = server.ProgramLogin(new object[] { args[2], args[3] }, out data, out error);
			Console.WriteLine("ProgramLogin: " + code + " [" + Text(data) + "] " + error);
			if (code == 0)
			{
				Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
				code = server.EjecutarSQL(new object[] { args[4] }, out data, out error);
				Console.WriteLine("EjecutarSQL: " + code + " [" + Text(data) + "] " + error);
			}
			server.Dispose();
			return code;
		}
	}
}
