/*
 * Stores the startup values in the current user's registry, with the process id written as an int
 * value. WriteToRegedit first calls CheckTheRegeditHasSaved, which creates the Evritra key if it
 * is missing and clears an old ProcessID, so the write that follows finds the key. The other
 * methods open the key directly. If the key does not exist yet, OpenSubKey returns null and the
 * next call on it throws into their catch. Every method catches exceptions and reports failure
 * through its return value: 0, "ERROR" or "No".
 */
using System;
using System.Windows;
using NLog;
using Microsoft.Win32;

namespace laptop
{
    /// <summary>
    /// Keeps the process id and the welcome-window flag as values under HKCU\SOFTWARE\Evritra.
    /// </summary>
    public class ImpBeforeStartApp : IBeforeStartApp
    {
        private Logger log = LogManager.GetCurrentClassLogger();
        private const string SOFTWARE = "SOFTWARE";
        private const string RALVOVIA = "Evritra";
        private const string NAME = "ProcessID";

        /// <summary>
        /// Opened read-only from the 64-bit view of HKLM when an instance is created; the methods
        /// below all work under HKCU.
        /// </summary>
        private readonly RegistryKey SoftwareKey =
       Microsoft.Win32.RegistryKey
           .OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine,
                 Microsoft.Win32.RegistryView.Registry64)
           .OpenSubKey("SOFTWARE");


        /// <summary>
        /// Makes sure the Evritra subkey exists and removes any ProcessID value left from an
        /// earlier run. Every path returns false, so WriteToRegedit always goes on to write.
        /// </summary>
        public bool CheckTheRegeditHasSaved()
        {
            string[] nameS;
            object objResult;
            Boolean bCheck;
            Boolean bIsFoundFuncLib = false;

            try
            {
                bCheck = false;
                RegistryKey baseKey1 = Microsoft.Win32.Registry.CurrentUser;
                // The true argument asks for write access, which CreateSubKey and DeleteValue
                // below need.
                RegistryKey xnKey = baseKey1.OpenSubKey(SOFTWARE, true);
                nameS = xnKey.GetSubKeyNames();
                // Searches the subkey names one by one for Evritra to choose between opening the
                // key and creating it.
                foreach (string keyName in nameS)
                {
                    if (keyName == RALVOVIA)
                    {
                        bIsFoundFuncLib = true;
                        break;
                    }
                }

                if (bIsFoundFuncLib)
                {
                    RegistryKey Key3 = xnKey.OpenSubKey(RALVOVIA, true);
                    objResult = Key3.GetValue(NAME);
                    if (objResult != null)
                    {
                        Key3.DeleteValue(NAME);
                    }
                    else
                    {
                        bCheck = false;
                    }
                    Key3.Close();
                }
                else
                {
                    RegistryKey Key2 = xnKey.CreateSubKey(RALVOVIA);
                    Key2.Close();
                    bCheck = false;
                }
                xnKey.Close();
            }
            catch (Exception e)
            {
                log.Info(e.Message);
                bCheck = false;
            }
            return bCheck;
        }

        /// <summary>
        /// Returns 1 on success and 0 when any registry call throws.
        /// </summary>
        public int WriteToRegedit(int processID)
        {
            try
            {
                Boolean isCheckTheRegeditHasSaved = CheckTheRegeditHasSaved();
                if (!isCheckTheRegeditHasSaved)
                {
                    string subKeystr = "SOFTWARE" + "\\" + RALVOVIA;
                    RegistryKey baseKey1 = Microsoft.Win32.Registry.CurrentUser;
                    RegistryKey aimdir = baseKey1.OpenSubKey(subKeystr, true);
                    // Passing an int stores a REG_DWORD, which GetProcessidFormRegistryKey casts
                    // back to int.
                    aimdir.SetValue(NAME, processID);
                    baseKey1.Close();
                    aimdir.Close();
                }
            }
            catch (Exception)
            {
                return (int)0;
            }
            return (int)1;
        }
        /// <summary>
        /// Returns "YES" on success and "ERROR" when the key is missing or a registry call throws.
        /// </summary>
        public string WriteStrToRegedit(string isShowWelcomeFrom)
        {
            try
            {

                string subKeystr = "SOFTWARE" + "\\" + RALVOVIA;
                RegistryKey baseKey1 = Microsoft.Win32.Registry.CurrentUser;
                RegistryKey aimdir = baseKey1.OpenSubKey(subKeystr, true);
                aimdir.SetValue("IsShowWelcomeFrom", isShowWelcomeFrom);
                baseKey1.Close();
                aimdir.Close();
            }
            catch (Exception)
            {
                return "ERROR";
            }
            return "YES";
        }
        /// <summary>
        /// Returns 0 when the value is absent or the key cannot be read. A value of another
        /// registry type makes the cast throw, which also gives 0.
        /// </summary>
        public int GetProcessidFormRegistryKey()
        {
            try
            {
                string subKeystr = "SOFTWARE" + "\\" + RALVOVIA;
                RegistryKey baseKey1 = Microsoft.Win32.Registry.CurrentUser;
                RegistryKey aimdir = baseKey1.OpenSubKey(subKeystr, true);
                object r = aimdir.GetValue(NAME);
                baseKey1.Close();
                aimdir.Close();
                if (r != null)
                    return (int)r;
                else
                    return (int)0;
            }
            catch (Exception e)
            {
                log.Info(e.Message);
                return (int)0;
            }
        }

        /// <summary>
        /// Returns the stored string, or "No" when it is absent or the read fails. A value that is
        /// not a string makes the cast throw and also gives "No".
        /// </summary>
        public string GetStrFormRegistryKey()
        {
            try
            {
                string subKeystr = "SOFTWARE" + "\\" + RALVOVIA;
                RegistryKey baseKey1 = Microsoft.Win32.Registry.CurrentUser;
                RegistryKey aimdir = baseKey1.OpenSubKey(subKeystr, true);
                object r = aimdir.GetValue("IsShowWelcomeFrom");
                log.Info(r);
                baseKey1.Close();
                aimdir.Close();
                if (r != null)
                    return (string)r;
                else
                    return "No";
            }
            catch (Exception e)
            {
                log.Info(e.Message);
                return "No";
            }
        }

        public void CreatePath()
        {

        }
    }
}
