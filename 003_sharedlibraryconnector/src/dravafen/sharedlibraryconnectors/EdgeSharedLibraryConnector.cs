using dravafen.hand.firmware;
using dravafen.hand.interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
namespace dravafen.hand.sharedlibraryconnector
{
    [ComVisible(true)]
    [Guid("6221D0FC-F2DD-43E0-8C02-65CC0DEA9E1D")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComDefaultInterface(typeof(ISharedLibraryInterface))]
    public class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        EDGE.EdgeSharedLibraryConnector _sharedLibraryConnector;
        dynamic libInstance;
        dynamic logWritingDelegate;
        public EdgeSharedLibraryConnector()
        {
            try
            {
                _sharedLibraryConnector = new EDGE.EdgeSharedLibraryConnector();

                string arguments1 = "libdirs=" + PathsHelper.FirmwareLibsPath;
                Task task1 = _sharedLibraryConnector.ExecFunction<string>("libguidbundle.load", arguments1);
            }
            catch (Exception e)
            {
                Console.WriteLine("Program ending " + e.Message);
            }
        }

        #region ISharedLibraryInterface

        public void createLibInstance(string libraryName, string npuLibPath, string anchorIP, string tagChipVersion, bool collisionZonePretreatment, bool isLeft)
        {

            try
            {
                if (libraryName == "libpoldxd")
                {
                    string key = @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment";
                    Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, true);
                    rk.SetValue("DPL_SBA_PATH", npuLibPath, Microsoft.Win32.RegistryValueKind.ExpandString);
                    rk.Close();
                }

                string recordingDelegatePath = PathsHelper.LiveDataLogFilePath.Replace("\\", "/");

                Task<dynamic> logWritingDelegateTask = _sharedLibraryConnector.ExecFunction<dynamic>("getLogWritingDelegate", recordingDelegatePath);
                logWritingDelegate = logWritingDelegateTask.Result;

                Dictionary<string, string> argsDictionary = new Dictionary<string, string>();
                argsDictionary.Add("logfct", "cs_writelogwrapper");
                argsDictionary.Add("chiptype", tagChipVersion);
                argsDictionary.Add("handside", isLeft ? "L" : "R");
                argsDictionary.Add("hostip", anchorIP);
                argsDictionary.Add("wandprev", "disable");
                argsDictionary.Add("thumbprev", "disable");
                argsDictionary.Add("mergeprev", "disable");
                argsDictionary.Add("blindsearchprev", collisionZonePretreatment?"true":"false");

                var parellelsArgsDictionaries = new List<Dictionary<string, string>>();

                parellelsArgsDictionaries.Add(argsDictionary);

                Task<dynamic> libInstanceTask = _sharedLibraryConnector.ExecFunction<dynamic>(libraryName + ".create", parellelsArgsDictionaries);

                libInstance = libInstanceTask.Result;


            }
            catch (AggregateException e)
            {

                Console.WriteLine("Program crash " + e.Message);

            }
        }
        #endregion

        #region ISharedLibraryInterface
        public ServerConfig getAnchorParameters()
        {
            try
            {
                PropertiesFiles properties = new PropertiesFiles(PathsHelper.ConfigFileMultiframePath);

                Task<dynamic> longHoldOpenTask = _sharedLibraryConnector.ExecFunction<dynamic>(properties.GetSafeProperty("DEFAULT_ANCHOR_LIB") + ".getLongHoldOpen", libInstance);
                long longHoldOpen = (dynamic)longHoldOpenTask.Result;

                Task<dynamic> coPeriodTask = _sharedLibraryConnector.ExecFunction<dynamic>(properties.GetSafeProperty("DEFAULT_ANCHOR_LIB") + ".getCoContractionPeriod", libInstance);
                long coPeriod = (dynamic)coPeriodTask.Result;

                Task<dynamic> antiSlipTask = _sharedLibraryConnector.ExecFunction<dynamic>(properties.GetSafeProperty("DEFAULT_ANCHOR_LIB") + ".getAntiSlipDeadZone", libInstance);
                long antiSlip = (dynamic)antiSlipTask.Result;

                return new ServerConfig(longHoldOpen,coPeriod,antiSlip);
            }
            catch (AggregateException e)
            {

                Console.WriteLine("Program crash " + e.Message);

                return new ServerConfig();

            }

            
        }
        #endregion

        #region ISharedLibraryInterface
        public ServerConfig getTagParameters()
        {
            try
            {
                PropertiesFiles properties = new PropertiesFiles(PathsHelper.ConfigFileMultiframePath);

                Task<dynamic> activityLightThreshTask = _sharedLibraryConnector.ExecFunction<dynamic>(properties.GetSafeProperty("DEFAULT_TAG_LIB") + ".getActivityLightThresh", libInstance);
                double activityLightThresh = (dynamic)activityLightThreshTask.Result;

                Task<dynamic> activityProximityThreshTask = _sharedLibraryConnector.ExecFunction<dynamic>(properties.GetSafeProperty("DEFAULT_TAG_LIB") + ".getActivityProximityThresh", libInstance);
                double activityProximityThresh = (dynamic)activityProximityThreshTask.Result;

                Task<dynamic> holdOpenDurationTask = _sharedLibraryConnector.ExecFunction<dynamic>(properties.GetSafeProperty("DEFAULT_TAG_LIB") + ".getHoldOpenDuration", libInstance);
                double holdOpenDuration = (dynamic)holdOpenDurationTask.Result;

                return new ServerConfig(activityLightThresh, activityProximityThresh, holdOpenDuration);
            }
            catch (AggregateException e)
            {

                Console.WriteLine("Program crash " + e.Message);

                return new ServerConfig();

            }

            
        }
        #endregion

        #region ISharedLibraryInterface
        public void setAnchorParameters(ServerConfig serverConfig)
        {
            try
            {
                PropertiesFiles properties = new PropertiesFiles(PathsHelper.ConfigFileMultiframePath);

                List<Dictionary<string, object>> parallelsArgsDictionaries2 = new List<Dictionary<string, object>>();
                Dictionary<string, object> argsDictionary = new Dictionary<string, object>();
                argsDictionary.Add("instance", libInstance);
                argsDictionary.Add("longholdopenms", (long)serverConfig.dispatchAnchorTagProximityTime);
                parallelsArgsDictionaries2.Add(argsDictionary);
                Task task2 = _sharedLibraryConnector.ExecFunction<dynamic>(properties.GetSafeProperty("DEFAULT_ANCHOR_LIB") + ".setLongHoldOpen", parallelsArgsDictionaries2);
                task2.Wait();

                Dictionary<string, object> argsDictionary2 = new Dictionary<string, object>();
                argsDictionary2.Add("instance", libInstance);
                argsDictionary2.Add("cocontractionperiodms", (long)serverConfig.coContractionPingPeriod);
                parallelsArgsDictionaries2.Add(argsDictionary2);
                Task task3 = _sharedLibraryConnector.ExecFunction<dynamic>(properties.GetSafeProperty("DEFAULT_ANCHOR_LIB") + ".setCoContractionPeriod", parallelsArgsDictionaries2);
                task3.Wait();

                Dictionary<string, object> argsDictionary3 = new Dictionary<string, object>();
                argsDictionary3.Add("instance", libInstance);
                argsDictionary3.Add("antislipdeadzonems", (long)serverConfig.antiSlipDeadZonePingPeriod);
                parallelsArgsDictionaries2.Add(argsDictionary3);
                Task task4 = _sharedLibraryConnector.ExecFunction<dynamic>(properties.GetSafeProperty("DEFAULT_ANCHOR_LIB") + ".setAntiSlipDeadZone", parallelsArgsDictionaries2);
                task4.Wait();

            }
            catch (AggregateException e)
            {

                Console.WriteLine("Program crash " + e.Message);

            }

            
        }
        #endregion

        #region ISharedLibraryInterface
        public void setTagParameters(ServerConfig serverConfig)
        {
            try
            {
                PropertiesFiles properties = new PropertiesFiles(PathsHelper.ConfigFileMultiframePath);

                List<Dictionary<string, object>> parallelsArgsDictionaries2 = new List<Dictionary<string, object>>();
                Dictionary<string, object> argsDictionary = new Dictionary<string, object>();
                argsDictionary.Add("instance", libInstance);
                argsDictionary.Add("thresh", (double)serverConfig.activityLightThresh);
                parallelsArgsDictionaries2.Add(argsDictionary);
                Task task2 = _sharedLibraryConnector.ExecFunction<dynamic>(properties.GetSafeProperty("DEFAULT_TAG_LIB") + ".setActivityLightThresh", parallelsArgsDictionaries2);
                task2.Wait();

                Dictionary<string, object> argsDictionary2 = new Dictionary<string, object>();
                argsDictionary2.Add("instance", libInstance);
                argsDictionary2.Add("thresh", (double)serverConfig.activityProximityThresh);
                parallelsArgsDictionaries2.Add(argsDictionary2);
                Task task3 = _sharedLibraryConnector.ExecFunction<dynamic>(properties.GetSafeProperty("DEFAULT_TAG_LIB") + ".setActivityProximityThresh", parallelsArgsDictionaries2);
                task3.Wait();

                Dictionary<string, object> argsDictionary3 = new Dictionary<string, object>();
                argsDictionary3.Add("instance", libInstance);
                argsDictionary3.Add("ms", (double)serverConfig.holdOpenDuration);
                parallelsArgsDictionaries2.Add(argsDictionary3);
                Task task4 = _sharedLibraryConnector.ExecFunction<dynamic>(properties.GetSafeProperty("DEFAULT_TAG_LIB") + ".setHoldOpenDuration", parallelsArgsDictionaries2);
                task4.Wait();
            }
            catch (AggregateException e)
            {

                Console.WriteLine("Program crash " + e.Message);

            }

        }

        #endregion

        #region Library instance calls

        private async Task<dynamic> getLongHoldOpenAsync()
        {
            return await libInstance.getLongHoldOpen(null);
        }

        private async Task<dynamic> getCoContractionPeriodAsync()
        {
            return await libInstance.getCoContractionPeriod(null);
        }

        private async Task<dynamic> getAntiSlipDeadZoneAsync()
        {
            return await libInstance.getAntiSlipDeadZone(null);
        }

        #endregion

    }
}
