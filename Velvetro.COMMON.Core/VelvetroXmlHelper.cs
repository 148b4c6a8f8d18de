/*
 * Wraps XmlSerializer to read an object of a given type from an XML string or stream and to write
 * an object out as an XML string; callers pass the Type and cast the returned object.
 */
using System;
using System.IO;
using System.Xml.Serialization;
namespace Velvetro.COMMON.Core {
	public class VelvetroXmlHelper{

		/// <summary>Xml 反序列化</summary>
		public static object Deserialize(Type type, string xml) {
			// The reader is disposed after use, while the stream overload leaves its stream open
			// for the caller.
			using(StringReader sr = new StringReader(xml)) {
				XmlSerializer serializer = new XmlSerializer(type);
				return serializer.Deserialize(sr);
			}
		}//method_end

		/// <summary>Xml 反序列化</summary>
		public static object Deserialize(Type type, Stream stream) {
			XmlSerializer serializer = new XmlSerializer(type);
			return serializer.Deserialize(stream);
		}//method_end

		/// <summary>对象转字符串</summary>
		public static string Serializer(Type type, object obj) {
			MemoryStream stream = new MemoryStream();
			XmlSerializer xml = new XmlSerializer(type);
			try {
				//序列化对象
				xml.Serialize(stream, obj);
			} catch(InvalidOperationException) {
				throw;
			}
			// Serialize leaves the position at the end of the stream; without rewinding, ReadToEnd
			// would return an empty string.
			stream.Position = 0;
			StreamReader sr = new StreamReader(stream);
			string str = sr.ReadToEnd();
			sr.Dispose();
			stream.Dispose();
			return str;
		}//method_end
	}//class_end
}//ns_end
