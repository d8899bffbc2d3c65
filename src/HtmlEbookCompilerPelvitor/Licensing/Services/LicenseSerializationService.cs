/*
 * Converts a LicensePayload to and from UTF-8 JSON with DataContractJsonSerializer. The signature
 * covers this exact JSON text, so renaming or reordering members, or swapping serializers, changes
 * the bytes that are signed and verified.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using HtmlEbookCompilerPelvitor.Licensing.Models;

namespace HtmlEbookCompilerPelvitor.Licensing.Services
{
    public static class LicenseSerializationService
    {
        public static string Serialize(LicensePayload payload)
        {
            var serializer = new DataContractJsonSerializer(typeof(LicensePayload));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, payload);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static LicensePayload Deserialize(string json)
        {
            var serializer = new DataContractJsonSerializer(typeof(LicensePayload));
            // Null json fails in GetBytes, and malformed JSON throws from ReadObject; neither is
            // caught here.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (LicensePayload)serializer.ReadObject(stream);
            }
        }
    }
}
