using System;
using System.IO;
using Quaderia.Client;
using Quaderia.ClientGUI;

namespace Quaderia.Tests.Client
{
    /// <summary>
    /// Points the client's config folder (ApplicationData = XDG_CONFIG_HOME under Mono) at a fresh
    /// temporary folder for one test, and puts everything back afterwards.
    /// </summary>
    public class ClientConfigHome : IDisposable
    {
        private readonly string m_oldConfigHome;

        public ClientConfigHome()
        {
            Dir = Path.Combine(Path.GetTempPath(), "quaderia-client-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            m_oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Dir);
            // forms publish their window handle here as Program sets it up at start
            if (Program.g_sharedMemory == null)
                Program.g_sharedMemory = MemoryMappedFile.CreateMMF("QuaderiaTests" + Guid.NewGuid().ToString("N"), MemoryMappedFile.FileAccess.ReadWrite, 8);
        }

        public string Dir { get; private set; }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_oldConfigHome);
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
