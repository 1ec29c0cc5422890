// Stand-in for the grid module device: a TCP server on port 7259 that answers the program's SML
// frames from the object tree and profiles in device.xml, using the program's own SML classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using gridmodule_configtool.Properties;
using gridmodule_configtool.SML_Communication;

namespace GridModule
{
    /// <summary>One object of the device tree: a name, an optional value and children.</summary>
    class Node
    {
        /// <summary>Kind is unsigned, integer, octet or time (the live seconds index), null for no
        /// value. ObjName, Unit and Scaler are set when the value is a period entry.</summary>
        public string Name, Kind, Text, ObjName;
        public int Unit, Scaler;
        public List<Node> Children = new List<Node>();

        public Node Child(string name) { return Children.FirstOrDefault(c => c.Name == name); }
    }

    class Profile
    {
        public List<_SML_ProfObjHeaderEntry> Headers = new List<_SML_ProfObjHeaderEntry>();
        public List<_SML_ProfObjPeriodEntry> Entries = new List<_SML_ProfObjPeriodEntry>();
    }

    public class Device
    {
        const int Port = 7259;
        /// <summary>Seconds index at start, so that the stored entries lie in the past.</summary>
        const uint StartIndex = 100000;
        static readonly string[] Kinds = { "unsigned", "integer", "octet", "time" };

        /// <summary>When set, every request must carry it as PassWord "\password".</summary>
        public string Password;
        /// <summary>When set, an answer's last LastSegment bytes follow in a second write a moment
        /// later, as from a device that sends its frame in parts.</summary>
        public int LastSegment;
        /// <summary>When set, a profile without entries is answered with its headers and no period
        /// entry instead of the no-entry attention.</summary>
        public bool HeadersWhenEmpty;
        /// <summary>When set, the device lacks this object: a set of it is refused with
        /// value-out-of-range.</summary>
        public string Lacking;
        List<Node> tree;
        Dictionary<string, Profile> profiles;
        DateTime started;
        TcpListener listener;
        Thread thread;
        /// <summary>Resource value to key, so the printout names the objects.</summary>
        Dictionary<string, string> keys = new Dictionary<string, string>();

        public Device()
        {
            foreach (DictionaryEntry entry in ResourceSet())
            {
                string key = (string)entry.Key, value = entry.Value as string;
                if ((key.EndsWith("_OBIS") || key == "ps_Response") && value != null && !keys.ContainsKey(value)) keys[value] = key;
            }
            Reset();
        }

        public void Start(string address = "127.0.0.1", string password = null)
        {
            Password = password;
            listener = new TcpListener(IPAddress.Parse(address), Port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Stop();
            thread.Join();
        }

        /// <summary>Back to the data of device.xml, seconds index restarting at StartIndex.</summary>
        public void Reset()
        {
            lock (this)
            {
                XElement doc = XElement.Load(typeof(Device).Assembly.GetManifestResourceStream("device.xml"));
                tree = doc.Elements("Node").Select(Load).ToList();
                profiles = doc.Elements("Profile").ToDictionary(Name, LoadProfile);
                started = DateTime.UtcNow;
            }
        }

        #region data
        static IEnumerable ResourceSet()
        {
            return Resources.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true);
        }

        /// <summary>A key attribute names a resource (OBIS code), a name attribute is literal.</summary>
        static string Name(XElement e)
        {
            return e.Attribute("key") != null ? Resources.ResourceManager.GetString((string)e.Attribute("key")) : (string)e.Attribute("name");
        }

        static Node Load(XElement e)
        {
            Node n = new Node { Name = Name(e), Unit = (int?)e.Attribute("unit") ?? 0, Scaler = (int?)e.Attribute("scaler") ?? 0 };
            if (e.Attribute("objName") != null) n.ObjName = Resources.ResourceManager.GetString((string)e.Attribute("objName"));
            XAttribute value = e.Attributes().FirstOrDefault(a => Kinds.Contains(a.Name.LocalName));
            if (value != null) { n.Kind = value.Name.LocalName; n.Text = value.Value; }
            if (e.Attribute("octetKey") != null) { n.Kind = "octet"; n.Text = Resources.ResourceManager.GetString((string)e.Attribute("octetKey")); }
            n.Children = e.Elements("Node").Select(Load).ToList();
            return n;
        }

