// Stand-in for the outside library that makes KNmPahoc's channel to the application server: a
// session channel over net.tcp without security at net.tcp://{server}:{port}/. The real assembly
// takes its place where it can be had.
using System.ServiceModel;

namespace KactusDiscovery
{
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string server, string port)
		{
			EndpointAddress address = new EndpointAddress("net.tcp://" + server + ":" + port + "/");
			Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
		}
	}
}
