using System;
using log4net;

using Newtonsoft.Json;

namespace Autodesk.ExtractorUtility
{
	/// <summary>
	/// A Json Serializer wrapper class that coverts object from/to Json.
	/// </summary>
	public static class JsonSerializer
	{
        /// <summary>
        /// Failures in both methods are logged through this logger before they reach the caller.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(JsonSerializer));

        /// <summary>
		/// Covert an object to Json string
		/// </summary>
		/// <typeparam name="T">Type of the object to be converted</typeparam>
		/// <param name="obj">The object to be converted</param>
		/// <returns>The Json string of the object</returns>
		public static string Stringify<T>(T obj) where T : class
		{
		    // A null object yields an empty string, not the JSON literal null.
		    if (obj == null)
		    {
		        return string.Empty;
		    }
		    try
		    {

                return JsonConvert.SerializeObject(obj);

            }
            catch(Exception e)
		    {
		        Log.Error($"Unable to serialize object of type {typeof(T)}.", e);

                // Rethrows the original serializer exception unchanged; the log entry is the only
                // extra effect.
                throw;
            }
		}

		/// <summary>
		/// Covert a Json string to object
		/// </summary>
		/// <typeparam name="T">Json string type</typeparam>
		/// <param name="str">Json string</param>
		/// <returns>The object get from Json string</returns>
        public static T Parse<T>(string str)
        {
            // Null or empty input returns default(T) with no parse attempt: null for reference
            // types, zero or false for value types.
            if (String.IsNullOrEmpty(str))
            {
                return default(T);
            }

		    T result;
            try
            {
                result = JsonConvert.DeserializeObject<T>(str);
            }
            catch (Exception e)
            {
                // The log entry includes the full JSON text, while the thrown exception message
                // leaves it out.
                Log.Error($"Failed to deserialize JSON string to {typeof(T)} object. JSON: {str}", e);

                // Any deserialize failure is wrapped in BadJsonStringException, with the original
                // kept as InnerException.
                throw new BadJsonStringException($"Failed to deserialize JSON string to {typeof(T)} object.", e);
            }

            return result;
        }

        [Serializable]
        public sealed class BadJsonStringException : Exception
        {
            public BadJsonStringException(string message, Exception innerException) : base(message, innerException) { }
        }
	}//class JsonSerializer
}//namespace Autodesk.ExtractorUtility
