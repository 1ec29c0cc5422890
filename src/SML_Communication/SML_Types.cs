/*
 * Element types that make up an SML message. Leaf types wrap one Value attribute, whose C# type
 * (string, int, uint, long, ulong) fixes what the XML can hold. Composite types hold leaf or
 * composite fields that start as empty instances. Choice types such as Value and _SML_ProcParValue
 * create every option at construction. A caller must set all but one option to null, or all of
 * them are serialized.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace gridmodule_configtool.SML_Communication
{
    /// <summary>
    /// Element types of an SML message. Leaf elements carry their content in a Value attribute,
    /// for example <TransactionId Value="0x01" />.
    /// </summary>
    public class TransactionId
    {
        /// <summary>
        /// Kept as a string, unlike the int fields of GroupNo and the others, so that a hex text
        /// like "0x01" round-trips unchanged.
        /// </summary>
        [XmlAttribute]
        public string Value;
    }

    public class GroupNo
    {
        [XmlAttribute]
        public int Value;
    }

    public class AbortOnError
    {
        [XmlAttribute]
        public int Value;
    }

    public class CRC16
    {
        [XmlAttribute]
        public int Value;
    }

    public class EndOfSMlMessage
    {
        [XmlAttribute]
        public int Value;
    }

    /// <summary>"0x..." is hex, "\..." is text.</summary>
    public class _OctetString
    {
        [XmlAttribute]
        public string Value;
    }

    public class _Unsigned
    {
        /// <summary>
        /// ulong covers the unsigned SML integers of any width up to 64 bits.
        /// </summary>
        [XmlAttribute]
        public ulong Value;
    }

    public class _Integer
    {
        /// <summary>
        /// int covers only signed values up to 32 bits.
        /// </summary>
        [XmlAttribute]
        public int Value;
    }

    public class _SML_Unit
    {
        [XmlAttribute]
        public int Value;
    }

    public class _SML_Scaler
    {
        [XmlAttribute]
        public int Value;
    }

    /// <summary>SML_Value: exactly one of the three is left non-null.</summary>
    public class Value
    {
        /// <summary>
        /// All three start non-null. ToValue in the device keeps only the one matching its kind and
        /// nulls the other two.
        /// </summary>
        public _Unsigned UnsignedValue = new _Unsigned();
        public _Integer IntegerValue = new _Integer();
        public _OctetString OctetStringValue = new _OctetString();
    }

    /// <summary>SML's secIndex, an Unsigned32.</summary>
    public class _SML_SecIndex
    {
        /// <summary>
        /// uint, while the request bounds of _SML_BoundarySecIndex are long.
        /// </summary>
        [XmlAttribute]
        public uint Value;
    }

    public class _SML_Time
    {
        public _SML_SecIndex SecIndex = new _SML_SecIndex();
    }

    /// <summary>Range bound of a profile request, which the builders pass as a long.</summary>
    public class _SML_BoundarySecIndex
    {
        [XmlAttribute]
        public long Value;
    }

    public class _SML_BoundaryTime
    {
        public _SML_BoundarySecIndex SecIndex = new _SML_BoundarySecIndex();
    }

    public class _SML_PeriodEntry
    {
        public _OctetString ObjName = new _OctetString();
        public _SML_Unit SMLUnit = new _SML_Unit();
        public _SML_Scaler Scaler = new _SML_Scaler();
        public Value Value = new Value();
    }

    /// <summary>SML_ProcParValue: exactly one of the three is left non-null.</summary>
    public class _SML_ProcParValue
    {
        /// <summary>
        /// ToSml nulls the two unused options. A null ParameterValue means the tree has no value at
        /// all.
        /// </summary>
        public Value SMLValue = new Value();
        public _SML_PeriodEntry SMLPeriodEntry = new _SML_PeriodEntry();
        public _SML_Time SMLTime = new _SML_Time();
    }

    public class _SML_Tree
    {
        public _OctetString ParameterName = new _OctetString();
        public _SML_ProcParValue ParameterValue = new _SML_ProcParValue();
        /// <summary>_SML_Message.Serialize folds ChildListQuantity into the Qty attribute.</summary>
        public List<_SML_Tree> ChildList = new List<_SML_Tree>();
        /// <summary>
        /// ToSml sets this to ChildList.Count, and the two must agree for the Qty written.
        /// </summary>
        public int ChildListQuantity;
    }

    public class _SML_TreePath
    {
        /// <summary>
        /// Number of path strings; TreePath sets it to path.Count. Serialize does not derive it, so
        /// it must be kept equal to TreePathStrings.Count.
        /// </summary>
        [XmlAttribute]
        public int Qty;
        public List<_OctetString> TreePathStrings = new List<_OctetString>();
    }

    public class _SML_ProfObjHeaderEntry
    {
        public _OctetString ObjName = new _OctetString();
        public _SML_Unit SMLUnit = new _SML_Unit();
        public _SML_Scaler Scaler = new _SML_Scaler();
    }

    public class _SML_ValueEntry
    {
        public Value Value = new Value();
    }

    public class _SML_Status
    {
        [XmlAttribute]
        public ulong Value;
    }

    public class _SML_ProfObjPeriodEntry
    {
        public _SML_Time ValTime = new _SML_Time();
        public _SML_Status Status = new _SML_Status();
        /// <summary>
        /// Holds one entry per header of the profile, in header order.
        /// </summary>
        public List<_SML_ValueEntry> ValueList = new List<_SML_ValueEntry>();
    }
}
