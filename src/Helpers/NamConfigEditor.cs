using SpanHWService.Models;
using SpanHWService.Properties;
using System;
using System.Net;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SpanHWService.Helpers
{
    /// <summary>
    /// Class <c>NamConfigEditor</c> that is implementing interface INamConfigEditor
    /// It reads and writes NAM config file
    /// </summary>
    public class NamConfigEditor: INamConfigEditor
    {
        private readonly string Separator = "\r\n";
        private readonly string NetworkPrefix = Settings.Default.NetworkPrefix;
        private string FilePath;
        private StreamWriter streamWriter;

        /// <summary>
        /// Class constructor <c>NamConfigEditor</c> that initializes instance of class <c>NamConfigEditor</c> 
        /// instance with file path.
        /// </summary>
        public NamConfigEditor(string PathToNAMConfigFile)
        {
            FilePath = PathToNAMConfigFile;
        }

        /// <summary>
        /// Function <c>ReadNAMConfiguration</c> that reads configuration from file <c>PathToNAMConfigFile</c>
        /// </summary>
        /// <returns><c>NamConfig</c>the entity that represents NAM Configuration</returns>
        /// <remarks>
        /// Read operation does not requires file locking, because in this application stream read is going to be used only by the app.
        /// This func returns <c>NamConfig</c> instance with Configuration that is placed in the file
        /// </remarks>
        public NamConfig ReadNAMConfiguration()
        {
            NamConfig config = null;
            try
            {
                string input = File.ReadAllText(FilePath);
                // Regex.Split treats Separator as a pattern. "\r\n" has no metacharacters, so it
                // splits literally.
                string[] output = Regex.Split(input, Separator);
                //32768, 2, 8.0, Dual, 0: 0, 192.168.0.101, 1: 1681, 192.168.0.102
                //MonitorResolution; SleepTimer; Sensitivity; SystemType; 0: MonitorPosition; RightMonitorIPAddress; 1: MonitorPosition; LeftMonitorIPAddress
                int.Parse(output[0]);
                short.Parse(output[1]);
                Double.Parse(output[2]);
                // Resolution is stored without a separator, e.g. "19201080", and read back as
                // "1920 x 1080".
                string tempResolution = ResolutionParserBack(output[0]);
                string tempSleepTimer = output[1];
                string tempSensitivity = output[2];
                string tempSystemType = output[3];
                if (tempSystemType == "Single")
                {
                    string tempPosition = "Right";
                    // In a single system the IP is at index 5. The position at index 4 is ignored
                    // and the position is always reported as "Right".
                    var singleTempIPAddress = IPAddress.Parse(output[5]);
                    string tempIPAddr = singleTempIPAddress.GetAddressBytes()[3].ToString();
                    config = new NamConfig(tempResolution, tempSleepTimer, tempSensitivity, tempSystemType, tempPosition, tempIPAddr, "", "", "","","");
                }
                else if(tempSystemType == "Dual")
                {
                    // A position of "0,0" means the screen at X 0 and is labelled Left. Any other
                    // X is labelled Right.
                    string tempLeftPosition = output[4] == "0,0" ? "Left" : "Right";
                    string tempRightPosition = output[6] == "0,0" ? "Left" : "Right";
                    var dualTempLeftIPAddress = IPAddress.Parse(output[5]);
                    string tempDualIPAddrLeft = dualTempLeftIPAddress.GetAddressBytes()[3].ToString();
                    var dualTempRightIPAddress = IPAddress.Parse(output[7]);
                    string tempDualIPAddrRight = dualTempRightIPAddress.GetAddressBytes()[3].ToString();
                    config = new NamConfig(tempResolution, tempSleepTimer, tempSensitivity, tempSystemType, "", "", tempLeftPosition, tempDualIPAddrLeft, tempRightPosition, tempDualIPAddrRight,"");
                }
                else
                {
                    // The last NamConfig argument is the error message. A non-empty value marks a
                    // failed read.
                    return new NamConfig("", "", "", "", "", "", "", "", "", "", "Can not parse system type! Please check .ini file");
                }
                return config;
            }
            catch (Exception ex)
            {
                return new NamConfig("", "", "", "", "", "", "", "", "", "", ex.Message);
            }
        }
        
        /// <summary>
        /// Function <c>WriteNAMConfiguration</c> that writes NAM Configuration to the config file
        /// </summary>
        /// <param name="config">NamConfig to write into file</param>
        /// <returns><c>String</c> that represents error message</returns>
        /// <remarks>
        /// Function opens and locks file for writing NAM configuration
        /// this method locks the file because of there is 2 configuratiton instances for dual monitor system,
        /// and when i tried to change one parameter via 2 NAMConfigEditor instances, one overwrites file (in the second edited version, that was changed in the instance) 
        /// </remarks>
        public String WriteNAMConfiguration(NamConfig config)
        {
            try
            {
                Screen[] screens = Screen.AllScreens;
                // A dual setup is refused when fewer than two screens are attached, before the
                // file is touched.
                if (config.SystemType == "Dual" && screens.Count() < 2)
                {
                    return "Your hardware setup does not match this selection. Please choose a different configuration.";
                }

                // Validated before the file is opened, so a refused config leaves the file as it was.
                String ConfigParserStatus = NamConfigParser(config);
                if (ConfigParserStatus != "")
                {
                    return ConfigParserStatus;
                }

                // Expects the "W x H" form. "1920 x 1080" becomes "19201080". Split before the
                // file is opened too, so a resolution without " x " leaves the file as it was.
                string[] resolutionParts = ResolutionParser(config.Resolution);
                string resolution = resolutionParts[0] + resolutionParts[1];

                if (!File.Exists(FilePath))
                {
                    // Create a file to write to.
                    File.Create(FilePath).Dispose();
                }

                streamWriter = new StreamWriter(FilePath, false);
                streamWriter.AutoFlush = true;

                streamWriter.Write(resolution + Separator);
                streamWriter.Write(config.SleepTimer + Separator);
                streamWriter.Write(config.Sensitivity + Separator);
                streamWriter.Write(config.SystemType + Separator);
                if (config.SystemType == "Single")
                {
                    // Single systems still write four empty lines, so the file always has the same
                    // line count as the dual layout.
                    streamWriter.Write(screens[0].Bounds.X + ",0" + Separator);
                    streamWriter.Write(NetworkPrefix + config.SingleIPAddress + Separator);
                    streamWriter.Write( "" + Separator);
                    streamWriter.Write( "" + Separator);
                    streamWriter.Write( "" + Separator);
                    streamWriter.Write( "" + Separator);
                }
                else
                {
                    if (screens.Count() == 2) //swap case
                    {
                        // The screen with the smaller X is written first with the left IP, so the
                        // order follows physical placement, not the enumeration order.
                        if (screens[0].Bounds.X < screens[1].Bounds.X) //screen[0] is to the left of screen[1]
                        {
                            streamWriter.Write(screens[0].Bounds.X + ",0" + Separator);
                            streamWriter.Write(NetworkPrefix + config.DualMonitorIPLeft + Separator);
                            streamWriter.Write(screens[1].Bounds.X + ",0" + Separator);
                            streamWriter.Write(NetworkPrefix + config.DualMonitorIPRight + Separator);
                        }
                        else
                        {
                            streamWriter.Write(screens[1].Bounds.X + ",0" + Separator);
                            streamWriter.Write(NetworkPrefix + config.DualMonitorIPLeft + Separator);
                            streamWriter.Write(screens[0].Bounds.X + ",0" + Separator);
                            streamWriter.Write(NetworkPrefix + config.DualMonitorIPRight + Separator);
                        }
                    }
                    else
                    {
                        // Reached only with three or more screens. The first two are used as they
                        // are enumerated.
                        streamWriter.Write(screens[0].Bounds.X + ",0" + Separator);
                        streamWriter.Write(NetworkPrefix + config.DualMonitorIPLeft + Separator);
                        streamWriter.Write(screens[1].Bounds.X + ",0" + Separator);
                        streamWriter.Write(NetworkPrefix + config.DualMonitorIPRight + Separator);
                    }
                    
                }
                streamWriter.Flush();
                streamWriter.Close();

                return "";
            }
            catch (Exception ex)
            {
                if (streamWriter != null)
                {
                    streamWriter.Close();
                }
                return ex.Message;
            }
        }

        /// <summary>
        /// Function <c>ResolutionParser</c> that splits resolution shown in application into its width and height parts
        /// </summary>
        /// <param name="Resolution">Resolution to be changed</param>
        /// <returns><c>String[]</c> that holds width and height of the resolution</returns>
        private String[] ResolutionParser(String Resolution)
        {
            // With no " x " in the input, the result has a single element, so reading the height throws.
            return Resolution.Split(new[] { " x " }, StringSplitOptions.None);
        }


        /// <summary>
        /// Assumes a four-digit width: "19201080" becomes "1920 x 1080". A three-digit width would
        /// be split incorrectly.
        /// </summary>
        private String ResolutionParserBack(String Resolution)
        {
            string x = Resolution.Substring(0, 4);
            string y = Resolution.Substring(4, Resolution.Length - 4);
            return x + " x " + y;
        }

        /// <summary>
        /// Function <c>NamConfigParser</c> that validates IP addresses of the configuration
        /// </summary>
        /// <param name="namConfig">NamConfig</param>
        /// <returns><c>String</c> that is message that stores eror occured</returns>
        /// <remarks>
        /// This function returns string of error if error and empty string if there are no errors
        /// </remarks>
        private String NamConfigParser(NamConfig namConfig)
        {
            try
            {
                if (namConfig != null)
                {
                    // throw exception if can't parse
                    if (namConfig.SystemType == "Dual")
                    {

                        IPAddress.Parse(NetworkPrefix + namConfig.DualMonitorIPLeft);
                        IPAddress.Parse(NetworkPrefix + namConfig.DualMonitorIPRight);
                    }
                    else
                    {
                        IPAddress.Parse(NetworkPrefix + namConfig.SingleIPAddress);
                    }
                    
                    return "";
                }
                return "Entered data is not valid";
            }
            catch (Exception ex)
            {
                return ex.Message + "\nChanges were not applied";
            }
        }

    }
}