        static Profile LoadProfile(XElement e)
        {
            Profile p = new Profile();
            foreach (XElement h in e.Elements("Header")) p.Headers.Add(Header(Name(h), (int)h.Attribute("unit"), (int)h.Attribute("scaler")));
            foreach (XElement x in e.Elements("Entry"))
            {
                p.Entries.Add(Entry((uint)x.Attribute("sec"), (ulong)x.Attribute("status"), x.Elements("Value").Select(v => ToValue(v.Attributes().First().Name.LocalName, v.Attributes().First().Value))));
            }
            // The load profile: a column for each MDP_ resource ("MDP_" + ObjName), and generated
            // entries, one every "every" seconds up to the start index.
            if (e.Attribute("entries") != null)
            {
                List<string> columns = ResourceSet().Cast<DictionaryEntry>().Select(d => (string)d.Key).Where(k => k.StartsWith("MDP_")).OrderBy(k => k, StringComparer.Ordinal).ToList();
                foreach (string column in columns) p.Headers.Add(Header(column.Substring(4), (int)e.Attribute("unit"), (int)e.Attribute("scaler")));
                int count = (int)e.Attribute("entries"), every = (int)e.Attribute("every");
                for (int i = 0; i < count; i++)
                {
                    p.Entries.Add(Entry((uint)(StartIndex - every * (count - i)), (ulong)e.Attribute("status"), columns.Select((c, j) => ToValue("integer", (1000 * (j + 1) + i).ToString()))));
                }
            }
            return p;
        }

        static _SML_ProfObjHeaderEntry Header(string name, int unit, int scaler)
        {
            _SML_ProfObjHeaderEntry h = new _SML_ProfObjHeaderEntry();
            h.ObjName.Value = name;
            h.SMLUnit.Value = unit;
            h.Scaler.Value = scaler;
            return h;
        }

        static _SML_ProfObjPeriodEntry Entry(uint sec, ulong status, IEnumerable<Value> values)
        {
            _SML_ProfObjPeriodEntry p = new _SML_ProfObjPeriodEntry();
            p.ValTime.SecIndex.Value = sec;
            p.Status.Value = status;
            p.ValueList = values.Select(v => new _SML_ValueEntry { Value = v }).ToList();
            return p;
        }

        /// <summary>An SML value with only the chosen kind left non-null.</summary>
        static Value ToValue(string kind, string text)
        {
            Value v = new Value();
            if (kind == "unsigned") v.UnsignedValue.Value = ulong.Parse(text); else v.UnsignedValue = null;
            if (kind == "integer") v.IntegerValue.Value = int.Parse(text); else v.IntegerValue = null;
            if (kind == "octet") v.OctetStringValue.Value = text; else v.OctetStringValue = null;
            return v;
        }

        _SML_Tree ToSml(Node n)
        {
            _SML_Tree t = new _SML_Tree();
            t.ParameterName.Value = n.Name;
            if (n.Kind == null)
            {
                t.ParameterValue = null;
            }
            else if (n.Kind == "time")
            {
                t.ParameterValue.SMLValue = null;
                t.ParameterValue.SMLPeriodEntry = null;
                t.ParameterValue.SMLTime.SecIndex.Value = Now();
            }
            else if (n.ObjName != null)
            {
                t.ParameterValue.SMLValue = null;
                t.ParameterValue.SMLTime = null;
                t.ParameterValue.SMLPeriodEntry.ObjName.Value = n.ObjName;
                t.ParameterValue.SMLPeriodEntry.SMLUnit.Value = n.Unit;
                t.ParameterValue.SMLPeriodEntry.Scaler.Value = n.Scaler;
                t.ParameterValue.SMLPeriodEntry.Value = ToValue(n.Kind, n.Text);
            }
            else
            {
                t.ParameterValue.SMLPeriodEntry = null;
                t.ParameterValue.SMLTime = null;
                t.ParameterValue.SMLValue = ToValue(n.Kind, n.Text);
            }
            t.ChildList = n.Children.Select(ToSml).ToList();
            t.ChildListQuantity = t.ChildList.Count;
            return t;
        }

