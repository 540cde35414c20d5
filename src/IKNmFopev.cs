/*
 * Declares the COM-visible contract that KNmFopev implements by forwarding each call to a WCF
 * service channel. Set_Appserver must run first, because it creates that channel.
 */
using System;
using System.Runtime.InteropServices;
namespace KNmFopevBD
{
    [ComVisible(true)]
    [Guid("B49BBAFA-D7B5-40ED-ADDE-E1109D6F57A2")]
    public interface IKNmFopev
    {
        void Set_Appserver(string host,string port);
        /// <summary>
        /// The reconnect path treats a return of 1 as failure. Communication errors return 0, with
        /// the message in p_txtError.
        /// </summary>
        int ProgramLogin( object p_data_in,out object p_data_out,out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    } 
}
