/*
 * Serves a fixed list of 25 reference names through two web methods, one returning the first
 * entries and one returning a single entry by position. The list is built once, on first use, into
 * a static field guarded by a lock, so every instance and request shares the same list. Both
 * methods reach it only through GetReferenceData.
 */
using System;
using System.Collections.Generic;
using System.Web.Services;

/// <summary>
/// Web Services Library
/// </summary>
namespace WSClassLibrary
{
	/// <summary>
	/// wsReferenceWebService Web Service Class - wsReferenceWebService.cs
	/// </summary>
	[WebService( Namespace = "WebServicesClassLibraries")]
	public class wsReferenceWebService
	{
		#region Variables
		
		/// <summary>
		/// Null until the first request builds it, and after that shared by all instances.
		/// </summary>
		public static IList<string> _referenceList; 
		/// <summary>
		/// Guards the null check and the build so that two threads arriving together do not each
		/// create the list.
		/// </summary>
		private static readonly object _referenceLock = new object();
		#endregion Variables		

		#region WebMethods
		#region wmGetReferences
		/// <summary>
		/// Gets (count) references
		/// </summary>
		/// <param name="prefixText"></param>
		/// <param name="count"></param>
		/// <returns>string[]</returns>		
        [WebMethod(Description = "Gets (count) references")]
        public string[] wmGetReferences(string prefixText, int count)
        {
            int i = 0;
            IList<string> myDataSource = GetReferenceData();
            // The result length is clamped between zero and the list size. A count of 5 gives 5
            // entries, 100 gives all 25, and 0 or a negative count gives an empty array.
            string[] refers = new string[count > 0 ? Math.Min(count, myDataSource.Count) : 0];

            // Copies entries from the start of the list.
            for (i = 0; i < refers.Length; i++)
            {
                refers[i] = myDataSource[i];
            }

            return refers;
        }//wmGetReferences() end		
		#endregion
		
		#region wmGetReferenceByIndex
		/// <summary>
		/// Gets reference by index
		/// </summary>
		/// <param name="index"></param>
		/// <returns>string</returns>		
		[WebMethod(Description = "Gets reference by index")]
		public string wmGetReferenceByIndex(int index)
        {
            IList<string> myDataSource = GetReferenceData();
            // An out-of-range index returns an empty string rather than throwing. For example, -1
            // or 25 both give "".
            string refer = (index < 0 || index >= myDataSource.Count) ? "" : myDataSource[index];

            return refer;
        }//wmGetReferenceByIndex() end
		#endregion
		#endregion WebMethods

		#region Private Methods		
		#region GetReferenceData()
		/// <summary>
		/// Gets reference data
		/// </summary>
		private IList<string> GetReferenceData()
        {
            // Builds the list inside the lock on the first call; later calls just find it
            // non-null.
            lock (_referenceLock)
            {
                if (_referenceList==null)
                {
                    CreateReferenceList();
                }
            }

            // Returned outside the lock; the shown code never changes the list after it is built.
            return _referenceList;
        }//GetReferenceData() end		
		#endregion
		#region CreateReferenceList()
		/// <summary>
		/// Create the reference list
		/// </summary>
		private static void CreateReferenceList()
        {
            //Create List
            _referenceList = new List<string>();
            // Entry order matters because wmGetReferenceByIndex looks up by position: index 0 is
            // this entry and index 24 is the last one.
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
        }//CreateReferenceList() end	        
		#endregion
		#endregion
	}//wsReferenceWebService class end
}//WSClassLibrary namespace end
