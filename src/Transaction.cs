/*
 * Holds one service transaction as plain settable properties: ids linking customer, associate,
 * salon and catalog service, service times, two coordinate pairs, ratings and comments from each
 * side, status, card and reference code, with no logic or validation.
 */
using System;

namespace MeldeTia
{
    public class Transaction
    {
        #region Constructor 

        /// <summary>
        /// Every property starts at its type default: ints 0, doubles 0.0, strings and nullable
        /// times null.
        /// </summary>
        public Transaction() { }
        
        #endregion

        #region Properties

        public int idRelServ { get; set; }//idrelServicio
        public int idCustom { get; set; }//idCliente
        public int idAssociated { get; set; }//idAsociado
        public int idSalon { get; set; }//idSalonAsociado
        public int idRel { get; set; }//idRelServSalon
        public int idCatService { get; set; }//idCatalogoServicios
        /// <summary>
        /// Nullable, so an unset start stays null, but endServ is not nullable and reads as
        /// DateTime.MinValue until assigned.
        /// </summary>
        public DateTime? startServ { get; set; }//horaInicio
        public DateTime endServ { get; set; }//horaFin
        public double latitudeC { get; set; }//latitudeCliente
        public double longitudeC { get; set; }//longitudeCliente
        public int qualificationC { get; set; }//CalificacionCli
        public string observationsC { get; set; }//ComentarioCli
        public int dynamicRoute { get; set; }//RutaDinamica
        /// <summary>
        /// lalitutde and longitude are a coordinate pair kept separate from latitudeC and
        /// longitudeC.
        /// </summary>
        public double lalitutde { get; set; }//Latitud
        public double longitude { get; set; }//Longitud
        public DateTime? timeArrival { get; set; }//HoraLlegada
        public string obsevacionesA { get; set; }//ComentariosAsociado
        public int qualificationA { get; set; }//QualificacionAso
        public int idTransaccion { get; set; }//idTransaccion
        public string statusTransaction { get; set; }//EstatusTransaccion
        public int idCard { get; set; }//idCard
        public string referenceCode { get; set; }//RefCode
        #endregion
        
    }
}
