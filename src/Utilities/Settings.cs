/*
 * Holds the application settings as one lazily created shared instance, which XmlSerializer loads
 * from and saves to settings.xml in the application base directory. Every read of Instance fills
 * missing or out-of-range values with defaults, so a missing or unreadable file still yields a
 * usable instance. Program saves the instance after the main form closes. The communication code
 * reads channel, port, addresses, handshake and timeouts from it.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace gridmodule_configtool.Utilities
{
    public class Settings
    {
        #region fields
        /// <summary>
        /// Relative name; Load and Save prefix it with the application base directory, so the
        /// working directory does not matter.
        /// </summary>
        private const string SETTINGSFILEPATH = "settings.xml";

        public const int DefaultResponseTime_IP = 1000;
        /// <summary>
        /// Milliseconds. When delay is -1, the serial path waits this long before the first read
        /// and after each read timeout.
        /// </summary>
        public const int DefaultResponseTime_COM = 5000;
        #endregion

        #region properties
        public int WindowWidth { get; set; }

        public int WindowHeight { get; set; }

        public int TreeViewWidth { get; set; }

        /// <summary>
        /// Compared with the COM and Ethernet resource strings. Instance sets no default, so while
        /// it is null the send methods send nothing.
        /// </summary>
        public string ComChannel { get; set; }

        public string ComPort { get; set; }

        public string Handshake { get; set; }

        /// <summary>
        /// Milliseconds: the serial read timeout, the TCP receive timeout and the length of the TCP
        /// polling windows. Instance sets no default, so a file without it gives 0 and the polling
        /// loops run no rounds.
        /// </summary>
        public int ConnectionTimeout { get; set; }

        public int DeviceListing_MaxResponseTime { get; set; }

        /// <summary>
        /// Local address used to pick the Ethernet adapter; the TCP paths fall back to the first
        /// adapter when no adapter matches.
        /// </summary>
        public string IP_Source { get; set; }

        public string IP_Destination { get; set; }

        public string ServerID_Entry { get; set; }

        public string ServerID_Access { get; set; }

        public string PW_Entry { get; set; }

        public string PW_Access { get; set; }

        public int FWBlocksCount { get; set; }

        public int MDPBlocksCount { get; set; }

        public int[] TableWidths_MDP { get; set; }

        public int[] TableWidths_LogOverUndervoltage { get; set; }

        public int[] TableWidths_LogPhaseFailure { get; set; }

        public int[] TableWidths_LogPhaseAngleMonitor { get; set; }

        public int[] TableWidths_LogOvercurrent { get; set; }

        public int[] TableWidths_LogIOStatusChange { get; set; }

        public int[] TableWidths_LogPlugAndPlay { get; set; }

        public int[] TableWidths_LogFirmwareUpdate { get; set; }

        public int[] TableWidths_LogBridging { get; set; }
        #endregion

        #region construction / initialization
        /// <summary>
        /// Remains null until the first read of Instance.
        /// </summary>
        private static Settings instance;

        private Settings()
        {
        }

        /// <summary>
        /// Defaults are applied on every read, not only after loading, so a value set to 0 or null
        /// at run time is replaced again on the next read. A stored MDPBlocksCount of 4 becomes 10,
        /// and an FWBlocksCount of 0 becomes 1.
        /// </summary>
        public static Settings Instance
        {
            get
            {
                //inizialize singleton instance
                if (instance == null)
                {
                    instance = Load();
                }

                #region handle empty file or missing settings
                //set empty file to default values
                if (instance.WindowWidth == 0)
                {
                    instance.WindowWidth = 1200;
                }

                if (instance.WindowHeight == 0)
                {
                    instance.WindowHeight = 800;
                }

                if (instance.TreeViewWidth == 0)
                {
                    instance.TreeViewWidth = 300;
                }

                if (instance.Handshake == null)
                {
                    instance.Handshake = Properties.Resources.com_Handshake_RTS;
                }

                if (instance.FWBlocksCount < 1)
                {
                    instance.FWBlocksCount = 1; //default: 1
                }

                if (instance.MDPBlocksCount < 10)
                {
                    instance.MDPBlocksCount = 10; //default: 10
                }

                if (instance.TableWidths_MDP == null)
                {
                    // 30 columns, all -1 except the first, which is set to 107 just below.
                    instance.TableWidths_MDP = Enumerable.Repeat(-1, 30).ToArray();
                    instance.TableWidths_MDP[0] = 107;
                }

                if (instance.TableWidths_LogOverUndervoltage == null)
                {
                    instance.TableWidths_LogOverUndervoltage = Enumerable.Repeat(-1, 7).ToArray();
                }

                if (instance.TableWidths_LogPhaseFailure == null)
                {
                    instance.TableWidths_LogPhaseFailure = Enumerable.Repeat(-1, 7).ToArray();
                }

                if (instance.TableWidths_LogPhaseAngleMonitor == null)
                {
                    instance.TableWidths_LogPhaseAngleMonitor = Enumerable.Repeat(-1, 7).ToArray();
                }
                
                if (instance.TableWidths_LogOvercurrent == null)
                {
                    instance.TableWidths_LogOvercurrent = Enumerable.Repeat(-1, 8).ToArray();
                }

                if (instance.TableWidths_LogIOStatusChange == null)
                {
                    instance.TableWidths_LogIOStatusChange = Enumerable.Repeat(-1, 17).ToArray();
                }

                if (instance.TableWidths_LogPlugAndPlay == null)
                {
                    instance.TableWidths_LogPlugAndPlay = Enumerable.Repeat(-1, 4).ToArray();
                }

                if (instance.TableWidths_LogFirmwareUpdate == null)
                {
                    instance.TableWidths_LogFirmwareUpdate = Enumerable.Repeat(-1, 5).ToArray();
                }

                if (instance.TableWidths_LogBridging == null)
                {
                    instance.TableWidths_LogBridging = Enumerable.Repeat(-1, 4).ToArray();
                }
                #endregion

                return instance;
            }
        }
        #endregion

        #region file access
        /// <summary>load settings instance from file</summary>
        private static Settings Load()
        {
            // Starts from an all-empty instance, which Instance fills with defaults when the file
            // cannot be read.
            Settings settings = new Settings();

            // Any failure, such as a missing file or malformed XML, is swallowed and the default
            // instance is kept. The stream is closed either way.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                using (System.IO.FileStream stream = new System.IO.FileStream(System.AppDomain.CurrentDomain.BaseDirectory + SETTINGSFILEPATH, System.IO.FileMode.Open))
                {
                    settings = (Settings)serializer.Deserialize(stream);

                    stream.Close();
                }
            }
            catch (Exception)
            {
            }

            return settings;
        }

        /// <summary>save settings instance to file</summary>
        public void Save()
        {
            // FileMode.Create replaces the whole file. Any error is ignored, with nothing reported
            // to the caller or the user.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                System.IO.FileStream stream = new System.IO.FileStream(System.AppDomain.CurrentDomain.BaseDirectory + SETTINGSFILEPATH, System.IO.FileMode.Create);
                serializer.Serialize(stream, this);
                stream.Close();

            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
