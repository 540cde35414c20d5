using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a net.tcp session channel of contract T to the application server.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// valueA is the server's host name and valueB its port; the service is reached at
        /// net.tcp://valueA:valueB/ followed by the contract name without its leading I.
        /// </summary>
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name.Substring(1)));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
