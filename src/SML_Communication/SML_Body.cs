/*
 * Empty common base for the bodies held in a message's body list.
 */
using System.Xml.Serialization;

namespace gridmodule_configtool.SML_Communication
{
    public class SML_Body
    {
    }
}
