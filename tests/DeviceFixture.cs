// Starts the grid module stand-in (stubs/GridModule) in-process on 127.0.0.1:7259 once for the
// tests of the "Device" collection and points the program's settings at it.
using System;
using System.Linq;
using gridmodule_configtool.Properties;
using gridmodule_configtool.SML_Communication;
using Settings = gridmodule_configtool.Utilities.Settings;
using Xunit;

namespace gridmodule_configtool.Tests
{
    [CollectionDefinition("Device")]
    public class DeviceCollection : ICollectionFixture<DeviceFixture>
    {
    }

    public class DeviceFixture : IDisposable
    {
        public GridModule.Device Device = new GridModule.Device();

        public DeviceFixture()
        {
            Device.Start("127.0.0.1");
            Reset();
        }

        /// <summary>The stand-in back to its initial data and answers, without password, and the
        /// settings back to it.</summary>
        public void Reset()
        {
            Device.Reset();
            Device.Password = null;
            Device.LastSegment = 0;
            Device.HeadersWhenEmpty = false;
            Device.Lacking = null;
            Settings s = Settings.Instance;
            s.ComChannel = Resources.settings_Ethernet;
            s.IP_Destination = "127.0.0.1";
            s.IP_Source = "127.0.0.1";
            s.ConnectionTimeout = 1000;
            s.ServerID_Access = "0x0A0153494D0000000001";
            s.ServerID_Entry = "0x0A0153494D0000000001";
            s.PW_Access = "";
            s.PW_Entry = "";
        }

        /// <summary>The stand-in's stored tree at this path, read through the program's own
        /// request path.</summary>
        public static _SML_Tree Stored(params string[] path)
        {
            return Communication.SendReceiveSMLMessage(_SML_Message.Build_GetProcParameterRequest(path.ToList()))
                .Select(m => m.MessageBody[0]).OfType<GetProcParameterResponse>().First().ParameterTree;
        }

        public void Dispose()
        {
            Device.Stop();
        }
    }
}
