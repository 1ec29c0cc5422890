/*
 * Checks that SML messages made by the _SML_Message builders survive the whole conversion chain:
 * serialization to XML, translation to a hex frame, translation back, and deserialization.
 * RoundTrip drives that chain and checks what every request list shares: transaction id, group
 * number, abort flag and a nonzero CRC per message, an open request first and a close request
 * last. Each test then casts one body out of the result and compares its fields. All tests read
 * the access and entry credentials from the shared Settings singleton, which the constructor sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using gridmodule_configtool.SML_Communication;
using gridmodule_configtool.Utilities;
using smllib;
using Xunit;

namespace gridmodule_configtool.Tests
{
    /// <summary>
    /// Builder output through the real path: SerializeList, XMLToPDU, PDUToXML, DeserializeList.
    /// </summary>
    public class SmlTests
    {
        /// <summary>
        /// Hex server id that the builders take from Settings and that the request and response
        /// bodies are expected to carry back.
        /// </summary>
        private const string Server = "0x0A01DEADBEEF";

        /// <summary>
        /// xUnit makes a new instance for every test, so this runs before each one and undoes entry
        /// credentials that a test such as the known-frame test sets.
        /// </summary>
        public SmlTests()
        {
            Settings.Instance.ServerID_Access = Server;
            Settings.Instance.PW_Access = "secret";
            Settings.Instance.ServerID_Entry = "";
            Settings.Instance.PW_Entry = "";
        }

        /// <summary>Sends the messages through the real path and checks the message heads.</summary>
        private static List<_SML_Message> RoundTrip(List<_SML_Message> sent, out string pdu)
        {
            // The translated frame is a hex string without a prefix, which is why StartsWith can
            // compare it with the expected start sequence.
            pdu = SML_LibInterface.XMLToPDU(_SML_Message.SerializeList(sent));
            Assert.StartsWith("1B1B1B1B01010101", pdu);
            List<_SML_Message> back = _SML_Message.DeserializeList(SML_LibInterface.PDUToXML(pdu));
            // The counts must match before the loop, or indexing back[i] could run past the end.
            Assert.Equal(sent.Count, back.Count);
            for (int i = 0; i < sent.Count; i++)
            {
                Assert.Equal(sent[i].TransactionId.Value, back[i].TransactionId.Value);
                Assert.Equal(sent[i].GroupNo.Value, back[i].GroupNo.Value);
                Assert.Equal(sent[i].AbortOnError.Value, back[i].AbortOnError.Value);
                // Only checked as nonzero, because the CRC is computed during translation and is
                // not part of what the builders set.
                Assert.NotEqual(0, back[i].CRC16.Value);
            }
            // Every builder list in these tests opens with an open request and closes with a close
            // request. Response bodies without these are round-tripped by hand in
            // ResponseBodiesComeBack.
            Assert.IsType<OpenRequest>(back[0].MessageBody[0]);
            Assert.IsType<CloseRequest>(back[sent.Count - 1].MessageBody[0]);
            return back;
        }

        /// <summary>
        /// Overload for tests that don't need the frame text.
        /// </summary>
        private static List<_SML_Message> RoundTrip(List<_SML_Message> sent)
        {
            string pdu;
            return RoundTrip(sent, out pdu);
        }

        /// <summary>
        /// Index 1 is the body between the open and close requests. The cast fails the test if the
        /// builder put another request type there.
        /// </summary>
        private static SetProcParameterRequest Set(List<_SML_Message> sent)
        {
            return (SetProcParameterRequest)RoundTrip(sent)[1].MessageBody[0];
        }

        [Fact]
        public void OpenAndCloseWithNumbersGiveTheKnownFrame()
        {
            // Entry credentials set here only for this test. The constructor clears them again
            // before the next one.
            Settings.Instance.ServerID_Entry = "0x0B02";
            Settings.Instance.PW_Entry = "entry";
            string pdu;
            List<_SML_Message> back = RoundTrip(new List<_SML_Message> { _SML_Message.Build_OpenRequest(5), _SML_Message.Build_CloseRequest(6) }, out pdu);
            // The whole frame is pinned character for character, so any change in encoding,
            // padding or CRC makes this fail.
            Assert.Equal("1B1B1B1B0101010176030005620162FF7265000001007701070102030405060251030B020106656E7472790163FB310076030006620362FF7265000002007101635BA5001B1B1B1B1A004572", pdu);
            OpenRequest open = (OpenRequest)back[0].MessageBody[0];
            // A numeric transaction id given to the builder comes back as two hex bytes: 5 becomes
            // "0x0005".
            Assert.Equal("0x0005", back[0].TransactionId.Value);
            Assert.Equal("0x010203040506", open.ClientId.Value);
            Assert.Equal("\\Q", open.ReqFileId.Value);
            Assert.Equal("0x0B02", open.ServerId.Value);
            // The password goes out as text and comes back with the leading backslash that marks a
            // text octet string, unlike the "0x" hex form.
            Assert.Equal("\\entry", open.PassWord.Value);
            Assert.Equal("0x0006", back[1].TransactionId.Value);
        }

        [Fact]
        public void GetProcParameterRequestWithOneAndSeveralCodes()
        {
            // With one code, the builder returns three messages (open, get, close), numbered 0x01
            // to 0x03 as the next line checks.
            List<_SML_Message> back = RoundTrip(_SML_Message.Build_GetProcParameterRequest("0x0100000000FF"));
            Assert.Equal(new[] { "0x01", "0x02", "0x03" }, back.Select(m => m.TransactionId.Value));
            // PW_Entry is still as the constructor left it, and the open request's password comes
            // back null.
            Assert.Null(((OpenRequest)back[0].MessageBody[0]).PassWord.Value);
            GetProcParameterRequest get = (GetProcParameterRequest)back[1].MessageBody[0];
            Assert.Equal(Server, get.ServerId.Value);
            Assert.Equal("\\secret", get.PassWord.Value);
            Assert.Equal(1, get.ParameterTreePath.Qty);
            Assert.Equal("0x0100000000FF", get.ParameterTreePath.TreePathStrings.Single().Value);

            // A hex code, a text code and a one-byte code make a three-element path. Qty has to
            // follow the list length.
            string[] codes = { "0x8181C78201FF", "\\name", "0x00" };
            get = (GetProcParameterRequest)RoundTrip(_SML_Message.Build_GetProcParameterRequest(codes.ToList()))[1].MessageBody[0];
            Assert.Equal(3, get.ParameterTreePath.Qty);
            Assert.Equal(codes, get.ParameterTreePath.TreePathStrings.Select(s => s.Value));
        }

        [Fact]
        public void SetProcParameterRequestWithEachValueKind()
        {
            // Extreme values: the unsigned maximum, and a negative number too wide for 16 bits,
            // each checked in its own value alternative.
            Assert.Equal(ulong.MaxValue, Set(_SML_Message.Build_SetProcParameterRequest("0x01", ulong.MaxValue)).ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value);
            Assert.Equal(-70000, Set(_SML_Message.Build_SetProcParameterRequest("0x01", -70000)).ParameterTree.ParameterValue.SMLValue.IntegerValue.Value);
            // The text holds characters that have special meaning in XML (<, ", &, >), so it also
            // tests escaping in the XML step.
            Assert.Equal("\\a <\"&> b", Set(_SML_Message.Build_SetProcParameterRequest("0x01", "\\a <\"&> b")).ParameterTree.ParameterValue.SMLValue.OctetStringValue.Value);

            // A stored frame as value puts escape sequences and a long octet string into the data.
            string inner = "0x" + SML_LibInterface.XMLToPDU(_SML_Message.SerializeList(_SML_Message.Build_GetProcParameterRequest("0x01")));
            // With a name argument, the path becomes the first code followed by the name, and the
            // tree's parameter name is that second code.
            SetProcParameterRequest set = Set(_SML_Message.Build_SetProcParameterRequest("0x01", "0x02", inner));
            Assert.Equal(inner, set.ParameterTree.ParameterValue.SMLValue.OctetStringValue.Value);
            Assert.Equal(new[] { "0x01", "0x02" }, set.ParameterTreePath.TreePathStrings.Select(s => s.Value));
            Assert.Equal("0x02", set.ParameterTree.ParameterName.Value);
            // The nested frame is still whole after travelling as a value: it parses back into its
            // own three messages.
            Assert.Equal(3, _SML_Message.DeserializeList(SML_LibInterface.PDUToXML(inner)).Count);
            Assert.Equal(255ul, Set(_SML_Message.Build_SetProcParameterRequest("0x01", "0x02", (ulong)255)).ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value);
        }

        [Fact]
        public void SetProcParameterRequestWithChildList()
        {
            // The parent is named after the path code, and each name/value pair becomes one child
            // with an unsigned value, in the given order.
            SetProcParameterRequest set = Set(_SML_Message.Build_SetProcParameterRequest("0x01", new List<string> { "0x02", "\\b" }, new List<ulong> { 0, 70000 }));
            Assert.Equal("0x01", set.ParameterTree.ParameterName.Value);
            Assert.Equal(2, set.ParameterTree.ChildListQuantity);
            Assert.Equal(new[] { "0x02", "\\b" }, set.ParameterTree.ChildList.Select(c => c.ParameterName.Value));
            Assert.Equal(new[] { 0ul, 70000ul }, set.ParameterTree.ChildList.Select(c => c.ParameterValue.SMLValue.UnsignedValue.Value));
        }

        [Fact]
        public void SetProcParameterRequestWithPeriodEntries()
        {
            // Argument order is value, object name, scaler, unit: here 7, "0x0303", -2, 30 come
            // back as value 7, scaler -2 and unit 30.
            _SML_PeriodEntry entry = Set(_SML_Message.Build_SetProcParameterRequest("0x01", "0x02", (ulong)7, "0x0303", -2, 30)).ParameterTree.ParameterValue.SMLPeriodEntry;
            Assert.Equal(new object[] { "0x0303", 30, -2, 7ul }, new object[] { entry.ObjName.Value, entry.SMLUnit.Value, entry.Scaler.Value, entry.Value.UnsignedValue.Value });
            // Same order with a signed value and text object name: -300 lands in IntegerValue,
            // with scaler 3 and unit 255.
            entry = Set(_SML_Message.Build_SetProcParameterRequest("0x01", "0x02", -300, "\\x", 3, 255)).ParameterTree.ParameterValue.SMLPeriodEntry;
            Assert.Equal(new object[] { "\\x", 255, 3, -300 }, new object[] { entry.ObjName.Value, entry.SMLUnit.Value, entry.Scaler.Value, entry.Value.IntegerValue.Value });

            // Parallel lists of names, values, scalers and units make one child per index. Each
            // child's period entry takes the child name as its object name.
            SetProcParameterRequest set = Set(_SML_Message.Build_SetProcParameterRequest("0x01", new List<string> { "0x02", "0x03" }, new List<int> { -5, 7 }, new List<int> { 1, -1 }, new List<int> { 27, 30 }));
            Assert.Equal(2, set.ParameterTree.ChildList.Count);
            Assert.Equal(new[] { -5, 7 }, set.ParameterTree.ChildList.Select(c => c.ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value));
            Assert.Equal(new[] { 1, -1 }, set.ParameterTree.ChildList.Select(c => c.ParameterValue.SMLPeriodEntry.Scaler.Value));
            Assert.Equal(new[] { "0x02", "0x03" }, set.ParameterTree.ChildList.Select(c => c.ParameterValue.SMLPeriodEntry.ObjName.Value));
        }

        [Fact]
        public void GetProfilePackRequestKeepsTheTimeRange()
        {
            // Begin and end times go in as second indexes. uint.MaxValue checks that the end time
            // isn't truncated or made negative.
            GetProfilePackRequest get = (GetProfilePackRequest)RoundTrip(_SML_Message.Build_GetProfilePackRequest("0x8181C789E1FF", 1000, uint.MaxValue))[1].MessageBody[0];
            Assert.Equal(1000, get.BeginTime.SecIndex.Value);
            Assert.Equal(uint.MaxValue, get.EndTime.SecIndex.Value);
            Assert.Equal("\\secret", get.PassWord.Value);
            Assert.Equal("0x8181C789E1FF", get.ParameterTreePath.TreePathStrings.Single().Value);
        }

        [Fact]
        public void ExecProcParameterRequestGoesAsSetWithNameOnly()
        {
            string pdu;
            // The exec builder sends a set request whose tree has a name only, so the body comes
            // back as SetProcParameterRequest.
            SetProcParameterRequest set = (SetProcParameterRequest)RoundTrip(_SML_Message.Build_ExecProcParameterRequest("0x0100000000FF"), out pdu)[1].MessageBody[0];
            // Tag 0x0600, then the tree: name, no value (01), no children (01).
            Assert.Contains("7265000006007507", pdu);
            // The path element, then the tree's name and the two empty markers for value and
            // children.
            Assert.Contains("73070100000000FF0101", pdu);
            // The missing value also shows in the XML: no ParameterValue element is written.
            Assert.DoesNotContain("<ParameterValue", SML_LibInterface.PDUToXML(pdu));
            Assert.Equal("0x0100000000FF", set.ParameterTree.ParameterName.Value);
        }

        [Fact]
        public void DamagedFramesGiveTheTranslationError()
        {
            // A valid frame that is damaged in three ways: one hex digit changed, the last 8 hex
            // digits (4 bytes) cut off, and a non-hex character.
            string pdu = SML_LibInterface.XMLToPDU(_SML_Message.SerializeList(_SML_Message.Build_GetProcParameterRequest("0x01")));
            char flipped = pdu[40] == '0' ? '1' : '0';
            foreach (string bad in new[] { pdu.Substring(0, 40) + flipped + pdu.Substring(41), pdu.Substring(0, pdu.Length - 8), "1B1B1B1B0101010G" })
            {
                Exception e = Assert.ThrowsAny<Exception>(() => SML_LibInterface.PDUToXML(bad));
                // The translation error has to name the input that failed, through its inner
                // exception.
                Assert.Contains(bad, e.InnerException.Message);
            }
        }

        [Fact]
        public void ResponseBodiesComeBack()
        {
            // Response bodies are built by hand because RoundTrip insists on open and close
            // requests around them.
            GetProcParameterResponse proc = new GetProcParameterResponse();
            proc.ServerId.Value = Server;
            proc.ParameterTreePath.Qty = 1;
            proc.ParameterTreePath.TreePathStrings.Add(new _OctetString { Value = "0x01" });
            proc.ParameterTree.ParameterName.Value = "0x01";
            // The parent carries no value of its own, only the two children counted in
            // ChildListQuantity.
            proc.ParameterTree.ParameterValue = null;
            proc.ParameterTree.ChildListQuantity = 2;
            foreach (string name in new[] { "0x02", "0x03" })
            {
                _SML_Tree child = new _SML_Tree { ChildList = null };
                child.ParameterName.Value = name;
                // The other value alternatives are cleared so that only the text octet string is
                // left to serialize.
                child.ParameterValue.SMLValue.OctetStringValue.Value = "\\v" + name;
                child.ParameterValue.SMLValue.UnsignedValue = null;
                child.ParameterValue.SMLValue.IntegerValue = null;
                child.ParameterValue.SMLPeriodEntry = null;
                child.ParameterValue.SMLTime = null;
                proc.ParameterTree.ChildList.Add(child);
            }

            GetProfilePackResponse prof = new GetProfilePackResponse();
            prof.ServerId.Value = Server;
            prof.ActTime.SecIndex.Value = 123456;
            prof.ParameterTreePath.Qty = 1;
            prof.ParameterTreePath.TreePathStrings.Add(new _OctetString { Value = "0x8181C789E1FF" });
            // One header entry describes the column that every period's single value list entry
            // belongs to.
            prof.HeaderList.Add(new _SML_ProfObjHeaderEntry { ObjName = { Value = "0x0100010800FF" }, SMLUnit = { Value = 30 }, Scaler = { Value = -1 } });
            for (uint t = 1; t <= 2; t++)
            {
                // Period t gets time t*900 and status t, so the two periods come back as 900/1800
                // and statuses 1/2.
                _SML_ProfObjPeriodEntry period = new _SML_ProfObjPeriodEntry { ValTime = { SecIndex = { Value = t * 900 } }, Status = { Value = t } };
                // Only the integer alternative is kept, holding -t.
                period.ValueList.Add(new _SML_ValueEntry { Value = { UnsignedValue = null, IntegerValue = { Value = -(int)t }, OctetStringValue = null } });
                prof.PeriodList.Add(period);
            }

            AttentionResponse att = new AttentionResponse();
            att.ServerId.Value = Server;
            att.AttentionNo.Value = "0x8181C7C7FE03";

            // Each body gets its own message, serialized on its own, with a blank line between the
            // messages. The result parses as three messages, as the count check below shows.
            string xml = string.Join("\r\n\r\n", new SML_Body[] { proc, prof, att }.Select(b =>
            {
                _SML_Message m = new _SML_Message { TransactionId = { Value = "0x0A" }, GroupNo = { Value = 2 } };
                m.MessageBody.Add(b);
                return _SML_Message.Serialize(m);
            }));
            // The library is called directly on the joined XML, and the "0x" prefix is added
            // before translating back.
            List<_SML_Message> back = _SML_Message.DeserializeList(SMLLibrary.Pdu2Xml("0x" + SMLLibrary.Xml2Pdu(xml)));
            Assert.Equal(3, back.Count);

            GetProcParameterResponse p = (GetProcParameterResponse)back[0].MessageBody[0];
            Assert.Equal(Server, p.ServerId.Value);
            Assert.Equal("0x01", p.ParameterTreePath.TreePathStrings.Single().Value);
            Assert.Equal(2, p.ParameterTree.ChildListQuantity);
            // The children come back in order with their "\v" text prefix.
            Assert.Equal(new[] { "\\v0x02", "\\v0x03" }, p.ParameterTree.ChildList.Select(c => c.ParameterValue.SMLValue.OctetStringValue.Value));

            GetProfilePackResponse r = (GetProfilePackResponse)back[1].MessageBody[0];
            Assert.Equal(123456u, r.ActTime.SecIndex.Value);
            Assert.Equal("0x8181C789E1FF", r.ParameterTreePath.TreePathStrings.Single().Value);
            _SML_ProfObjHeaderEntry h = r.HeaderList.Single();
            Assert.Equal(new object[] { "0x0100010800FF", 30, -1 }, new object[] { h.ObjName.Value, h.SMLUnit.Value, h.Scaler.Value });
            Assert.Equal(new[] { 900u, 1800u }, r.PeriodList.Select(x => x.ValTime.SecIndex.Value));
            Assert.Equal(new[] { 1ul, 2ul }, r.PeriodList.Select(x => x.Status.Value));
            // The signed values -1 and -2 come back from the integer alternative, not from the
            // unsigned one.
            Assert.Equal(new[] { -1, -2 }, r.PeriodList.Select(x => x.ValueList.Single().Value.IntegerValue.Value));

            AttentionResponse a = (AttentionResponse)back[2].MessageBody[0];
            Assert.Equal(new[] { Server, "0x8181C7C7FE03" }, new[] { a.ServerId.Value, a.AttentionNo.Value });
        }
    }
}