        static string Attr(XElement e)
        {
            return e == null ? null : (string)e.Attribute("Value");
        }

        /// <summary>A request's tree, read from its XML: the deserialized classes cannot tell an
        /// absent value from a default one.</summary>
        static Node FromSml(XElement t)
        {
            Node n = new Node { Name = Attr(t.Element("ParameterName")) };
            XElement pv = t.Element("ParameterValue");
            if (pv != null)
            {
                XElement pe = pv.Element("SMLPeriodEntry"), time = pv.Element("SMLTime");
                XElement value = pe != null ? pe.Element("Value") : pv.Element("SMLValue");
                if (pe != null)
                {
                    n.ObjName = Attr(pe.Element("ObjName"));
                    n.Unit = int.Parse(Attr(pe.Element("SMLUnit")) ?? "0");
                    n.Scaler = int.Parse(Attr(pe.Element("Scaler")) ?? "0");
                }
                if (time != null)
                {
                    n.Kind = "time";
                    n.Text = Attr(time.Element("SecIndex"));
                }
                else if (value != null && value.Elements().Any())
                {
                    XElement v = value.Elements().First();
                    n.Kind = v.Name.LocalName.StartsWith("Unsigned") ? "unsigned" : v.Name.LocalName.StartsWith("Integer") ? "integer" : "octet";
                    n.Text = Attr(v) ?? "";
                }
            }
            XElement list = t.Element("ChildList");
            if (list != null) n.Children = list.Elements("_SML_Tree").Select(FromSml).ToList();
            return n;
        }

        Node Find(params string[] path)
        {
            Node n = path.Length > 0 ? tree.FirstOrDefault(t => t.Name == path[0]) : null;
            for (int i = 1; i < path.Length && n != null; i++) n = n.Child(path[i]);
            return n;
        }

        uint Now()
        {
            return StartIndex + (uint)(DateTime.UtcNow - started).TotalSeconds;
        }

        string Key(string value)
        {
            return value != null && keys.ContainsKey(value) ? keys[value] : value;
        }
        #endregion

