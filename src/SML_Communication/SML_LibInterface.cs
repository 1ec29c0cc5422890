/*
 * Converts between SML XML and PDU strings through SMLLibrary, turning a null result or any
 * library error into one exception whose inner exception holds a resource message formatted with
 * the input.
 */
using smllib;
using System;

namespace gridmodule_configtool.SML_Communication
{
    internal class SML_LibInterface
    {
        public static string XMLToPDU(string xml)
        {
            try
            {
                string pdu = SMLLibrary.Xml2Pdu(xml);
                if (pdu == null)
                {
                    // A null result is thrown here so the catch below reports it like a library
                    // failure.
                    throw new Exception();
                }
                return pdu;
            }
            catch
            {
                // The outer message is empty; callers must read the inner exception for the text.
                throw new Exception("", new Exception(String.Format(Properties.Resources.msg_Error_TranslationXMLToPDU, xml)));
            }
        }

        public static string PDUToXML(string pdu)
        {
            try
            {
                string xml = SMLLibrary.Pdu2Xml(pdu);
                if (xml == null)
                {
                    throw new Exception();
                }
                return xml;
            }
            catch
            {
                throw new Exception("", new Exception(String.Format(Properties.Resources.msg_Error_TranslationPDUToXML, pdu)));
            }
        }
    }
}
