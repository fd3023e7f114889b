using System;

namespace WSClassLibrary
{	
/// <summary>
/// Holds Web Job update info
/// </summary>
	public class UpdateWebInfo
	{
  		  public int records;
    	  public String content;
          public String result;
          /// <summary>
          /// Eight slots per instance, each null until filled; index 8 or above throws.
          /// </summary>
          public String [] info = new string[8];
	}
}
