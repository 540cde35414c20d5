// Plain stand-in for the application server that implements IKNmFopevWCF: it hosts the contract
// over net.tcp on this machine so that KNmFopev's calls can run. Start it with PORT USER PASSWORD.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using KNmFopevBD.ServiceReference;

namespace AppServer
{
    /// <summary>
    /// One instance per session; the records are shared by all sessions while the process runs.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KNmFopevWCF : IKNmFopevWCF
    {
        public static string User;
        public static string Password;
        private static readonly Dictionary<string, List<object>> records = new Dictionary<string, List<object>>();
        private bool loggedIn;

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            loggedIn = User.Equals(pDataIN[0]) && Password.Equals(pDataIN[1]);
            pDataOUT = loggedIn ? new object[] { User } : new object[0];
            pStError = loggedIn ? "" : "El usuario o la clave no son correctos";
            return loggedIn ? 0 : 1;
        }

        /// <summary>
        /// Every call but ProgramLogin needs a session that has logged in.
        /// </summary>
        private void CheckLogin()
        {
            if (!loggedIn)
            {
                throw new FaultException("La sesion no ha iniciado con ProgramLogin");
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            CheckLogin();
            lock (records)
            {
                if (!records.ContainsKey(ProviderName))
                {
                    records[ProviderName] = new List<object>();
                }
                records[ProviderName].AddRange((object[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            CheckLogin();
            lock (records)
            {
                if (!records.ContainsKey(ProviderName) || records[ProviderName].Count == 0)
                {
                    throw new FaultException("El proveedor " + ProviderName + " no tiene registros");
                }
                object[] rows = records[ProviderName].Take(Count > 0 ? Count : int.MaxValue).ToArray();
                RecsOut = rows.Length;
                return rows;
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            CheckLogin();
            return Data;
        }

        /// <summary>
        /// The names go as one comma-separated string: the contract gives this operation no known
        /// type, so an object[] could not reach the client.
        /// </summary>
        public object AS_GetProviderNames()
        {
            CheckLogin();
            lock (records)
            {
                return string.Join(",", records.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            CheckLogin();
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            CheckLogin();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            CheckLogin();
            Console.WriteLine("AS_Execute " + ProviderName + ": " + CommandText);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            CheckLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            CheckLogin();
            Console.WriteLine("ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            CheckLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            CheckLogin();
            Console.WriteLine("AsignaEmpresa " + string.Join(", ", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            CheckLogin();
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }

    /// <summary>
    /// Mono hands an operation's known types to the serializer only for async operations; this
    /// passes them for the synchronous ones too.
    /// </summary>
    public class KnownTypesSerializerBehavior : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operation;

        public KnownTypesSerializerBehavior(OperationDescription operation)
            : base(operation)
        {
            this.operation = operation;
        }

        public override System.Runtime.Serialization.XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, operation.KnownTypes);
        }
    }

    /// <summary>
    /// Mono's fault replies carry no RelatesTo header, so the client could not match them to its
    /// request, and FaultException's own fault code has an empty name that Mono cannot write; this
    /// builds the fault with a named code and the header.
    /// </summary>
    public class RelatedFaultBehavior : IServiceBehavior, IErrorHandler
    {
        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            fault = Message.CreateMessage(version, MessageFault.CreateFault(new FaultCode("Receiver"), error.Message), null);
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
            {
                dispatcher.ErrorHandlers.Add(this);
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            KNmFopevWCF.User = args[1];
            KNmFopevWCF.Password = args[2];
            string address = "net.tcp://localhost:" + args[0] + "/KNmFopevWCF";
            ServiceHost host = new ServiceHost(typeof(KNmFopevWCF));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmFopevWCF), new NetTcpBinding(SecurityMode.None), address);
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesSerializerBehavior(operation));
            }
            host.Description.Behaviors.Add(new RelatedFaultBehavior());
            host.Open();
            Console.WriteLine(address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
