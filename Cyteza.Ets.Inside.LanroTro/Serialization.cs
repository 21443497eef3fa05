/*
 * Turns a T into XML bytes and back with XmlSerializer over an in-memory stream; Deserialize
 * expects bytes like Serialize's output for the same T.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Cyteza.Ets.Inside.LanroTro
{
	public class Serialization<T>
	{
		public byte[] Serialize(T serializable)
		{
			var serializer = new XmlSerializer(typeof(T));

			using(var memoryStream = new MemoryStream())
			{
				serializer.Serialize(memoryStream, serializable);

				// ToArray returns only the bytes written, not the stream's spare buffer capacity.
				return memoryStream.ToArray();
			}
		}

		public T Deserialize(byte[] serialized)
		{
			var deserializer = new XmlSerializer(typeof(T));

			// The reader prohibits DTDs and has no resolver, so input that declares a DTD throws
			// instead of being expanded.
			using(var memoryStream = new MemoryStream(serialized))
			using(var xmlReader = XmlReader.Create(memoryStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
			{
				return (T)deserializer.Deserialize(xmlReader);
			}
		}
	}
}
