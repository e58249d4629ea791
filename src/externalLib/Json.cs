/*
 * Wraps LitJson's JsonMapper. A static constructor registers, once, importers that turn JSON
 * doubles and longs into floats, and exporters that write Vector2 and Vector3 as objects with x, y
 * and, for Vector3, z. The ToJson overloads set the mapper's soft-dictionary-key flag and the
 * writer's unicode flag for one call, reset both to false in finally, and return errors as text
 * instead of exceptions.
 */
using System;
using LitJson;
using UnityEngine;

namespace externalLib
{
	public static class Json
	{
		static Json()
		{
			configure();
		}

		public static string ToJson(object obj, bool softDictionaryKeys = false, bool writeUnicodeAsIs = false)
		{
			try
			{
				// These settings are static and shared by every caller, so they are set just
				// before mapping.
				JsonMapper.useSoftDictionaryKeys = softDictionaryKeys;
				JsonWriter.writeUnicodeAsIs = writeUnicodeAsIs;

				return JsonMapper.ToJson(obj);
			}
			catch(Exception ex)
			{
				// The caller gets this text where the JSON would be, not an exception.
				return "jsonError: " + ex.Message;
			}
			finally
			{
				JsonMapper.useSoftDictionaryKeys = false;
				JsonWriter.writeUnicodeAsIs = false;
			}
		}

		public static void ToJson(object obj, JsonWriter writer, bool softDictionaryKeys = false, bool writeUnicodeAsIs = false)
		{
			try
			{
				JsonMapper.useSoftDictionaryKeys = softDictionaryKeys;
				JsonWriter.writeUnicodeAsIs = writeUnicodeAsIs;

				JsonMapper.ToJson(obj, writer);
			}
			catch(Exception ex)
			{
				// The error text goes straight to the writer's TextWriter, after any JSON already
				// written.
				writer.TextWriter.Write("jsonError: " + ex.Message);
			}
			finally
			{
				JsonMapper.useSoftDictionaryKeys = false;
				JsonWriter.writeUnicodeAsIs = false;
			}
		}

		/// <summary>
		/// Declared as an extension method, so it can be called as json.ToObject&lt;T&gt;(); parse
		/// errors propagate to the caller.
		/// </summary>
		public static T ToObject<T>(this string json)
		{
			return JsonMapper.ToObject<T>(json);
		}

		public static JsonData ToObject(string json)
		{
			return JsonMapper.ToObject(json);
		}

		#region implementation
		private static void configure()
		{
			importerDouble = doubleToFloatImporter;
			importerLong = longToFloatImporter;
			exporterVector2 = vector2Exporter;
			exporterVector3 = vector3Exporter;

			JsonMapper.RegisterImporter<double, float>(importerDouble);
			JsonMapper.RegisterImporter<long, float>(importerLong);
			JsonMapper.RegisterExporter<Vector2>(exporterVector2);
			JsonMapper.RegisterExporter<Vector3>(exporterVector3);
		}

		/// <summary>
		/// These static fields hold the same delegate instances that configure registers.
		/// </summary>
		static ImporterFunc<double, float> importerDouble;
		static ImporterFunc<long, float> importerLong;
		static ExporterFunc<Vector2> exporterVector2;
		static ExporterFunc<Vector3> exporterVector3;

		private static float doubleToFloatImporter(double input) {
			return (float)input;
		}

		private static float longToFloatImporter(long input) {
			return (float)input;
		}

		private static void vector2Exporter(Vector2 f, JsonWriter writer) {
			writer.WriteObjectStart();
			writer.WritePropertyName("x");
			writer.Write(f.x);
			writer.WritePropertyName("y");
			writer.Write(f.y);
			writer.WriteObjectEnd();
		}

		private static void vector3Exporter(Vector3 f, JsonWriter writer) {
			writer.WriteObjectStart();
			writer.WritePropertyName("x");
			writer.Write(f.x);
			writer.WritePropertyName("y");
			writer.Write(f.y);
			writer.WritePropertyName("z");
			writer.Write(f.z);
			writer.WriteObjectEnd();
		}
		#endregion
	}
}
