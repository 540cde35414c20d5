using Midas;
using Microsoft.Win32;
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;
using KNmFopevBD.ServiceReference;

namespace KNmFopevBD
{
    /// <summary>
    /// COM-visible bridge that forwards each call to the WCF channel in com. Set_Appserver must run
    /// before any other call, since com stays null until then. FaultException becomes a
    /// COMException with the service message; some methods reconnect and retry once on
    /// CommunicationException or TimeoutException.
    /// </summary>
    [Guid("37D87084-B302-48A0-954B-E1C3AC755414")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KNmFopevBD.KNmFopev")]
    public class KNmFopev : IKNmFopev, IAppServer, IDisposable
    {
        /// <summary>
        /// Replaced on every Set_Appserver call, which first closes the previous channel as Dispose
        /// does.
        /// </summary>
        private IKNmFopevWCF com;
        /// <summary>
        /// Kept from the last ProgramLogin so InicializaServer can repeat the same login after the
        /// connection drops.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        private string g_host;
        private string g_port;

      /// <summary>
      /// Appended to the exception type name when a dropped or timed-out call is reported without a
      /// retry.
      /// </summary>
      private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

      #region Constructor for server

       
        public KNmFopev()
            : base()
        {
        }
        #endregion

        #region Support  methods

        /// <summary>
        /// Rebuilds the channel with the saved endpoint values and logs in again with the saved
        /// login data. A login result of 1 is raised as a COMException carrying the service error
        /// text, which stops the caller's retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // ProgramLogin turns communication and timeout failures into a return of 0, so a
            // failed relogin does not throw here; the retried call that follows is what fails.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Stores both values so InicializaServer can rebuild the same channel later.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port; 
            Dispose();
            com = new ServiceWrapper<IKNmFopevWCF>(host, port).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// A faulted channel is aborted because Close on a faulted channel throws; any other state
        /// is closed normally.
        /// </summary>
        public void Dispose()
        {
            if ( com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
        #endregion


        #region Automatic COM implementation of IAppServer interface
        /// <summary>
        /// Retries once after reconnecting on CommunicationException; an exception from the retry is
        /// not wrapped as a COMException. A timed-out update may have been applied, so it is not sent
        /// again.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors,out int ErrorCount,ref object OwnerData)
        {

            try
            {
                // A null result is returned as DBNull.Value, presumably because COM callers expect
                // a value rather than a null reference.
                object o = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if(o == null)
					return DBNull.Value;
				else
					return o;
            }
			// Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
				throw new COMException(ex.Message);
            }
			// Llamadas después de los 5 min de inactividad
            catch (System.ServiceModel.CommunicationException)
            {
				InicializaServer();
				object o = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount,ref OwnerData);
				if(o == null)
					return DBNull.Value;
				else
					return o;
            }
			// Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException ex)
            {
				throw new COMException(ex.GetType().FullName + Message);
            }
			// Errores por defecto
            catch (Exception ex)
            {
				// The type name is put in front because the message alone does not show which kind
				// of failure reached COM.
				throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText,ref object Params, ref object OwnerData)
        {
            // A null command is sent as an empty string, and DBNull parameters as an empty string
            // wrapped in a one-element array.
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is System.DBNull)
            {
                Params = "";
            }
			object[] nParams;

            // An object[] is passed on as is; any other single value, DBNull included, is wrapped
            // in a one-element array, so the service always gets an array.
            if ((Params is object[]) && (!(Params is System.DBNull)))
            {
                nParams = (object[])Params;
            }
            else // Si no es el de Powerbuilder
            {
                nParams = new object[1];
                nParams[0] = Params;
            }

			try
			{
                object o = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref nParams, ref OwnerData);
                // Params is reset to an empty string after the call, so the caller never sees
                // parameter values changed by the service.
                Params = "";
				return o;
			}
			// Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
				throw new COMException(ex.Message);
            }
			// Llamadas después de los 5 min de inactividad
            catch (System.ServiceModel.CommunicationException)
            {
				InicializaServer();
				object o = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref nParams, ref OwnerData);
                Params = "";
                return o;
            }
			// Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException)
            {
				InicializaServer();
				object o = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref nParams, ref OwnerData);
                Params = "";
                return o;
            }
			// Errores por defecto
            catch (Exception ex)
            {
				throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

		public object AS_DataRequest(string ProviderName,object Data)
		{
			object[] oDataIN;

			// Anything that is not DBNull must be an object[]. Other types make the cast throw
			// InvalidCastException, and that happens before the try block, so it is not turned
			// into a COMException.
			if(!(Data is System.DBNull))
                oDataIN = (object[])Data;
			else
			{
				oDataIN = new Object[1];
				oDataIN[0] = "";
			}

			try
			{
				return com.AS_DataRequest(ProviderName, oDataIN);
			}
			// Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
				throw new COMException(ex.Message);
            }
			// Llamadas después de los 5 min de inactividad
            catch (System.ServiceModel.CommunicationException)
            {
				InicializaServer();
				return com.AS_DataRequest(ProviderName, oDataIN);
            }
			// Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException ex)
            {
				throw new COMException(ex.GetType().FullName + Message);
            }
			// Errores por defecto
            catch (Exception ex)
            {
				throw new COMException(ex.GetType().FullName + ex.Message);
            }
		}
	  
		public object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames();
			}
			// Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
				throw new COMException(ex.Message);
            }
			// Llamadas después de los 5 min de inactividad
            catch (System.ServiceModel.CommunicationException)
            {
				InicializaServer();
				return com.AS_GetProviderNames();
            }
			// Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException ex)
            {
				throw new COMException(ex.GetType().FullName + Message);
            }
			// Errores por defecto
            catch (Exception ex)
            {
				throw new COMException(ex.GetType().FullName + ex.Message);
            }
		}
	  
		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			// Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
				throw new COMException(ex.Message);
            }
			// Llamadas después de los 5 min de inactividad
            catch (System.ServiceModel.CommunicationException)
            {
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
            }
			// Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException ex)
            {
				throw new COMException(ex.GetType().FullName + Message);
            }
			// Errores por defecto
            catch (Exception ex)
            {
				throw new COMException(ex.GetType().FullName + ex.Message);
            }
		}
	  
		public object AS_RowRequest(string ProviderName, object Row, int RequestType,ref object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			// Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
				throw new COMException(ex.Message);
            }
			// Llamadas después de los 5 min de inactividad
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
			// Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException ex)
            {
				throw new COMException(ex.GetType().FullName + Message);
            }
			// Errores por defecto
            catch (Exception ex)
            {
				throw new COMException(ex.GetType().FullName + ex.Message);
            }
		}
	  
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			// Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
				throw new COMException(ex.Message);
            }
			// Llamadas después de los 5 min de inactividad
            catch (System.ServiceModel.CommunicationException ex)
            {
				throw new COMException(ex.Message);
            }
			// Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException ex)
            {
				throw new COMException(ex.GetType().FullName + Message);
            }
			// Errores por defecto
            catch (Exception ex)
            {
				throw new COMException(ex.GetType().FullName + ex.Message);
            }
		}
        #endregion

        #region Automatic COM implementation of IKNmFopev interface

        /// <summary>
        /// Returns the service result code, where 1 means the login failed; a communication or
        /// timeout failure gives 0 with the exception text in p_txtError. The input is saved before
        /// the cast, so a later relogin uses it even if this call fails.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // A non-array input makes the cast throw, and the final catch reports it as a
                // COMException.
                Object[] p_data_out1; 

                Int32 ret = com.ProgramLogin((Object[])p_data_in, out p_data_out1, out p_txtError);
                p_data_out = p_data_out1;

                return ret;
            }
            // Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // The placeholder 0 fills the out parameter because an out parameter must be set
                // before returning from the catch.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;              
            }
            // Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            // Errores por defecto
            catch (Exception exc)
            {
                throw new COMException(exc.Message);
            }
        }
	  
        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] oDATAin;
            // DBNull becomes a one-element array holding an empty string. Any other non-array
            // value makes the cast throw before the try block, so it is not wrapped as a
            // COMException.
            if (pDataIN is System.DBNull)
            {
                oDATAin = new Object[1];
                oDATAin[0] = "";
            }
            else
            {
                oDATAin = (Object[])pDataIN;
            }
            try
            {
                Object[] oDataOut;
                Int32 ret = com.Generic(oDATAin, out oDataOut);
                pDataOUT = oDataOut;
                return ret;
            }
            // Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            // Llamadas después de los 5 min de inactividad
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            // Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            // Errores por defecto
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            // Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            // Llamadas después de los 5 min de inactividad
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            // Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            // Errores por defecto
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            // Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            // Llamadas después de los 5 min de inactividad
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            // Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            // Errores por defecto
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                Object[] pDataOUT1;
                com.BuscarPathProgramaArreglo((Object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUT1);
                pDataOUT = pDataOUT1;
            }
            // Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            // Llamadas después de los 5 min de inactividad
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            // Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            // Errores por defecto
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((Object[])pDataIN);
            }
            // Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            // Llamadas después de los 5 min de inactividad
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            // Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            // Errores por defecto
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((Object[])pDataIN);
            }
            // Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            // Llamadas después de los 5 min de inactividad
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            // Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            // Errores por defecto
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        /// <summary>
        /// Reconnects and runs the SQL again once after a communication failure, and an exception
        /// from the retry is not wrapped. A timed-out statement may have run, so it is not sent again.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            Object[] oDataOut;
            Int32 ret;
            try
            {
                ret = com.EjecutarSQL((Object[])pDataIN, out oDataOut, out pStError);
                pDataOUT = oDataOut;
                return ret;
            }
            // Error interno del servidor
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                ret = com.EjecutarSQL((Object[])pDataIN, out oDataOut, out pStError);
                pDataOUT = oDataOut;
                return ret;
            }
            // Llamadas después de los 55 min de inactividad.
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            // Errores por defecto
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }

        }
		#endregion
	}
}
