/*
 * Lets the inspector pick a record by name from a dropdown and converts that name back into a
 * Record.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class CoffeeRecordHolder
{
	[ValueDropdown("Records")]
	public string recordName;
    

	public Record GetRecord()
    {
        return (Record)recordName;
    }

	static IEnumerable<string> ListRecordsAsStrings()
	{
        return CoffeeRecord.ListRecords().Select((arg1) => arg1.ToString());
    }

	/// <summary>
	/// Select is lazy, so each enumeration of this field calls ListRecords again.
	/// </summary>
	static IEnumerable<string> Records = ListRecordsAsStrings();
}
