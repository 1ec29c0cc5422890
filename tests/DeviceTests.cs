// Talks to the grid module stand-in through the program's own path
// (Communication.SendReceiveSMLMessage with the _SML_Message builders).
using System.Collections.Generic;
using System.Linq;
using gridmodule_configtool.Properties;
using gridmodule_configtool.SML_Communication;
using Settings = gridmodule_configtool.Utilities.Settings;
using Xunit;

namespace gridmodule_configtool.Tests
{
    [Collection("Device")]
    public class DeviceTests
    {
        readonly DeviceFixture fixture;

        public DeviceTests(DeviceFixture fixture)
        {
            this.fixture = fixture;
            fixture.Reset();
        }

        /// <summary>The first answer body of type T.</summary>
        static T Answer<T>(List<_SML_Message> request) where T : SML_Body
        {
            // Each answer message contributes its first body. First throws
            // InvalidOperationException when no body of type T came back, which fails the test.
            return Communication.SendReceiveSMLMessage(request).Select(m => m.MessageBody[0]).OfType<T>().First();
        }

        static _SML_ProcParValue Get(params string[] path)
        {
            return DeviceFixture.Stored(path).ParameterValue;
        }

        [Fact]
        public void GetReturnsTheStoredDeviceIdentity()
        {
            _SML_Tree id = Answer<GetProcParameterResponse>(_SML_Message.Build_GetProcParameterRequest(Resources.node_r_DeviceId_OBIS)).ParameterTree;
            Assert.Equal(Resources.ModuleType_GridModule_OBIS, id.ChildList[0].ParameterValue.SMLValue.OctetStringValue.Value);
            // The leading backslash marks a printable octet string in the XML form, so the version
            // text is compared with that prefix.
            Assert.Equal("\\1.4.2", id.ChildList[3].ChildList[0].ChildList[1].ParameterValue.SMLValue.OctetStringValue.Value);
        }

        [Fact]
        public void AnswerSentInTwoPartsIsReadWhole()
        {
            // The second part: the pad byte and CRC alone, the end sequence from its last 0x1B
            // on, and the whole end sequence.
            foreach (int last in new[] { 3, 5, 8 })
            {
                // The setting stays in force across the loop's iterations until it is overwritten,
                // and the next test's Reset sets it back to 0.
                fixture.Device.LastSegment = last;
                _SML_Tree id = Answer<GetProcParameterResponse>(_SML_Message.Build_GetProcParameterRequest(Resources.node_r_DeviceId_OBIS)).ParameterTree;
                Assert.Equal(Resources.ModuleType_GridModule_OBIS, id.ChildList[0].ParameterValue.SMLValue.OctetStringValue.Value);
            }
        }

        [Fact]
        public void SetThenGetReturnsTheNewValue()
        {
            AttentionResponse ok = Answer<AttentionResponse>(_SML_Message.Build_SetProcParameterRequest(Resources.node_r_fim_DebounceTimeInputSignal_OBIS, 42UL));
            Assert.Equal(Resources.attentionRes_OK_OBIS, ok.AttentionNo.Value);
            Assert.Equal(42UL, Get(Resources.node_r_fim_DebounceTimeInputSignal_OBIS).SMLValue.UnsignedValue.Value);

            // A child of a tree, written as the power-quality dialog writes it.
            string parent = Resources.node_r_pq_SettingsCurrentQuality_OBIS, child = Resources.node_w_pq_Settings_ThreshOvervoltage_OBIS;
            Answer<AttentionResponse>(_SML_Message.Build_SetProcParameterRequest(parent, child, 12, child, 0, 56));
            // The child written through the parent's path comes back as a period entry, whose
            // value holds the 12 as a signed integer.
            Assert.Equal(12, Get(parent, child).SMLPeriodEntry.Value.IntegerValue.Value);
        }

