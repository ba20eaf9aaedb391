/*
 * Wraps Newtonsoft.Json to convert objects to JSON text and back, as a single typed value or a
 * list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorvoMex.Utility
{
	public class ObJsonManager
	{
		public static string SerializeObject(object obj)
		{
			var result = String.Empty;

			// A null object yields an empty string rather than JSON null.
			if (obj != null)
			{
				result = JsonConvert.SerializeObject(obj).ToString();
			}

			return result;
		}

		public static List<T> DeserializeListObject<T>(string json)
		{
			var jsonFactory = JsonConvert.DeserializeObject<List<T>>(json);
			return jsonFactory;
		}

		public static T DeserializeObject<T>(string json)
		{	
			return JsonConvert.DeserializeObject<T>(json); ;
		}
	}
}
