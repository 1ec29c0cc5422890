/*
 * Builds, serializes and parses the device's message sequences as XML text. The list-returning
 * builders each produce three messages (an open request, one command and a close request),
 * numbered from a static counter that StartBuild resets to 1 and the builders advance, so every
 * sequence starts again at 0x01. Server IDs and passwords are read from the settings singleton
 * when a message is built. Serialize runs XmlSerializer and then reshapes its text with literal
 * string replacements into the layout sent out. SerializeList joins such texts, and
 * DeserializeList splits received text at each closing message tag and parses the pieces one by
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;

namespace gridmodule_configtool.SML_Communication
{
    /// <summary>
    /// Instance state is only the public fields that XmlSerializer writes; all building, writing
    /// and reading is done by the static methods below.
    /// </summary>
    public class _SML_Message
    {
        /// <summary>
        /// These fragments are matched literally against XmlSerializer output, so their CRLF
        /// prefixes and space counts must equal the serializer's indentation at those depths; if
        /// they drift, the Replace calls in Serialize simply match nothing and the text goes out
        /// unchanged.
        /// </summary>
        private const string SMLSTARTTAG = "<_SML_Message>";
        private const string SMLENDTAG = "</_SML_Message>";
        private const string TREEPATHSTRINGS_STARTTAG = "\r\n        <TreePathStrings>";
        private const string TREEPATHSTRINGS_ENDTAG = "\r\n        </TreePathStrings>";
        private const string EMPTY_TREEPATHSTRINGS = "<TreePathStrings />";
        private const string OCTETSTRINGWITHSPACES = "\r\n          <_OctetString";
        private const string OCTETSTRINGWITHOUTSPACES = "\r\n        <_OctetString";
        private const string EMPTY_CHILDLIST = "<ChildList />";
        private const string CHILDLIST_WITHOUT_QTY = "<ChildList>";
        /// <summary>
        /// Format string filled with the child count, e.g. 3 gives &lt;ChildList Qty="3"&gt;. The
        /// zero form below is written first as a placeholder and then overwritten with the real
        /// count.
        /// </summary>
        private const string CHILDLIST_QTY = "<ChildList Qty=\"{0}\">";
        private const string CHILDLIST_QTY_ZERO = "<ChildList Qty=\"0\">";
        /// <summary>
        /// A quantity element holding zero; the tree-path cleanup deletes it whole, so no Qty
        /// attribute is built from it.
        /// </summary>
        private const string CHILDLIST_EMPTY_QTY = "<ChildListQuantity>0</ChildListQuantity>";
        private const string CHILDLIST_QTY_STARTTAG = "<ChildListQuantity>";
        private const string CHILDLIST_QTY_ENDTAG = "</ChildListQuantity>";
        /// <summary>
        /// Prefix for transaction IDs, which are stored as hex text such as 0x01.
        /// </summary>
        private const string HEXSTART = "0x";

        /// <summary>
        /// XmlSerializer writes public fields in declaration order, so the order of these header
        /// fields, the body list and the trailer fields fixes the element order of every serialized
        /// message.
        /// </summary>
        public TransactionId TransactionId = new TransactionId();
        public GroupNo GroupNo = new GroupNo();
        public AbortOnError AbortOnError = new AbortOnError();
        /// <summary>
        /// Each body type gets its own element name inside MessageBody; adding an object of a type
        /// not listed here makes XmlSerializer throw when the message is serialized.
        /// ExecProcParameterRequest is written under its own name and can be renamed afterwards in
        /// Serialize.
        /// </summary>
        [XmlArray("MessageBody"),
        XmlArrayItem("SetProcParameterRequest", typeof(SetProcParameterRequest)),
        XmlArrayItem("ExecProcParameterRequest", typeof(ExecProcParameterRequest)),
        XmlArrayItem("GetProcParameterRequest", typeof(GetProcParameterRequest)),
        XmlArrayItem("GetProcParameterResponse", typeof(GetProcParameterResponse)),
        XmlArrayItem("SetProcParameterResponse", typeof(SetProcParameterResponse)),

        XmlArrayItem("AttentionResponse", typeof(AttentionResponse)),
        XmlArrayItem("OpenRequest", typeof(OpenRequest)),
        XmlArrayItem("OpenResponse", typeof(OpenResponse)),
        XmlArrayItem("CloseRequest", typeof(CloseRequest)),
        XmlArrayItem("CloseResponse", typeof(CloseResponse)),

        XmlArrayItem("GetProfilePackRequest", typeof(GetProfilePackRequest)),
        XmlArrayItem("GetProfilePackResponse", typeof(GetProfilePackResponse))]
        public List<SML_Body> MessageBody = new List<SML_Body>();
        public CRC16 CRC16 = new CRC16();
        public EndOfSMlMessage EndOfSMlMessage = new EndOfSMlMessage();

        /// <summary>
        /// Shared transaction counter for all builders. StartBuild sets it to 1, and each numbered
        /// message takes the current value and increments it, so an open, command and close
        /// sequence is stamped 0x01, 0x02 and 0x03. Because it is static, every caller shares it.
        /// </summary>
        [XmlIgnore]
        private static int transactionID = 0;

        /// <summary>
        /// Serialize _SML_Message
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static string Serialize(_SML_Message msg)
        {
            // Turns the message into the device's XML text. XmlSerializer's output is reshaped by
            // text replacement, so the steps below depend on its exact indentation and its CRLF
            // line breaks, which the writer is told to use on every platform.
            StringWriter writer = new StringWriter();
            writer.NewLine = "\r\n";
            // A new serializer is made per call. The text then goes through three stages: drop the
            // prolog and the attributed root tag, flatten tree paths and strip the lines that
            // removal empties, then turn each ChildListQuantity element into a Qty attribute on
            // its ChildList.
            XmlSerializer serializer = new XmlSerializer(typeof(_SML_Message));
            serializer.Serialize(writer, msg);
            string str = writer.ToString();
            str = str.Substring(str.IndexOf("\r\n") + "\r\n".Length); //remove first line <?xml line>
            // Cuts the root start tag line, which XmlSerializer writes with namespace
            // declarations, but keeps the line break in front of the first child element.
            str = str.Substring(str.IndexOf("\r\n")); //remove second line
            // A bare start tag is put back in its place, which is also the exact prefix
            // DeserializeList requires of each message.
            str = str.Insert(0, SMLSTARTTAG);
            // The match includes the preceding line break, so no empty line is left where the
            // element stood.
            str = str.Replace("\r\n      <Dummy />", ""); //remove dummy part

            // Everything up to the space-stripping loop runs only when a non-empty TreePathStrings
            // element exists at this indentation; messages without one keep their empty ChildList
            // elements and skip the renaming below.
            if (str.IndexOf(TREEPATHSTRINGS_STARTTAG) >= 0)
            {
                // old spans from the first TreePathStrings start tag up to, but not including, its
                // end tag. Only that first element is rewritten here, though the Replace below
                // changes every identical copy of it.
                var old = str.Substring(str.IndexOf(TREEPATHSTRINGS_STARTTAG), (str.IndexOf(TREEPATHSTRINGS_ENDTAG) - str.IndexOf(TREEPATHSTRINGS_STARTTAG)));
                var @new = old;
                // Example: a wrapper start tag at eight spaces followed by an octet string at ten
                // spaces becomes just the octet string at eight spaces, so the strings stand where
                // the wrapper stood.
                @new = @new.Replace(OCTETSTRINGWITHSPACES, OCTETSTRINGWITHOUTSPACES);
                @new = @new.Replace(TREEPATHSTRINGS_STARTTAG, "");

                //remove extra spaces
                str = str.Replace(old, @new);
                // Every end tag is removed, not just the first one, together with the line break
                // in front of it.
                str = str.Replace(TREEPATHSTRINGS_ENDTAG, "");
                // Removing these self-closing elements leaves lines holding only spaces, which the
                // loop below deletes.
                str = str.Replace(EMPTY_TREEPATHSTRINGS, "");
                str = str.Replace(EMPTY_CHILDLIST, "");
                str = str.Replace(CHILDLIST_EMPTY_QTY, ""); //null child lists list "<ChildListQuantity>0</ChildListQuantity> case 
                // Plain text replacement, so every occurrence is renamed, exec request element
                // names included; in the output they appear as set requests.
                str = str.Replace("ExecProcParameterRequest", "SetProcParameterRequest");
                // Deletes each pair of consecutive line breaks entirely, joining the text on
                // either side.
                str = str.Replace(Environment.NewLine + Environment.NewLine, "");

                string spaceString;
                // Removes lines left holding only spaces by deleting each run of spaces directly
                // before a line break, longest first. Example: after an element at eight spaces is
                // removed, eight spaces and a CRLF remain and vanish at i = 8. Going upward
                // instead, i = 1 would take only the last space and the break, gluing seven spaces
                // onto the next line. Runs longer than ten spaces leave their surplus behind.
                for (int i = 10; i >= 1; i--)
                {
                    spaceString = "";
                    for (int j = 1; j <= i; j++)
                    {
                        spaceString += " ";
                    }
                    spaceString += Environment.NewLine;
                    str = str.Replace(spaceString, "");
                }
            }
            // Convert string to child list that includes quantity.

            int position = 0;
            string tempString = "";

            // Each pass converts the first remaining plain ChildList start tag, so the loop ends
            // once none is left. Every such tag needs a ChildListQuantity element at the same
            // indentation; if none is found, IndexOf yields -1 and Substring throws.
            while (str.IndexOf(CHILDLIST_WITHOUT_QTY) != -1)
            {
                position = str.IndexOf(CHILDLIST_WITHOUT_QTY);
                str = str.Remove(position, CHILDLIST_WITHOUT_QTY.Length);
                // The tag becomes the zero-quantity placeholder so the following lines can locate
                // it by a fixed string.
                str = str.Insert(position, string.Format(CHILDLIST_QTY, 0));
                // Takes the text from the last line break before the placeholder up to the
                // placeholder itself, i.e. the line break plus the indentation of the ChildList
                // line.
                tempString = str.Substring(str.Substring(0, str.IndexOf(CHILDLIST_QTY_ZERO)).LastIndexOf(Environment.NewLine));
                tempString = tempString.Substring(0, tempString.IndexOf(CHILDLIST_QTY_ZERO));
                // Finds the first quantity element with that same line break and indentation
                // anywhere in the text; elements handled in earlier passes are already gone, so
                // this picks the next unconsumed quantity at the same depth.
                position = str.IndexOf(tempString + CHILDLIST_QTY_STARTTAG);
                tempString = str.Substring(position);
                // Cuts just before the end tag, leaving the line break, indentation, start tag and
                // number, e.g. eight spaces then <ChildListQuantity>3.
                tempString = tempString.Substring(0, tempString.IndexOf(CHILDLIST_QTY_ENDTAG));
                // The digits after the last > are copied into the placeholder, giving Qty="3" in
                // the example.
                str = str.Replace(CHILDLIST_QTY_ZERO, string.Format(CHILDLIST_QTY, tempString.Substring(tempString.LastIndexOf(">") + 1)));
                // Deletes the quantity element together with its leading line break and
                // indentation, so its whole line disappears.
                str = str.Remove(position, tempString.Length + CHILDLIST_QTY_ENDTAG.Length);
            }
            // The result has no XML declaration and begins with the bare message start tag.
            return str;
        }

        /// <summary>
        /// Serializes each message in order and separates them with a blank line; Trim drops the
        /// breaks after the last one. An empty list gives an empty string.
        /// </summary>
        public static string SerializeList(List<_SML_Message> messages)
        {
            string returnText = "";
            foreach (var mes in messages)
            {
                returnText += Serialize(mes);
                returnText += Environment.NewLine;
                returnText += Environment.NewLine;
            }
            returnText = returnText.Trim();
            return returnText;
        }

        /// <summary>
        /// Parses one message with a fresh XmlSerializer; text that is not well-formed makes
        /// Deserialize throw InvalidOperationException.
        /// </summary>
        public static _SML_Message Deserialize(string xml)
        {
            StringReader reader = new StringReader(xml);
            XmlSerializer serializer = new XmlSerializer(typeof(_SML_Message));
            return (_SML_Message)serializer.Deserialize(reader);
        }

        /// <summary>
        /// Splits on every closing message tag, restores that tag on each piece, trims it and
        /// parses only pieces that begin with the bare start tag. Example: two messages separated
        /// by a blank line give three pieces; the last is only the restored end tag and is skipped.
        /// A message whose start tag carries attributes, or is preceded by other text, is skipped
        /// as well.
        /// </summary>
        public static List<_SML_Message> DeserializeList(string xml)
        {
            List<string> separators = new List<string>();
            List<string> pieces = new List<string>();
            List<_SML_Message> messages = new List<_SML_Message>();
            separators.Add(SMLENDTAG);
            // StringSplitOptions.None keeps empty pieces; they fail the start-tag check below.
            pieces = xml.Split(separators.ToArray(), System.StringSplitOptions.None).ToList<string>();
            for (int i = 0; i < pieces.Count; i++)
            {
                pieces[i] = pieces[i] + SMLENDTAG;
                pieces[i] = pieces[i].Trim();
                if (pieces[i].StartsWith(SMLSTARTTAG))
                {
                    messages.Add(Deserialize(pieces[i]));
                }
            }
            return messages;
        }

        /// <summary>
        /// Called at the start of each list builder so that every sequence numbers from 0x01 again.
        /// </summary>
        private static void StartBuild()
        {
            transactionID = 1;
        }

        /// <summary>
        /// Opening message of a sequence, group 1, stamped with the shared counter as at least two
        /// hex digits (1 gives 0x01, 255 gives 0xFF, 256 gives 0x100), which it then increments.
        /// </summary>
        public static _SML_Message Build_OpenRequest()
        {
            _SML_Message mes = new _SML_Message();
            mes.AbortOnError.Value = 255;
            mes.TransactionId.Value = HEXSTART + transactionID.ToString("X2");
            transactionID++;
            mes.GroupNo.Value = 1;

            OpenRequest req = new OpenRequest();
            // Fixed client ID, sent unchanged with every open request.
            req.ClientId.Value = "0x010203040506";
            // The entry server ID is used when set; otherwise the access server ID is used, which
            // is the ID every command message below always uses.
            if (gridmodule_configtool.Utilities.Settings.Instance.ServerID_Entry != "")
                req.ServerId.Value = gridmodule_configtool.Utilities.Settings.Instance.ServerID_Entry;
            else
                req.ServerId.Value = gridmodule_configtool.Utilities.Settings.Instance.ServerID_Access;

            // A non-empty entry password is sent with a leading backslash; otherwise the field is
            // set to null, which XmlSerializer leaves out of the output.
            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Entry != "")
                req.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Entry;
            else
                req.PassWord = null;

            req.ReqFileId.Value = "\\Q";
            mes.MessageBody.Add(req);
            return mes;
        }

        /// <summary>
        /// Variant that takes the transaction number from the caller, written as at least four hex
        /// digits (10 gives 0x000A), and leaves the shared counter untouched; all other fields
        /// match the parameterless version.
        /// </summary>
        public static _SML_Message Build_OpenRequest(int transactionNumber) 
        {
            _SML_Message mes = new _SML_Message();
            mes.AbortOnError.Value = 255;
            mes.TransactionId.Value = HEXSTART + transactionNumber.ToString("X4"); 
            mes.GroupNo.Value = 1;

            OpenRequest req = new OpenRequest();
            req.ClientId.Value = "0x010203040506";
            if (gridmodule_configtool.Utilities.Settings.Instance.ServerID_Entry != "")
                req.ServerId.Value = gridmodule_configtool.Utilities.Settings.Instance.ServerID_Entry;
            else
                req.ServerId.Value = gridmodule_configtool.Utilities.Settings.Instance.ServerID_Access;

            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Entry != "")
                req.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Entry;
            else
                req.PassWord = null;

            req.ReqFileId.Value = "\\Q";
            mes.MessageBody.Add(req);
            return mes;
        }

        /// <summary>
        /// Builds open, exec and close messages; with the counter reset they are numbered 0x01,
        /// 0x02 and 0x03 and sit in groups 1, 2 and 3.
        /// </summary>
        public static List<_SML_Message> Build_ExecProcParameterRequest(string objectCode)
        {
            List<_SML_Message> messages = new List<_SML_Message>();
            // Must come before Build_OpenRequest so the open request takes number 1.
            StartBuild();
            messages.Add(Build_OpenRequest());
            _SML_Message me = new _SML_Message();
            me.AbortOnError.Value = 255;

            me.TransactionId.Value = HEXSTART + transactionID.ToString("X2");
            transactionID++;

            me.GroupNo.Value = 2;

            ExecProcParameterRequest execprocparams = new ExecProcParameterRequest();
            // Command messages always use the access server ID and, below, the access password,
            // whereas the open request prefers the entry values.
            execprocparams.ServerId.Value = gridmodule_configtool.Utilities.Settings.Instance.ServerID_Access;

            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Access != "")
                execprocparams.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Access;
            else
                execprocparams.PassWord = null;

            execprocparams.ParameterTreePath.Qty = 1;
            _OctetString objCode = new _OctetString();
            objCode.Value = objectCode;
            execprocparams.ParameterTreePath.TreePathStrings.Add(objCode);
            // The code serves both as the single tree-path entry and as the parameter name.
            execprocparams.ParameterTree.ParameterName.Value = objectCode;

            // Swaps the body list created by the field initializer for a new empty one before the
            // single body is added.
            me.MessageBody = new List<SML_Body>();
            me.MessageBody.Add(execprocparams);
            messages.Add(me);
            // Built last so the close request takes the next counter value.
            messages.Add(Build_CloseRequest());
            return messages;
        }

        /// <summary>
        /// Set request for one code with an unsigned value.
        /// </summary>
        public static List<_SML_Message> Build_SetProcParameterRequest(string obisCode, ulong value)
        {
            List<_SML_Message> messages = new List<_SML_Message>();
            _SML_Message me = new _SML_Message();
            SetProcParameterRequest setParams = new SetProcParameterRequest();
            // prepareSetRequest already adds the open, set and close messages to the list; the
            // fields assigned after it still take effect because the list holds this same
            // setParams object.
            prepareSetRequest(messages, me, setParams, obisCode);

            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Access != "")
                setParams.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Access;
            else
                setParams.PassWord = null;
            // Only the unsigned alternative keeps a value; the other alternatives are set to null
            // so they are left out of the output.
            setParams.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value = value;

            setParams.ParameterTree.ParameterValue.SMLValue.IntegerValue = null;
            setParams.ParameterTree.ParameterValue.SMLValue.OctetStringValue = null;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry = null;
            setParams.ParameterTree.ParameterValue.SMLTime = null;
            return messages;
        }

        /// <summary>
        /// Same sequence as the unsigned overload, but the value goes into the integer alternative
        /// and the unsigned one is cleared.
        /// </summary>
        public static List<_SML_Message> Build_SetProcParameterRequest(string obisCode, int value)
        {
            List<_SML_Message> messages = new List<_SML_Message>();
            _SML_Message me = new _SML_Message();
            SetProcParameterRequest setParams = new SetProcParameterRequest();
            prepareSetRequest(messages, me, setParams, obisCode);

            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Access != "")
                setParams.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Access;
            else
                setParams.PassWord = null;
            setParams.ParameterTree.ParameterValue.SMLValue.UnsignedValue = null;
            setParams.ParameterTree.ParameterValue.SMLValue.IntegerValue.Value = value;
            setParams.ParameterTree.ParameterValue.SMLValue.OctetStringValue = null;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry = null;
            setParams.ParameterTree.ParameterValue.SMLTime = null;
            return messages;
        }

        /// <summary>
        /// String values go into the octet string alternative; the other value kinds are cleared.
        /// </summary>
        public static List<_SML_Message> Build_SetProcParameterRequest(string obisCode, string value)
        {
            List<_SML_Message> messages = new List<_SML_Message>();
            _SML_Message me = new _SML_Message();
            SetProcParameterRequest setParams = new SetProcParameterRequest();
            prepareSetRequest(messages, me, setParams, obisCode);

            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Access != "")
                setParams.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Access;
            else
                setParams.PassWord = null;
            setParams.ParameterTree.ParameterValue.SMLValue.UnsignedValue = null;
            setParams.ParameterTree.ParameterValue.SMLValue.IntegerValue = null;
            setParams.ParameterTree.ParameterValue.SMLValue.OctetStringValue.Value = value;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry = null;
            setParams.ParameterTree.ParameterValue.SMLTime = null;
            return messages;
        }

        /// <summary>
        /// Sets several named unsigned children under one code. values is read at the positions of
        /// names, so it needs at least as many entries; a shorter list makes the indexer throw
        /// ArgumentOutOfRangeException, and extra values are ignored.
        /// </summary>
        public static List<_SML_Message> Build_SetProcParameterRequest(string obisCode, List<String> names, List<ulong> values)
        {
            List<_SML_Message> messages = new List<_SML_Message>();
            _SML_Message me = new _SML_Message();
            SetProcParameterRequest setParams = new SetProcParameterRequest();
            prepareSetRequest(messages, me, setParams, obisCode);

            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Access != "")
                setParams.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Access;
            else
                setParams.PassWord = null;

            // Serialize turns this count into the Qty attribute of the ChildList element, e.g.
            // three names give Qty="3".
            setParams.ParameterTree.ChildListQuantity = names.Count;

            for (int i = 0; i < names.Count; i++)
            {
                _SML_Tree _sMLTree = new _SML_Tree();
                // A null child list leaves each child as a leaf with no ChildList element.
                _sMLTree.ChildList = null;
                _sMLTree.ParameterName.Value = names[i];
                _sMLTree.ParameterValue.SMLValue.UnsignedValue.Value = values[i];

                _sMLTree.ParameterValue.SMLValue.IntegerValue = null;
                _sMLTree.ParameterValue.SMLValue.OctetStringValue = null;
                _sMLTree.ParameterValue.SMLPeriodEntry = null;
                _sMLTree.ParameterValue.SMLTime = null;

                setParams.ParameterTree.ChildList.Add(_sMLTree);
            }
            // The parent carries no value of its own, only its children do.
            setParams.ParameterTree.ParameterValue = null;

            return messages;
        }

        /// <summary>
        /// Two-level variant: the path names the parent and then the child, and the unsigned value
        /// is set on the child parameter.
        /// </summary>
        public static List<_SML_Message> Build_SetProcParameterRequest(string obisCodeParent, string obisCodeChild, ulong value)
        {
            List<_SML_Message> messages = new List<_SML_Message>();
            _SML_Message me = new _SML_Message();
            SetProcParameterRequest setParams = new SetProcParameterRequest();
            prepareSetRequest(messages, me, setParams, obisCodeParent, obisCodeChild);

            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Access != "")
                setParams.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Access;
            else
                setParams.PassWord = null;
            setParams.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value = value;

            setParams.ParameterTree.ParameterValue.SMLValue.IntegerValue = null;
            setParams.ParameterTree.ParameterValue.SMLValue.OctetStringValue = null;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry = null;
            setParams.ParameterTree.ParameterValue.SMLTime = null;
            return messages;
        }

        /// <summary>
        /// String counterpart of the two-level unsigned overload.
        /// </summary>
        public static List<_SML_Message> Build_SetProcParameterRequest(string obisCodeParent, string obisCodeChild, string value)
        {
            List<_SML_Message> messages = new List<_SML_Message>();
            _SML_Message me = new _SML_Message();
            SetProcParameterRequest setParams = new SetProcParameterRequest();
            prepareSetRequest(messages, me, setParams, obisCodeParent, obisCodeChild);

            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Access != "")
                setParams.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Access;
            else
                setParams.PassWord = null;
            setParams.ParameterTree.ParameterValue.SMLValue.UnsignedValue = null;
            setParams.ParameterTree.ParameterValue.SMLValue.IntegerValue = null;
            setParams.ParameterTree.ParameterValue.SMLValue.OctetStringValue.Value = value;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry = null;
            setParams.ParameterTree.ParameterValue.SMLTime = null;
            return messages;
        }

        /// <summary>
        /// Two-level variant whose value is wrapped in a period entry with an object name, scaler
        /// and unit; the plain value and time alternatives are cleared.
        /// </summary>
        public static List<_SML_Message> Build_SetProcParameterRequest(string obisCodeParent, string obisCodeChild, ulong value, string objName, int scaler, int unit)
        {
            List<_SML_Message> messages = new List<_SML_Message>();
            _SML_Message me = new _SML_Message();
            SetProcParameterRequest setParams = new SetProcParameterRequest();
            prepareSetRequest(messages, me, setParams, obisCodeParent, obisCodeChild);

            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Access != "")
                setParams.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Access;
            else
                setParams.PassWord = null;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry.Value.UnsignedValue.Value = value;

            setParams.ParameterTree.ParameterValue.SMLPeriodEntry.Value.IntegerValue = null;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry.Value.OctetStringValue = null;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry.ObjName.Value = objName;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry.Scaler.Value = scaler;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry.SMLUnit.Value = unit;

            setParams.ParameterTree.ParameterValue.SMLValue = null;
            setParams.ParameterTree.ParameterValue.SMLTime = null;
            return messages;
        }

        /// <summary>
        /// Integer counterpart of the period-entry overload above; the unsigned value inside the
        /// entry is cleared instead.
        /// </summary>
        public static List<_SML_Message> Build_SetProcParameterRequest(string obisCodeParent, string obisCodeChild, int value, string objName, int scaler, int unit)
        {
            List<_SML_Message> messages = new List<_SML_Message>();
            _SML_Message me = new _SML_Message();
            SetProcParameterRequest setParams = new SetProcParameterRequest();
            prepareSetRequest(messages, me, setParams, obisCodeParent, obisCodeChild);

            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Access != "")
                setParams.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Access;
            else
                setParams.PassWord = null;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value = value;

            setParams.ParameterTree.ParameterValue.SMLPeriodEntry.Value.UnsignedValue = null;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry.Value.OctetStringValue = null;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry.ObjName.Value = objName;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry.Scaler.Value = scaler;
            setParams.ParameterTree.ParameterValue.SMLPeriodEntry.SMLUnit.Value = unit;

            setParams.ParameterTree.ParameterValue.SMLValue = null;
            setParams.ParameterTree.ParameterValue.SMLTime = null;
            return messages;
        }

        /// <summary>
        /// Sets several children under one parent, each as a period entry with an integer value.
        /// obisCodesChildren fixes the count; values, scalers and SMLUnits are read at the same
        /// positions and must be at least as long.
        /// </summary>
        public static List<_SML_Message> Build_SetProcParameterRequest(string obisCodeParent, List<string> obisCodesChildren, List<int> values, List<int> scalers, List<int> SMLUnits)
        {
            List<_SML_Message> messages = new List<_SML_Message>();
            _SML_Message me = new _SML_Message();
            SetProcParameterRequest setParams = new SetProcParameterRequest();
            // This overload of prepareSetRequest already creates one child per code, in order, and
            // removes the parent's own value.
            prepareSetRequest(messages, me, setParams, obisCodeParent, obisCodesChildren);

            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Access != "")
                setParams.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Access;
            else
                setParams.PassWord = null;

            // messages[1] is the set message because prepareSetRequest adds open, set and close in
            // that order, and its only body is setParams; each child gets its own code as its
            // object name.
            for (int i = 0; i < ((SetProcParameterRequest)messages[1].MessageBody[0]).ParameterTree.ChildList.Count; i++)
            {
                ((SetProcParameterRequest)messages[1].MessageBody[0]).ParameterTree.ChildList[i].ParameterValue.SMLPeriodEntry.ObjName.Value = obisCodesChildren[i];
                ((SetProcParameterRequest)messages[1].MessageBody[0]).ParameterTree.ChildList[i].ParameterValue.SMLPeriodEntry.Scaler.Value = scalers[i];
                ((SetProcParameterRequest)messages[1].MessageBody[0]).ParameterTree.ChildList[i].ParameterValue.SMLPeriodEntry.SMLUnit.Value = SMLUnits[i];
                ((SetProcParameterRequest)messages[1].MessageBody[0]).ParameterTree.ChildList[i].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value = values[i];

                ((SetProcParameterRequest)messages[1].MessageBody[0]).ParameterTree.ChildList[i].ParameterValue.SMLPeriodEntry.Value.OctetStringValue = null;
                ((SetProcParameterRequest)messages[1].MessageBody[0]).ParameterTree.ChildList[i].ParameterValue.SMLPeriodEntry.Value.UnsignedValue = null;
            }
            return messages;
        }

        /// <summary>
        /// Shared set-up for the multi-child overload: resets the counter, adds the open request,
        /// fills the set message with a one-entry path to the parent and one child per code, then
        /// adds the close request. Callers fill the values afterwards through the same objects.
        /// </summary>
        private static void prepareSetRequest(List<_SML_Message> messageList, _SML_Message setMessage, SetProcParameterRequest setRequest, string obisCodeParent, List<string> obisCodesChildren)
        {
            StartBuild();
            messageList.Add(Build_OpenRequest());
            setMessage.AbortOnError.Value = 255;

            setMessage.TransactionId.Value = HEXSTART + transactionID.ToString("X2");
            transactionID++;

            setMessage.GroupNo.Value = 2;
            setRequest.ServerId.Value = gridmodule_configtool.Utilities.Settings.Instance.ServerID_Access;
            setRequest.ParameterTreePath.Qty = 1;

            _OctetString objCodeParent = new _OctetString();
            objCodeParent.Value = obisCodeParent;

            setRequest.ParameterTreePath.TreePathStrings.Add(objCodeParent);
            setRequest.ParameterTree.ParameterName.Value = obisCodeParent;
            setRequest.ParameterTree.ParameterValue = null;
            // Serialize later turns this count into the Qty attribute of the children's ChildList.
            setRequest.ParameterTree.ChildListQuantity = obisCodesChildren.Count;
            _SML_Tree sMLTree;
            foreach (string item in obisCodesChildren)
            {
                sMLTree = new _SML_Tree();
                sMLTree.ParameterName.Value = item;
                // Children keep only their period-entry alternative; time and plain value are
                // cleared, and the caller fills the entry.
                sMLTree.ParameterValue.SMLTime = null;
                sMLTree.ParameterValue.SMLValue = null;
                setRequest.ParameterTree.ChildList.Add(sMLTree);
            }

            setMessage.MessageBody = new List<SML_Body>();
            setMessage.MessageBody.Add(setRequest);
            messageList.Add(setMessage);
            messageList.Add(Build_CloseRequest());
        }

        /// <summary>
        /// Set-up for single-code set requests: the one-entry path and the parameter name both
        /// equal obisCode. The value is left to the caller, who picks one alternative and clears
        /// the rest.
        /// </summary>
        private static void prepareSetRequest(List<_SML_Message> messageList, _SML_Message setMessage, SetProcParameterRequest setRequest, string obisCode)
        {
            StartBuild();
            messageList.Add(Build_OpenRequest());
            setMessage.AbortOnError.Value = 255;

            setMessage.TransactionId.Value = HEXSTART + transactionID.ToString("X2");
            transactionID++;

            setMessage.GroupNo.Value = 2;
            setRequest.ServerId.Value = gridmodule_configtool.Utilities.Settings.Instance.ServerID_Access;
            setRequest.ParameterTreePath.Qty = 1;

            _OctetString objCode = new _OctetString();
            objCode.Value = obisCode;

            setRequest.ParameterTreePath.TreePathStrings.Add(objCode);
            setRequest.ParameterTree.ParameterName.Value = obisCode;

            setMessage.MessageBody = new List<SML_Body>();
            setMessage.MessageBody.Add(setRequest);
            messageList.Add(setMessage);
            messageList.Add(Build_CloseRequest());

        }

        /// <summary>
        /// Set-up for two-level set requests: the path holds the parent and then the child, Qty is
        /// 2, and the tree's parameter name is the child code.
        /// </summary>
        private static void prepareSetRequest(List<_SML_Message> messageList, _SML_Message setMessage, SetProcParameterRequest setRequest, string obisCodeParent, string obisCodeChild)
        {
            StartBuild();
            messageList.Add(Build_OpenRequest());
            setMessage.AbortOnError.Value = 255;

            setMessage.TransactionId.Value = HEXSTART + transactionID.ToString("X2");
            transactionID++;

            setMessage.GroupNo.Value = 2;
            setRequest.ServerId.Value = gridmodule_configtool.Utilities.Settings.Instance.ServerID_Access;
            setRequest.ParameterTreePath.Qty = 2;

            _OctetString objCodeParent = new _OctetString();
            _OctetString objCodeChild = new _OctetString();
            objCodeParent.Value = obisCodeParent;
            objCodeChild.Value = obisCodeChild;

            setRequest.ParameterTreePath.TreePathStrings.Add(objCodeParent);
            setRequest.ParameterTreePath.TreePathStrings.Add(objCodeChild);
            setRequest.ParameterTree.ParameterName.Value = obisCodeChild;

            setMessage.MessageBody = new List<SML_Body>();
            setMessage.MessageBody.Add(setRequest);
            messageList.Add(setMessage);
            messageList.Add(Build_CloseRequest());
        }

        /// <summary>
        /// Read request for one code, as open, get and close messages numbered 0x01 to 0x03; unlike
        /// set requests, only the path is given and no parameter name is set.
        /// </summary>
        public static List<_SML_Message> Build_GetProcParameterRequest(string objectCode)
        {
            List<_SML_Message> messages = new List<_SML_Message>();
            StartBuild();
            messages.Add(Build_OpenRequest());
            _SML_Message me = new _SML_Message();
            me.AbortOnError.Value = 255;

            me.TransactionId.Value = HEXSTART + transactionID.ToString("X2");
            transactionID++;

            me.GroupNo.Value = 2;

            GetProcParameterRequest getprocparams = new GetProcParameterRequest();
            getprocparams.ServerId.Value = gridmodule_configtool.Utilities.Settings.Instance.ServerID_Access;
            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Access != "")
                getprocparams.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Access;
            else
                getprocparams.PassWord = null;

            getprocparams.ParameterTreePath.Qty = 1;
            _OctetString objCode = new _OctetString();
            objCode.Value = objectCode;
            getprocparams.ParameterTreePath.TreePathStrings.Add(objCode);

            me.MessageBody = new List<SML_Body>();
            me.MessageBody.Add(getprocparams);
            messages.Add(me);
            messages.Add(Build_CloseRequest());
            return messages;
        }

        /// <summary>
        /// Read request with several codes in one path, kept in list order with Qty equal to their
        /// count; an empty list gives Qty 0 and adds no path entries.
        /// </summary>
        public static List<_SML_Message> Build_GetProcParameterRequest(List<string> objectCodes)
        {
            List<_SML_Message> messages = new List<_SML_Message>();
            StartBuild();
            messages.Add(Build_OpenRequest());
            _SML_Message me = new _SML_Message();
            me.AbortOnError.Value = 255;

            me.TransactionId.Value = HEXSTART + transactionID.ToString("X2");
            transactionID++;

            me.GroupNo.Value = 2;

            GetProcParameterRequest getprocparams = new GetProcParameterRequest();
            getprocparams.ServerId.Value = gridmodule_configtool.Utilities.Settings.Instance.ServerID_Access;

            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Access != "")
                getprocparams.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Access;
            else
                getprocparams.PassWord = null;

            getprocparams.ParameterTreePath.Qty = objectCodes.Count;
            for (int i = 0; i < objectCodes.Count; i++)
            {
                getprocparams.ParameterTreePath.TreePathStrings.Add(new _OctetString());
                getprocparams.ParameterTreePath.TreePathStrings[i].Value = objectCodes[i];
            }

            me.MessageBody = new List<SML_Body>();
            me.MessageBody.Add(getprocparams);
            messages.Add(me);
            messages.Add(Build_CloseRequest());
            return messages;
        }

        /// <summary>
        /// Requests the full time range, from 0 to uint.MaxValue (4294967295), widened to long.
        /// </summary>
        public static List<_SML_Message> Build_GetProfilePackRequest(string objectCode)
        {
            return Build_GetProfilePackRequest(objectCode, 0, uint.MaxValue);
        }

        /// <summary>
        /// Profile request for one code between beginTime and endTime, stored as second indexes;
        /// built and numbered like the other read requests.
        /// </summary>
        public static List<_SML_Message> Build_GetProfilePackRequest(string objectCode, long beginTime, long endTime)
        {
            List<_SML_Message> messages = new List<_SML_Message>();
            StartBuild();
            messages.Add(Build_OpenRequest());
            _SML_Message me = new _SML_Message();
            me.AbortOnError.Value = 255;

            me.TransactionId.Value = HEXSTART + transactionID.ToString("X2");
            transactionID++;

            me.GroupNo.Value = 2;

            GetProfilePackRequest getProfilePack = new GetProfilePackRequest();
            getProfilePack.ServerId.Value = gridmodule_configtool.Utilities.Settings.Instance.ServerID_Access;

            if (gridmodule_configtool.Utilities.Settings.Instance.PW_Access != "")
                getProfilePack.PassWord.Value = "\\" + gridmodule_configtool.Utilities.Settings.Instance.PW_Access;
            else
                getProfilePack.PassWord = null;

            getProfilePack.BeginTime.SecIndex.Value = beginTime;
            getProfilePack.EndTime.SecIndex.Value = endTime;

            getProfilePack.ParameterTreePath.Qty = 1;
            _OctetString objCode = new _OctetString();
            objCode.Value = objectCode;
            getProfilePack.ParameterTreePath.TreePathStrings.Add(objCode);

            me.MessageBody = new List<SML_Body>();
            me.MessageBody.Add(getProfilePack);
            messages.Add(me);
            messages.Add(Build_CloseRequest());
            return messages;
        }

        /// <summary>
        /// Closing message of a sequence, group 3, taking the current counter value and
        /// incrementing it; the list builders call it last, so it carries the highest number.
        /// </summary>
        public static _SML_Message Build_CloseRequest()
        {
            _SML_Message mes = new _SML_Message();
            mes.AbortOnError.Value = 255;

            mes.TransactionId.Value = HEXSTART + transactionID.ToString("X2"); ;
            transactionID++;

            mes.GroupNo.Value = 3;

            CloseRequest req = new CloseRequest();
            mes.MessageBody.Add(req);
            return mes;
        }

        
        /// <summary>
        /// Uses the caller's number as at least four hex digits, yet still increments the shared
        /// counter, which the numbered open request does not do.
        /// </summary>
        public static _SML_Message Build_CloseRequest(int transactionNumber)
        {
            _SML_Message mes = new _SML_Message();
            mes.AbortOnError.Value = 255; 
            mes.TransactionId.Value = HEXSTART + transactionNumber.ToString("X4");
            transactionID++; 
            mes.GroupNo.Value = 3;

            CloseRequest req = new CloseRequest();
            mes.MessageBody.Add(req);
            return mes;
        }
    }
}