        #region connection
        void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                using (client) Talk(client.GetStream());
            }
        }

        /// <summary>Reads until the end escape (1B1B1B1B 1A + 3 bytes) and answers the whole frame
        /// with one frame, in one write unless LastSegment is set.</summary>
        void Talk(NetworkStream stream)
        {
            List<byte> frame = new List<byte>();
            byte[] buffer = new byte[65536];
            stream.ReadTimeout = 10000;
            try
            {
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    frame.AddRange(buffer.Take(read));
                    int c = frame.Count;
                    if (c >= 16 && frame[c - 4] == 0x1A && frame.Skip(c - 8).Take(4).All(b => b == 0x1B) && frame[c - 9] != 0x1B)
                    {
                        byte[] answer = Process(frame);
                        stream.Write(answer, 0, answer.Length - LastSegment);
                        if (LastSegment > 0)
                        {
                            Thread.Sleep(300);
                            stream.Write(answer, answer.Length - LastSegment, LastSegment);
                        }
                        frame.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + (ex.InnerException ?? ex).Message);
            }
        }

        byte[] Process(List<byte> frame)
        {
            string xml = SML_LibInterface.PDUToXML(Encoding.ASCII.GetString(Communication.SecureASCII(frame).ToArray()));
            List<_SML_Message> answers;
            lock (this) answers = Answer(xml, "");
            string pdu = SML_LibInterface.XMLToPDU(_SML_Message.SerializeList(answers));
            return Communication.Transparent(Encoding.ASCII.GetBytes(pdu).ToList()).ToArray();
        }
        #endregion

        #region requests
        /// <summary>Answers every message of a frame in order, printing one line per request.</summary>
        List<_SML_Message> Answer(string xml, string indent)
        {
            List<_SML_Message> requests = _SML_Message.DeserializeList(xml);
            // Paths and trees are taken from the XML: DeserializeList drops the path strings.
            List<XElement> bodies = XElement.Parse("<r>" + xml + "</r>").Elements("_SML_Message").Select(m => m.Element("MessageBody").Elements().FirstOrDefault()).ToList();
            List<_SML_Message> answers = new List<_SML_Message>();
            for (int i = 0; i < requests.Count; i++)
            {
                if (requests[i].MessageBody.Count == 0) continue;
                SML_Body body = requests[i].MessageBody[0];
                List<string> path = bodies[i].Elements("ParameterTreePath").Descendants("_OctetString").Select(Attr).ToList();
                SML_Body answer = Answer(body, bodies[i], path, indent);
                _SML_Message message = new _SML_Message { TransactionId = requests[i].TransactionId, GroupNo = requests[i].GroupNo };
                message.MessageBody.Add(answer);
                answers.Add(message);
                AttentionResponse attention = answer as AttentionResponse;
                string sent = body is SetProcParameterRequest ? Shown(FromSml(bodies[i].Element("ParameterTree"))) : "";
                Console.WriteLine(indent + body.GetType().Name + (path.Count > 0 ? " " + string.Join("/", path.Select(Key)) : "") + (sent != "" ? " = " + sent : "") + " -> " + answer.GetType().Name + (attention != null ? " " + Key(attention.AttentionNo.Value) : ""));
            }
            return answers;
        }

        /// <summary>The value(s) a set request carries, for the printout: "60", or
        /// "{child=value ...}" for a tree; long values (frames) cut at 40 characters.</summary>
        string Shown(Node t)
        {
            string own = t.Kind == null || t.Text == null ? "" : t.Text.Length > 40 ? t.Text.Substring(0, 40) + "..." : t.Text;
            return t.Children.Count == 0 ? own : own + "{" + string.Join(" ", t.Children.Select(c => Key(c.Name) + "=" + Shown(c))) + "}";
        }

        SML_Body Answer(SML_Body body, XElement x, List<string> path, string indent)
        {
            _OctetString server = new _OctetString { Value = Attr(x.Element("ServerId")) };
            if (Password != null && !(body is CloseRequest) && Attr(x.Element("PassWord")) != "\\" + Password)
                return Attention(server, Resources.attentionRes_Authorization_OBIS);
            if (body is OpenRequest)
            {
                OpenRequest open = (OpenRequest)body;
                return new OpenResponse { ClientId = open.ClientId, ReqFileId = open.ReqFileId, ServerId = server };
            }
            if (body is CloseRequest)
                return new CloseResponse();
            if (body is GetProcParameterRequest)
            {
                Node n = Find(path.ToArray());
                if (n == null) return Attention(server, Resources.attentionRes_ValueOutOfRange_OBIS);
                return new GetProcParameterResponse { ServerId = server, ParameterTreePath = TreePath(path), ParameterTree = ToSml(n) };
            }
            if (body is SetProcParameterRequest)
                return Attention(server, Set(path, FromSml(x.Element("ParameterTree")), indent));
            if (body is GetProfilePackRequest)
                return GetProfile((GetProfilePackRequest)body, path, server);
            return Attention(server, Resources.attentionRes_ValueOutOfRange_OBIS);
        }

        static AttentionResponse Attention(_OctetString server, string number)
        {
            return new AttentionResponse { ServerId = server, AttentionNo = new _OctetString { Value = number } };
        }

        static _SML_TreePath TreePath(List<string> path)
        {
            _SML_TreePath p = new _SML_TreePath { Qty = path.Count };
            p.TreePathStrings.AddRange(path.Select(s => new _OctetString { Value = s }));
            return p;
        }

        /// <summary>Stores the value(s) sent, or performs the action when the object is one and
        /// the tree carries no value. Returns the attention number of the answer.</summary>
        string Set(List<string> path, Node t, string indent)
        {
            // A firmware file's sets carry no tree path: the tree's name is the object.
            string obj = path.Count > 0 ? path[0] : t.Name;
            bool exec = t.Kind == null && t.Children.Count == 0;
            if (obj == Lacking)
                return Resources.attentionRes_ValueOutOfRange_OBIS;
            if (obj == Resources.ps_Download_OBIS && path.Count == 2)
                return Download(path[1], t.Text, indent);
            if (obj == Resources.node_fw_Status_OBIS)
                return Firmware(t);
            if ((obj == Resources.node_x_fim_EEG_IncreaseAPL_OBIS || obj == Resources.node_x_fim_EEG_DecreaseAPL_OBIS || obj == Resources.node_x_fim_EEG_SetAPL_OBIS)
                && Find(Resources.node_r_fim_OutputEncoding_OBIS).Text != "0")
                return Resources.attentionRes_APLNotSet_OBIS;
            if (exec && (obj == Resources.node_x_fim_EEG_IncreaseAPL_OBIS || obj == Resources.node_x_fim_EEG_DecreaseAPL_OBIS))
            {
                Node apl = Find(Resources.node_x_fim_EEG_SetAPL_OBIS);
                apl.Text = Math.Max(0, Math.Min(3, int.Parse(apl.Text) + (obj == Resources.node_x_fim_EEG_IncreaseAPL_OBIS ? 1 : -1))).ToString();
                return Resources.attentionRes_OK_OBIS;
            }
            if (exec && obj == Resources.node_x_p_DeleteMDP_OBIS)
            {
                profiles[Resources.node_r_p_MDP_OBIS].Entries.Clear();
                return Resources.attentionRes_OK_OBIS;
            }
            if (exec && obj == Resources.node_x_log_DeleteLogs_OBIS)
            {
                foreach (KeyValuePair<string, Profile> p in profiles) if (p.Key != Resources.node_r_p_MDP_OBIS) p.Value.Entries.Clear();
                return Resources.attentionRes_OK_OBIS;
            }
            if (exec && obj == Resources.node_x_pq_DeletePhaseFailureRegisters_OBIS)
            {
                foreach (Node c in Find(Resources.node_r_pq_PhaseFailures_OBIS).Children) c.Text = "0";
                return Resources.attentionRes_OK_OBIS;
            }
            if (exec && obj == Resources.node_x_RestartDevice_OBIS)
                return Resources.attentionRes_OK_Delay_OBIS;
            if (obj == Resources.node_x_fim_bin_SetOutputsBinaryCoding_OBIS && t.Kind != null)
            {
                Find(Resources.node_r_fim_StatusOutputs_OBIS).Text = t.Text;
                return Resources.attentionRes_OK_OBIS;
            }
            Node n = Find(path.ToArray());
            if (n == null) return Resources.attentionRes_ValueOutOfRange_OBIS;
            Apply(n, t);
            return Resources.attentionRes_OK_OBIS;
        }

        static void Apply(Node n, Node t)
        {
            if (t.Kind != null)
            {
                n.Kind = t.Kind; n.Text = t.Text; n.ObjName = t.ObjName; n.Unit = t.Unit; n.Scaler = t.Scaler;
            }
            foreach (Node c in t.Children)
            {
                Node old = n.Child(c.Name);
                if (old == null) n.Children.Add(c); else Apply(old, c);
            }
        }

        /// <summary>Parameter-set block: applies the inner frame ("0x" + PDU) and keeps the frame
        /// of its answers as the block's child of ps_Response, in block order.</summary>
        string Download(string block, string frame, string indent)
        {
            string[] blocks = { Resources.ps_Download_Block1_OBIS, Resources.ps_Download_Block2_OBIS, Resources.ps_Download_Block3_OBIS };
            if (!blocks.Contains(block) || frame == null) return Resources.attentionRes_ValueOutOfRange_OBIS;
            string answers;
            try { answers = "0x" + SML_LibInterface.XMLToPDU(_SML_Message.SerializeList(Answer(SML_LibInterface.PDUToXML(frame), indent + "  "))); }
            catch (Exception) { return Resources.attentionRes_ValueOutOfRange_OBIS; }
            Node response = Find(Resources.ps_Response);
            response.Children.RemoveAll(c => c.Name == block);
            response.Children.Add(new Node { Name = block, Kind = "octet", Text = answers });
            response.Children.Sort((a, b) => Array.IndexOf(blocks, a.Name) - Array.IndexOf(blocks, b.Name));
            return Resources.attentionRes_OK_OBIS;
        }

        /// <summary>Firmware download on node_fw_Status_OBIS. A header tree (identity, block count)
        /// starts a transfer; a block tree (identity, block number, {unsigned, data}) confirms its
        /// block, and the last block adds an entry to the firmware-update log.</summary>
        string Firmware(Node t)
        {
            Node status = Find(Resources.node_fw_Status_OBIS);
            if (t.Children.Count < 2) return Resources.attentionRes_ValueOutOfRange_OBIS;
            status.Children[0].Text = t.Children[0].Text;
            if (t.Children.Count == 2)
            {
                status.Children[1].Text = t.Children[1].Text;
                status.Children[2].Text = "0";
                return Resources.attentionRes_OK_OBIS;
            }
            status.Children[2].Text = t.Children[1].Text;
            if (status.Children[2].Text == status.Children[1].Text)
            {
                string data = t.Children[2].Children.Count > 1 ? t.Children[2].Children[1].Text : t.Children[0].Text;
                profiles[Resources.node_r_log_LogFirmwareUpdate_OBIS].Entries.Add(Entry(Now(), 0, new[] { ToValue("octet", t.Children[0].Text), ToValue("unsigned", status.Children[1].Text), ToValue("octet", data) }));
            }
            return Resources.attentionRes_OK_OBIS;
        }

        /// <summary>Entries in [BeginTime, EndTime]; 0/0 asks for the oldest, 0xFFFFFFFF twice
        /// for the newest entry.</summary>
        SML_Body GetProfile(GetProfilePackRequest request, List<string> path, _OctetString server)
        {
            Profile p;
            if (path.Count == 0 || !profiles.TryGetValue(path[0], out p)) return Attention(server, Resources.attentionRes_ValueOutOfRange_OBIS);
            if (p.Entries.Count == 0 && !HeadersWhenEmpty) return Attention(server, Resources.attentionRes_NoProfileEntry_OBIS);
            long begin = request.BeginTime.SecIndex.Value, end = request.EndTime.SecIndex.Value;
            List<_SML_ProfObjPeriodEntry> found =
                begin == 0 && end == 0 ? p.Entries.Take(1).ToList() :
                begin == 0xFFFFFFFF && end == 0xFFFFFFFF ? p.Entries.Skip(p.Entries.Count - 1).ToList() :
                p.Entries.Where(e => e.ValTime.SecIndex.Value >= begin && e.ValTime.SecIndex.Value <= end).ToList();
            if (found.Count == 0 && p.Entries.Count > 0) return Attention(server, Resources.attentionRes_NoProfileEntriesInRange_OBIS);
            GetProfilePackResponse response = new GetProfilePackResponse { ServerId = server, ParameterTreePath = TreePath(path), HeaderList = p.Headers, PeriodList = found };
            response.ActTime.SecIndex.Value = Now();
            return response;
        }
        #endregion
    }
}