        [Fact]
        public void ProfileRangeOutsideTheEntriesGetsNoEntriesInRange()
        {
            string mdp = Resources.node_r_p_MDP_OBIS;
            // The profile has entries, but none within time 1 to 2. This gives a different
            // attention number from an empty profile (see the last assertion).
            Assert.Equal(Resources.attentionRes_NoProfileEntriesInRange_OBIS, Answer<AttentionResponse>(_SML_Message.Build_GetProfilePackRequest(mdp, 1, 2)).AttentionNo.Value);
            GetProfilePackResponse newest = Answer<GetProfilePackResponse>(_SML_Message.Build_GetProfilePackRequest(mdp, 0xFFFFFFFF, 0xFFFFFFFF));
            // Assert.Single fails unless exactly one period entry comes back for this request, and
            // that entry's time must lie before the device's current time.
            Assert.True(Assert.Single(newest.PeriodList).ValTime.SecIndex.Value < newest.ActTime.SecIndex.Value);

            Answer<AttentionResponse>(_SML_Message.Build_ExecProcParameterRequest(Resources.node_x_p_DeleteMDP_OBIS));
            // After the delete, even the range 0 to 0 gives the empty-profile attention.
            // ExecJobTests.HasEntries relies on this same request.
            Assert.Equal(Resources.attentionRes_NoProfileEntry_OBIS, Answer<AttentionResponse>(_SML_Message.Build_GetProfilePackRequest(mdp, 0, 0)).AttentionNo.Value);
        }

        [Fact]
        public void WrongPasswordGetsTheAuthorisationAttention()
        {
            // The finally block resets the password and the settings even when an assertion fails,
            // because Settings is a single shared instance.
            fixture.Device.Password = "secret";
            try
            {
                Settings.Instance.PW_Access = Settings.Instance.PW_Entry = "wrong";
                Assert.Equal(Resources.attentionRes_Authorization_OBIS, Answer<AttentionResponse>(_SML_Message.Build_GetProcParameterRequest(Resources.node_r_DeviceId_OBIS)).AttentionNo.Value);
                Settings.Instance.PW_Access = Settings.Instance.PW_Entry = "secret";
                Assert.Equal(900UL, Get(Resources.node_r_p_MDPCapturePeriod_OBIS).SMLValue.UnsignedValue.Value);
            }
            finally
            {
                fixture.Reset();
            }
        }

        [Fact]
        public void ParameterSetBlockIsAppliedAndItsAnswersAreKept()
        {
            // The serialized request becomes hex PDU text. The "0x" prefix makes it go out as a
            // hex octet string, so the whole frame travels as one parameter value of the download
            // block.
            string frame = "0x" + SML_LibInterface.XMLToPDU(_SML_Message.SerializeList(_SML_Message.Build_SetProcParameterRequest(Resources.node_r_p_MDPCapturePeriod_OBIS, 60UL)));
            Answer<AttentionResponse>(_SML_Message.Build_SetProcParameterRequest(Resources.ps_Download_OBIS, Resources.ps_Download_Block1_OBIS, frame));
            Assert.Equal(60UL, Get(Resources.node_r_p_MDPCapturePeriod_OBIS).SMLValue.UnsignedValue.Value);

            // The device keeps its answers to the block as a hex octet string in child 0, and
            // PDUToXML turns that back into messages.
            string kept = Answer<GetProcParameterResponse>(_SML_Message.Build_GetProcParameterRequest(Resources.ps_Response)).ParameterTree.ChildList[0].ParameterValue.SMLValue.OctetStringValue.Value;
            List<_SML_Message> answers = _SML_Message.DeserializeList(SML_LibInterface.PDUToXML(kept));
            // The body at index 1 is cast directly, so a body of any other type there throws
            // InvalidCastException instead of failing the assertion.
            Assert.Equal(Resources.attentionRes_OK_OBIS, ((AttentionResponse)answers[1].MessageBody[0]).AttentionNo.Value);
        }
    }
}
