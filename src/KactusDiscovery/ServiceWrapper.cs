using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a net.tcp session channel of contract T to the application server.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// The service is reached at net.tcp://host:port/ followed by the contract name without its
        /// leading I.
        /// </summary>
        public ServiceWrapper(string host, string port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name.Substring(1)));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
