/*
 * Wraps LitJson's mapper after the static constructor registers float and int conversions, which
 * runs before the first ToObject or ToJson call here. The registrations are static on
 * LitJson.JsonMapper, so they apply to any LitJson mapping from then on. Floats are written as
 * doubles, JSON doubles can fill float members, and JSON integers can fill long members.
 */
using System;

using LitJson;

namespace SolsaVex {
	public class JsonMapper {

		static JsonMapper() {
			LitJson.JsonMapper.RegisterExporter
				(delegate (float obj, JsonWriter writer) {
					 writer.Write(Convert.ToDouble (obj));
				 });

			LitJson.JsonMapper.RegisterImporter
				(delegate (double input) {
					 return Convert.ToSingle (input);
				 });

			LitJson.JsonMapper.RegisterImporter
				(delegate (int input) {
					 return Convert.ToInt64 (input);
				 });
		}

		static public T ToObject<T>(string json){
			return LitJson.JsonMapper.ToObject<T>(json);
		}
		
		static public string ToJson(object obj){
			return LitJson.JsonMapper.ToJson(obj);
		}
	}
}
