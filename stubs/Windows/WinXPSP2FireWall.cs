// Stand-in for WinXPSP2FireWall (the Windows XP SP2 Firewall wrapper of the installer steps): Mono has no
// Windows Firewall, so the authorized applications it is given are kept in a list file of the user's
// application data folder, and no call ever throws.
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaderia.Installer
{
    public class WinXPSP2FireWall
    {
        #region Private data

        private string m_listFile;
        private List<string> m_apps = new List<string>();

        #endregion

        /// <summary>
        /// Reads the list kept by earlier runs.
        /// </summary>
        public void Initialize()
        {
            try
            {
                m_listFile = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WinXPSP2FireWall"), "authorized.txt");
                m_apps.Clear();
                if (File.Exists(m_listFile))
                    m_apps.AddRange(File.ReadAllLines(m_listFile));
            }
            catch (Exception)
            {
            }
        }

        public void AddApplication(string imageFileName, string friendlyName)
        {
            RemoveFromList(imageFileName);
            m_apps.Add(imageFileName + "|" + friendlyName);
            Save();
        }

        public void RemoveApplication(string imageFileName)
        {
            RemoveFromList(imageFileName);
            Save();
        }

        private void RemoveFromList(string imageFileName)
        {
            m_apps.RemoveAll(delegate(string line) { return line.StartsWith(imageFileName + "|", StringComparison.OrdinalIgnoreCase); });
        }

        private void Save()
        {
            try
            {
                if (m_listFile == null)
                    return;
                Directory.CreateDirectory(Path.GetDirectoryName(m_listFile));
                File.WriteAllLines(m_listFile, m_apps.ToArray());
            }
            catch (Exception)
            {
            }
        }
    }
}
