/*
 * Importación class definition.
 * File for Web Service definition and implementation.
 * Include the configuration methods for all components
 * installed under the Web Platform Web server.
 *
 *
 * Date: 21/03/2008
 * 
 */

using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Web.Services;

namespace WSClassLibrary
{
    /// <summary>
    /// Summary description for wsImportWebService
    /// </summary>
    [WebService(Namespace="WebServicesClassLibraries")]
    public class wsImportWebService
    {
        #region Suggestion Object

        //
        // Suggestion
        //

        public wsImportWebService()
        {
        }

        /// <summary>
        /// Shared by all instances and filled once, on first use, through GetReferenceData; the
        /// lock object guards that first creation.
        /// </summary>
        public static IList<string> _referenceList;
        private static readonly object _referenceLock = new object();

        [WebMethod(Description = "Gets (count) references")]
        public string[] wmGetReferences(string prefixText, int count)
        {
            int ix = 0;

            IList<string> rl = GetReferenceData();

            string[] references;

            // Returns the first count entries in list order, capped at the list size. With the 25
            // entries built below, count 5 gives 5 names and count 100 gives all 25; a count of
            // zero or less gives null rather than an empty array.
            if (count > 0)
            {
                references = new string[Math.Min(count, rl.Count)];
            }
            else
            {
                references = null;
            }

            for (ix = 0; references != null && ix < references.Length; ix++)
            {
                references[ix] = rl[ix];
            }

            return(references);
            
        }

        [WebMethod(Description = "Gets reference by index")]
        public string wmGetReferenceByIndex(int index)
        {

            IList<string> rl = GetReferenceData();

            string reference;

            // An index at or past the end gives an empty string; a negative index is not caught
            // here and makes the list indexer throw ArgumentOutOfRangeException.
            if (index >= rl.Count)
            {
                reference = "";
            }
            else
            {
                reference = rl[index];
            }
                      
            return (reference);

        }

        private IList<string> GetReferenceData()
        {
            // The null test sits inside the lock, so two simultaneous first requests cannot both
            // build the list; the field is read after the lock is released, by which time it has
            // been set.
            lock (_referenceLock)
            {
                if (_referenceList == null)
                {
                    CreateReferenceList();
                }
            }

            return _referenceList;
        }


        /// <summary>
        /// Builds the fixed list in display order; that order defines the indexes served by
        /// wmGetReferenceByIndex and the prefix returned by wmGetReferences.
        /// </summary>
        private static void CreateReferenceList()
        {
            _referenceList = new List<string>();
            _referenceList.Add("InformaciónDetallada");
            _referenceList.Add("ConsultaRápida");
            _referenceList.Add("DetalleLLamadas");
            _referenceList.Add("CostoLLamadas");
            _referenceList.Add("CargosGrupo");
            _referenceList.Add("InformaciónResumida");
            _referenceList.Add("ResumenEstación");
            _referenceList.Add("ResumenGrupo");
            _referenceList.Add("ResumenLínea");
            _referenceList.Add("InformaciónOperativa");
            _referenceList.Add("RegistraciónGrupo");
            _referenceList.Add("HistóricoCargosGrupo");
            _referenceList.Add("InformaciónEstadística");
            _referenceList.Add("RankingNúmeros");
            _referenceList.Add("RankingEstaciones");
            _referenceList.Add("RankingDuración");
            _referenceList.Add("Configuración");
            _referenceList.Add("EstacionesSMDR");
            _referenceList.Add("GruposSMDR");
            _referenceList.Add("TarifasTelefónicas");
            _referenceList.Add("Parámetros");
            _referenceList.Add("Usuarios");
            _referenceList.Add("GruposUsuarios");
            _referenceList.Add("ImportaciónDatos");
            _referenceList.Add("AyudaOperativa");

        }


        #endregion Suggestion Object

        #region Code for interface "Importación" (sipac)

        [WebMethod(Description = "Insert SMDR line into database call table",
        EnableSession = false)]
        public bool wmxInsertSMDRLineIntoDB(int idx, string smdr_line, string db_year)
        {

            bool bRetVal = false;

            wsDatabaseWebService wsW = new wsDatabaseWebService();

            String smdr_cyear;

            // The year passed on is the stored smdr_db_year setting; an empty setting stops the
            // insert with an exception before anything is written.
            smdr_cyear = wsW.wmGetSettingValue("smdr_db_year");

            if ((smdr_cyear).Equals(""))
            {
                throw new Exception("El parámetro [smdr_db_year] no está configurado.");
            }

            bRetVal = wsW.wmInsertSMDRLineIntoDB(idx, smdr_line, smdr_cyear);

            return (bRetVal);
        }

        [WebMethod(Description = "Import fields into calls database table",
        EnableSession = false)]
        public bool wmxImportFieldsIntoCalls(string[] dbfields)
        {
            bool bRetVal;

            bRetVal = false;

            DataBaseCallValues cvImport;

            // dbfields must hold at least seven entries in the fixed order commented below; fewer
            // entries make an index throw before the record is complete.
            cvImport = new DataBaseCallValues();

            // 1: Tipo de llamada
            cvImport.call_type = dbfields[0];

            // 2: Interno
            cvImport.station = dbfields[1];

            // 3: Línea o troncal
            cvImport.trunk_line = dbfields[2];

            // 4: Fecha de inicio
            cvImport.begin_date = dbfields[3];

            // 5: Hora de inicio
            cvImport.begin_time = dbfields[4];

            //
            // Concat [f_begin_date] plus ' ' plus [f_begin_time]
            //
            cvImport.begin_datetime = dbfields[3] + " " + dbfields[4];

            // 6: Duración en segundos:
            cvImport.duration_seconds = dbfields[5];

            // Duración en minutos
            cvImport.duration_minutes = Convert.ToString((Convert.ToInt32(dbfields[5]) + 59) / 60);

            // 7: Número discado
            cvImport.number_dialed = dbfields[6];

            // 8: Prefijo de área:
            cvImport.area_code_dialed = "";

            // 9: Interno usado para el cálculo de cargo de grupo
            cvImport.account_number = cvImport.station;

            // The duration in minutes above rounds whole seconds up: (125 + 59) / 60 gives 3, 60
            // gives 1 and 0 gives 0. A non-numeric seconds field throws FormatException from
            // Convert.ToInt32 before this point.
            wsDatabaseWebService wsW = new wsDatabaseWebService();

            // The record goes in with account_number equal to the station and an empty area code,
            // and the boolean from wmxInsertCallDataRecord is returned unchanged.
            bRetVal = wsW.wmxInsertCallDataRecord(cvImport);

            return (bRetVal);

        }

        #endregion Code for interface "Importación" (sipac)



    }
}
