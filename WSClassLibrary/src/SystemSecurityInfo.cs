/*
 * Holds a product licence as plain public fields with no logic: counts for users, stations, trunks
 * and their groups, interface flags, product strings, and one flag per licensed module.
 */
namespace WSClassLibrary
{	
/// <summary>
/// Represents the Hardlock information, defining the software product and modules licensed
/// </summary>
	public class SystemSecurityInfo
	{
    	public int licUsers;                              
    	public int licUserGroups;                         
    	public int licStations;                           
    	public int licStationGroups;                      
    	public int licTrunks;                             
    	public bool licTCPIPInterface;	  
        public bool licSerialInterface; 
        public bool licFileInterface;                           
        public bool licProxyInterface;        
    	public string licServices;   	
    	public string licProduct;           
    	public string licCodeName;        
    	/// <summary>
    	/// Fixed at 32 slots. A new instance has every module flag false until the fields are
    	/// filled in.
    	/// </summary>
    	public bool[] licModules = new bool[32];  
	} 	
}
