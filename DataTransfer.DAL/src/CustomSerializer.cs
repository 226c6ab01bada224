/*
 * Converts ImportConfiguration values to and from XML strings using XmlSerializer over in-memory
 * UTF-8 byte streams. Both directions build a serializer for ImportConfiguration whatever the
 * argument's runtime type, and any failure is rethrown as a DALException whose MyMessage holds the
 * underlying error text.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Data;
using System.IO;
using System.Text;

namespace DataTransfer.DAL
{
    public class CustomSerializer
    {
        #region Private Functions

        private String UTF8ByteArrayToString(Byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetString(characters);
        }

        private Byte[] StringToUTF8ByteArray(String pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(pXmlString);
        }

        #endregion

        #region Public Functions

        public String SerializeObject(Object pObject)
        {
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                // The serializer type is fixed, so pObject has to be an ImportConfiguration for
                // Serialize to succeed.
                XmlSerializer xs = new XmlSerializer(typeof(ImportConfiguration));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xs.Serialize(xmlTextWriter, pObject);
                return UTF8ByteArrayToString(memoryStream.ToArray());
            }
            catch (Exception e)
            {
                throw new DALException("ERRORE DAL!\r\nErrore di serializzazione!\r\n" + e.Message);
            }
        }

        public Object DeserializeObject(String pXmlizedString)
        {
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(ImportConfiguration));
                // The string is turned back into UTF-8 bytes so that XmlReader can read it from a
                // stream.
                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // A document that contains a DTD makes Deserialize throw. With no resolver set, no
                // external resource is fetched while reading.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                return xs.Deserialize(XmlReader.Create(memoryStream, readerSettings));
            }
            catch (Exception e)
            {
                throw new DALException("ERRORE DAL!\r\nErrore di deserializzazione!\r\n" + e.Message);
            }
        }

        #endregion

        #region Constructors
        public CustomSerializer()
        {
        }
        #endregion
    }
}
