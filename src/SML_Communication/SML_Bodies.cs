/*
 * Plain data classes for the SML message bodies, each deriving from SML_Body. Every field starts
 * as an empty instance, so code can set nested values such as ServerId.Value or
 * ActTime.SecIndex.Value at once. The public fields are written as child elements in declaration
 * order, so reordering them changes the message. A request is read into one of these classes, and
 * its answer is built from a response class.
 */
using System.Collections.Generic;

namespace gridmodule_configtool.SML_Communication
{
    /// <summary>
    /// The SML message bodies, each with the fields that the program reads or writes, in the
    /// order of the SML specification.
    /// </summary>
    public class OpenRequest : SML_Body
    {
        public _OctetString ClientId = new _OctetString();
        public _OctetString ReqFileId = new _OctetString();
        public _OctetString ServerId = new _OctetString();
        /// <summary>
        /// Holds the password with its leading backslash, as "\secret".
        /// </summary>
        public _OctetString PassWord = new _OctetString();
    }

    public class OpenResponse : SML_Body
    {
        /// <summary>
        /// An answer can reuse the request's ClientId and ReqFileId instances, so the response
        /// echoes them unchanged.
        /// </summary>
        public _OctetString ClientId = new _OctetString();
        public _OctetString ReqFileId = new _OctetString();
        public _OctetString ServerId = new _OctetString();
    }

    public class CloseRequest : SML_Body
    {
        /// <summary>Keeps the element open and closed in the text; Serialize removes it.</summary>
        public string Dummy = "";
    }

    /// <summary>
    /// Has no fields, so it serializes as an empty element.
    /// </summary>
    public class CloseResponse : SML_Body
    {
    }

    public class GetProfilePackRequest : SML_Body
    {
        public _OctetString ServerId = new _OctetString();
        public _OctetString PassWord = new _OctetString();
        /// <summary>
        /// The bounds are _SML_BoundaryTime, whose long seconds index can hold 0xFFFFFFFF without
        /// overflow.
        /// </summary>
        public _SML_BoundaryTime BeginTime = new _SML_BoundaryTime();
        public _SML_BoundaryTime EndTime = new _SML_BoundaryTime();
        public _SML_TreePath ParameterTreePath = new _SML_TreePath();
    }

    public class GetProfilePackResponse : SML_Body
    {
        public _OctetString ServerId = new _OctetString();
        public _SML_Time ActTime = new _SML_Time();
        public _SML_TreePath ParameterTreePath = new _SML_TreePath();
        /// <summary>
        /// HeaderList names the columns. Each entry of PeriodList carries its own ValueList of
        /// column values.
        /// </summary>
        public List<_SML_ProfObjHeaderEntry> HeaderList = new List<_SML_ProfObjHeaderEntry>();
        public List<_SML_ProfObjPeriodEntry> PeriodList = new List<_SML_ProfObjPeriodEntry>();
    }

    public class GetProcParameterRequest : SML_Body
    {
        public _OctetString ServerId = new _OctetString();
        public _OctetString PassWord = new _OctetString();
        public _SML_TreePath ParameterTreePath = new _SML_TreePath();
    }

    public class GetProcParameterResponse : SML_Body
    {
        public _OctetString ServerId = new _OctetString();
        public _SML_TreePath ParameterTreePath = new _SML_TreePath();
        /// <summary>
        /// The tree's ChildList nests further _SML_Tree objects.
        /// </summary>
        public _SML_Tree ParameterTree = new _SML_Tree();
    }

    public class SetProcParameterRequest : SML_Body
    {
        public _OctetString ServerId = new _OctetString();
        public _OctetString PassWord = new _OctetString();
        public _SML_TreePath ParameterTreePath = new _SML_TreePath();
        public _SML_Tree ParameterTree = new _SML_Tree();
    }

    /// <summary>Written on the wire as a SetProcParameterRequest whose tree has no value.</summary>
    public class ExecProcParameterRequest : SML_Body
    {
        public _OctetString ServerId = new _OctetString();
        public _OctetString PassWord = new _OctetString();
        public _SML_TreePath ParameterTreePath = new _SML_TreePath();
        /// <summary>
        /// Setting ParameterValue to null here replaces the instance that _SML_Tree's own
        /// initializer creates. The element is then left out, and the tree carries only a name and
        /// children.
        /// </summary>
        public _SML_Tree ParameterTree = new _SML_Tree { ParameterValue = null };
    }

    public class SetProcParameterResponse : SML_Body
    {
        public _OctetString ServerId = new _OctetString();
        public _SML_TreePath ParameterTreePath = new _SML_TreePath();
        public _SML_Tree ParameterTree = new _SML_Tree();
    }

    public class AttentionResponse : SML_Body
    {
        public _OctetString ServerId = new _OctetString();
        /// <summary>
        /// Holds the attention number as an octet string.
        /// </summary>
        public _OctetString AttentionNo = new _OctetString();
    }
}
