// Stand-in for the unavailable outside SML library: translates the program's SML XML into
// SML 1.04 transport frames (hex text) and back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace smllib
{
    public static class SMLLibrary
    {
        /// <summary>
        /// Field layouts in SML order. A field is "kind Name [type]": o octet string, u/i unsigned
        /// or integer (digit = fixed byte count, none = smallest), b boolean, v SML_Value,
        /// s structure, l list of structures, p list of octet strings (tree path), c choice.
        /// Choice alternatives carry their hex tag in front.
        /// </summary>
        private static readonly Dictionary<string, string[]> Layouts = new Dictionary<string, string[]>
        {
            { "Body", new[] { "100 s OpenRequest", "101 s OpenResponse", "200 s CloseRequest", "201 s CloseResponse",
                "300 s GetProfilePackRequest", "301 s GetProfilePackResponse", "500 s GetProcParameterRequest",
                "501 s GetProcParameterResponse", "600 s SetProcParameterRequest", "601 s SetProcParameterResponse",
                "FF01 s AttentionResponse" } },
            { "OpenRequest", new[] { "o Codepage", "o ClientId", "o ReqFileId", "o ServerId", "o UserName", "o PassWord", "u1 SmlVersion" } },
            { "OpenResponse", new[] { "o Codepage", "o ClientId", "o ReqFileId", "o ServerId", "c RefTime Time", "u1 SmlVersion" } },
            { "CloseRequest", new[] { "o GlobalSignature" } },
            { "CloseResponse", new[] { "o GlobalSignature" } },
            { "GetProfilePackRequest", new[] { "o ServerId", "o UserName", "o PassWord", "b WithRawdata", "c BeginTime Time",
                "c EndTime Time", "p ParameterTreePath", "p ObjectList", "s DasDetails _SML_Tree" } },
            { "GetProfilePackResponse", new[] { "o ServerId", "c ActTime Time", "u4 RegPeriod", "p ParameterTreePath",
                "l HeaderList _SML_ProfObjHeaderEntry", "l PeriodList _SML_ProfObjPeriodEntry", "o Rawdata", "o ProfileSignature" } },
            { "GetProcParameterRequest", new[] { "o ServerId", "o UserName", "o PassWord", "p ParameterTreePath", "o Attribute" } },
            { "GetProcParameterResponse", new[] { "o ServerId", "p ParameterTreePath", "s ParameterTree _SML_Tree" } },
            { "SetProcParameterRequest", new[] { "o ServerId", "o UserName", "o PassWord", "p ParameterTreePath", "s ParameterTree _SML_Tree" } },
            { "SetProcParameterResponse", new[] { "o ServerId", "p ParameterTreePath", "s ParameterTree _SML_Tree" } },
            { "AttentionResponse", new[] { "o ServerId", "o AttentionNo", "o AttentionMsg", "s AttentionDetails _SML_Tree" } },
            { "_SML_Tree", new[] { "o ParameterName", "c ParameterValue ProcParValue", "l ChildList _SML_Tree" } },
            { "ProcParValue", new[] { "1 v SMLValue", "2 s SMLPeriodEntry _SML_PeriodEntry", "4 c SMLTime Time" } },
            { "Time", new[] { "1 u4 SecIndex", "2 u4 Timestamp" } },
            { "_SML_PeriodEntry", new[] { "o ObjName", "u1 SMLUnit", "i1 Scaler", "v Value", "o ValueSignature" } },
            { "_SML_ProfObjHeaderEntry", new[] { "o ObjName", "u1 SMLUnit", "i1 Scaler" } },
            { "_SML_ProfObjPeriodEntry", new[] { "c ValTime Time", "u Status", "l ValueList _SML_ValueEntry", "o PeriodSignature" } },
            { "_SML_ValueEntry", new[] { "v Value", "o ValueSignature" } },
        };

        /// <summary>Value kinds of an SML_Value, indexed by the type nibble of the TL byte.</summary>
        private static readonly string[] Vals = { "o OctetStringValue", null, null, null, "b BooleanValue", "i IntegerValue", "u UnsignedValue" };

        private static readonly byte[] Esc = { 0x1B, 0x1B, 0x1B, 0x1B };

        /// <summary>One decoded SML element: type nibble, data bytes or list items.</summary>
        private class Element
        {
            public int Type;
            public byte[] Data;
            public List<Element> Items;
        }

        public static string Xml2Pdu(string xml)
        {
            List<byte> d = new List<byte>();
            foreach (XElement m in XElement.Parse("<r>" + xml + "</r>").Elements("_SML_Message"))
            {
                int s = d.Count;
                d.Add(0x76);
                Put(d, "o TransactionId", m.Element("TransactionId"));
                Put(d, "u1 GroupNo", m.Element("GroupNo"));
                Put(d, "u1 AbortOnError", m.Element("AbortOnError"));
                Put(d, "c MessageBody Body", m.Element("MessageBody"));
                Leaf(d, "u2", Crc(d, s, d.Count).ToString());
                d.Add(0);
            }
            int pad = (4 - d.Count % 4) % 4;
            d.AddRange(new byte[pad]);
            List<byte> f = new List<byte>(Esc) { 1, 1, 1, 1 };
            for (int i = 0; i < d.Count; i += 4)
            {
                // An escape sequence in the data is sent twice.
                if (IsEsc(d, i))
                    f.AddRange(Esc);
                f.AddRange(d.GetRange(i, 4));
            }
            f.AddRange(Esc);
            f.Add(0x1A);
            f.Add((byte)pad);
            int crc = Crc(f, 0, f.Count);
            f.Add((byte)(crc >> 8));
            f.Add((byte)crc);
            return BitConverter.ToString(f.ToArray()).Replace("-", "");
        }

        public static string Pdu2Xml(string pdu)
        {
            pdu = pdu.Trim();
            byte[] b = Hex(pdu.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? pdu.Substring(2) : pdu);
            List<string> xml = new List<string>();
            int p = 0;
            do
            {
                int s = p;
                if (!IsEsc(b, p) || b[p + 4] != 1 || b[p + 5] != 1 || b[p + 6] != 1 || b[p + 7] != 1)
                    throw new FormatException("no SML start sequence");
                p += 8;
                List<byte> d = new List<byte>();
                while (!IsEsc(b, p) || IsEsc(b, p + 4))
                {
                    d.AddRange(b.Skip(p).Take(4));
                    p += IsEsc(b, p) ? 8 : 4;
                }
                int pad = b[p + 5];
                if (b[p + 4] != 0x1A || pad > 3 || pad > d.Count || Crc(b, s, p + 6) != (b[p + 6] << 8 | b[p + 7]))
                    throw new FormatException("bad SML end sequence or CRC");
                p += 8;
                byte[] data = d.Take(d.Count - pad).ToArray();
                for (int q = 0; q < data.Length;)
                    xml.Add(Msg(data, ref q).ToString());
            } while (p < b.Length);
            return string.Join("\r\n\r\n", xml);
        }

        private static XElement Msg(byte[] d, ref int p)
        {
            int s = p, e = 0;
            if (d[p++] != 0x76)
                throw new FormatException("SML message is no list of 6");
            Element[] f = new Element[5];
            for (int i = 0; i < 5; i++)
            {
                e = p;
                f[i] = Read(d, ref p);
            }
            if (d[p++] != 0 || Scalar('u', f[4]) != Crc(d, s, e).ToString())
                throw new FormatException("bad SML message CRC");
            return new XElement("_SML_Message", Get("o TransactionId", f[0]), Get("u GroupNo", f[1]), Get("u AbortOnError", f[2]),
                Get("c MessageBody Body", f[3]), Get("u CRC16", f[4]), new XElement("EndOfSMlMessage", new XAttribute("Value", 0)));
        }

        /// <summary>Writes field spec of element e; a missing element or Value attribute gives 0x01.</summary>
        private static void Put(List<byte> o, string spec, XElement e)
        {
            string[] f = spec.Split(' ');
            string arg = f.Length > 2 ? f[2] : f[1];
            XElement c = e == null ? null : e.Elements().FirstOrDefault();
            if (e == null || ("obui".IndexOf(f[0][0]) >= 0 && e.Attribute("Value") == null) || ("vc".IndexOf(f[0][0]) >= 0 && c == null))
            {
                o.Add(1);
                return;
            }
            switch (f[0][0])
            {
                case 'v':
                    // The first value kind present wins.
                    Put(o, Vals.First(v => v != null && v.EndsWith(" " + c.Name.LocalName)), c);
                    break;
                case 's':
                    TL(o, 7, Layouts[arg].Length);
                    foreach (string x in Layouts[arg])
                        Put(o, x, e.Element(x.Split(' ')[1]));
                    break;
                case 'l':
                    List<XElement> items = e.Elements(arg).ToList();
                    TL(o, 7, items.Count);
                    foreach (XElement x in items)
                        Put(o, "s " + arg, x);
                    break;
                case 'p':
                    List<XElement> path = e.Descendants("_OctetString").ToList();
                    TL(o, 7, path.Count);
                    foreach (XElement x in path)
                        Put(o, "o _OctetString", x);
                    break;
                case 'c':
                    string alt = Layouts[arg].First(a => a.Split(' ')[2] == c.Name.LocalName);
                    TL(o, 7, 2);
                    Leaf(o, arg == "Body" ? "u4" : "u1", Convert.ToUInt32(alt.Split(' ')[0], 16).ToString());
                    Put(o, alt.Substring(alt.IndexOf(' ') + 1), c);
                    break;
                default:
                    Leaf(o, f[0], e.Attribute("Value").Value);
                    break;
            }
        }

        private static void Leaf(List<byte> o, string k, string v)
        {
            if (k == "o")
            {
                byte[] d = v.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Hex(v.Substring(2))
                    : v.StartsWith("\\") ? Encoding.UTF8.GetBytes(v.Substring(1))
                    : v == "" ? new byte[0] : throw new FormatException("octet string needs 0x or \\: " + v);
                TL(o, 0, d.Length);
                o.AddRange(d);
                return;
            }
            if (k == "b")
            {
                o.Add(0x42);
                o.Add((byte)(bool.Parse(v) ? 0xFF : 0));
                return;
            }
            ulong x = k[0] == 'u' ? ulong.Parse(v) : (ulong)long.Parse(v);
            int n = k.Length > 1 ? k[1] - '0' : 1;
            if (k.Length == 1)
                while (n < 8 && (k == "u" ? x >> 8 * n != 0 : (long)x >> 8 * n - 1 != ((long)x < 0 ? -1 : 0)))
                    n *= 2;
            o.Add((byte)((k[0] == 'u' ? 0x60 : 0x50) | (n + 1)));
            for (int i = n - 1; i >= 0; i--)
                o.Add((byte)(x >> 8 * i));
        }

        /// <summary>Type-length field; len counts list items, or data bytes without the TL itself.</summary>
        private static void TL(List<byte> o, int type, int len)
        {
            int k = 1;
            while ((type == 7 ? len : len + k) > (1 << 4 * k) - 1)
                k++;
            if (type != 7)
                len += k;
            for (int i = k - 1; i >= 0; i--)
                o.Add((byte)((i == k - 1 ? type << 4 : 0) | (i > 0 ? 0x80 : 0) | (len >> 4 * i & 15)));
        }

        private static Element Read(byte[] b, ref int p)
        {
            int h = b[p++], len = h & 15, k = 1;
            Element n = new Element { Type = h >> 4 & 7 };
            while ((h & 0x80) != 0)
            {
                h = b[p++];
                len = len << 4 | h & 15;
                k++;
            }
            if (n.Type == 7)
            {
                n.Items = new List<Element>();
                for (int i = 0; i < len; i++)
                    n.Items.Add(Read(b, ref p));
                return n;
            }
            if (len < k || p + len - k > b.Length)
                throw new FormatException("bad SML type-length field");
            n.Data = new byte[len - k];
            Array.Copy(b, p, n.Data, 0, n.Data.Length);
            p += n.Data.Length;
            return n;
        }

        /// <summary>Turns node n into XML for field spec; fields absent on the wire (0x01) give null.</summary>
        private static object Get(string spec, Element n)
        {
            string[] f = spec.Split(' ');
            char k = f[0][0];
            string name = f[1], arg = f.Length > 2 ? f[2] : f[1];
            if (k != 'v' && n.Type == 0 && n.Data.Length == 0)
                return null;
            if ("slpc".IndexOf(k) >= 0 && (n.Type != 7 || (k == 's' && n.Items.Count != Layouts[arg].Length) || (k == 'c' && n.Items.Count != 2)))
                throw new FormatException("unexpected SML list for " + name);
            switch (k)
            {
                case 'v':
                    string[] v = Vals[n.Type].Split(' ');
                    return new XElement(name, new XElement(v[1], new XAttribute("Value", Scalar(v[0][0], n))));
                case 's':
                    return new XElement(name, Layouts[arg].Select((x, i) => Get(x, n.Items[i])));
                case 'l':
                    XElement l = new XElement(name, n.Items.Select(x => Get("s " + arg, x)));
                    return name == "ChildList" ? new object[] { l, new XElement("ChildListQuantity", n.Items.Count) } : (object)l;
                case 'p':
                    return new XElement(name, new XAttribute("Qty", n.Items.Count), new XElement("TreePathStrings", n.Items.Select(x => Get("o _OctetString", x))));
                case 'c':
                    ulong tag = ulong.Parse(Scalar('u', n.Items[0]));
                    string alt = Layouts[arg].First(a => Convert.ToUInt64(a.Split(' ')[0], 16) == tag);
                    return new XElement(name, Get(alt.Substring(alt.IndexOf(' ') + 1), n.Items[1]));
                default:
                    return new XElement(name, new XAttribute("Value", Scalar(k, n)));
            }
        }

        private static string Scalar(char k, Element n)
        {
            if (n.Type != "o...biu".IndexOf(k) || (k != 'o' && n.Data.Length > 8))
                throw new FormatException("unexpected SML type " + n.Type);
            // An empty value comes back as "" (the program skips such values), other text as "\text".
            if (k == 'o')
                return n.Data.Length == 0 ? "" : n.Data.All(c => c >= 0x20 && c <= 0x7E) ? "\\" + Encoding.ASCII.GetString(n.Data) : "0x" + BitConverter.ToString(n.Data).Replace("-", "");
            if (k == 'b')
                return n.Data[0] != 0 ? "true" : "false";
            ulong u = n.Data.Aggregate(0UL, (a, c) => a << 8 | c);
            int shift = 64 - 8 * n.Data.Length;
            return k == 'u' ? u.ToString() : ((long)(u << shift) >> shift).ToString();
        }

        private static byte[] Hex(string h)
        {
            if (h.Length % 2 != 0)
                throw new FormatException("odd hex length");
            return Enumerable.Range(0, h.Length / 2).Select(i => Convert.ToByte(h.Substring(2 * i, 2), 16)).ToArray();
        }

        private static bool IsEsc(IList<byte> b, int i)
        {
            return b[i] == 0x1B && b[i + 1] == 0x1B && b[i + 2] == 0x1B && b[i + 3] == 0x1B;
        }

        /// <summary>CRC16 X.25 (poly 0x8408 reflected, init and final xor 0xFFFF), byte-swapped as SML sends it.</summary>
        private static int Crc(IList<byte> b, int from, int to)
        {
            int c = 0xFFFF;
            for (int i = from; i < to; i++)
            {
                c ^= b[i];
                for (int j = 0; j < 8; j++)
                    c = (c & 1) != 0 ? c >> 1 ^ 0x8408 : c >> 1;
            }
            c ^= 0xFFFF;
            return (c & 0xFF) << 8 | c >> 8;
        }
    }
}
