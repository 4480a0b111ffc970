/*
 * Starts the client as a single instance, or runs install or uninstall steps when given /install,
 * /remove or /uninstall. A named mutex decides whether this process is the first. The first
 * creates an 8-byte shared memory block; any later instance reads a window handle from that block,
 * shows the window and exits. The first instance then tries to start the Bonjour service and runs
 * the main form until it closes.
 */
using System;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Threading;
using System.IO;
using System.Reflection;
using System.Diagnostics;

using Quaderia.ClientGUI;
using Quaderia.Installer;

namespace Quaderia.Client
{
    static class Program
    {
        internal static MemoryMappedFile g_sharedMemory = null;

        [STAThread]
        static void Main()
        {
            string[] cmdLine = Environment.GetCommandLineArgs();
            // Element 0 is the executable path. Matching ignores case, and the first matching
            // switch wins and ends the process.
            foreach (string param in cmdLine)
            {
                string paramLowerCase = param.ToLowerInvariant();
                if (paramLowerCase == "/install")
                {
                    ExecuteInstallSteps(true);
                    return;
                }
                
                if (paramLowerCase == "/remove" ||
                    paramLowerCase == "/uninstall")
                {
                    ExecuteInstallSteps(false);     
                    return;
                }
            }  
                  
            bool uniqueInstance = false;
            // The Local\ prefix limits the mutex to the current session, so each user session can
            // run its own instance.
            string mutexName = @"Local\" + Assembly.GetExecutingAssembly().GetName().Name;
            string sharedMemName = mutexName + @"SharedMemoryWindow";
            Mutex mutex = null;
            try
            {
                // If the mutex cannot be created, the process exits without showing anything.
                mutex = new Mutex(true, mutexName, out uniqueInstance);            
            }
            catch (Exception) { return; }

            // uniqueInstance is true only when this call created the mutex, which it then owns.
            if (uniqueInstance &&
                mutex.WaitOne())
            {
                g_sharedMemory = MemoryMappedFile.CreateMMF(sharedMemName, MemoryMappedFile.FileAccess.ReadWrite, 8);
            }
            else
            {
                try
                {
                    // Any failure to read or show the window is ignored, and this process exits
                    // either way.
                    IntPtr hwnd = MemoryMappedFile.ReadHandle(sharedMemName);
                    WinFunctionUtils.ShowWindow(hwnd);
                }
                catch (Exception) { }
                return;
            }

            try
            {
                // Errors from querying or starting the service are ignored, so the UI still opens
                // without it.
                using (ServiceController ctrl = new ServiceController("Quaderia Bonjour Service"))
                {
                    if (ctrl.Status != ServiceControllerStatus.Running)
                    {
                        ctrl.Start();
                    }
                }
            }
            catch (Exception)
            {
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main());
            // The mutex is held until the form closes, so later launches keep finding the running
            // instance.
            mutex.Close();
        }

        static void ExecuteInstallSteps(bool atInstall)
        {
            try
            {
                Process currProc = Process.GetCurrentProcess();
                // Other processes named Quaderia are killed before firewall changes are made.
                // Errors are ignored.
                Process[] instances = Process.GetProcessesByName("Quaderia");
                foreach (Process p in instances)
                {
                    if (p.Id != currProc.Id)
                    {
                        p.Kill();
                    }    
                }
            }
            catch (Exception)
            {
            }
                
            WinXPSP2FireWall fw = new WinXPSP2FireWall();
            fw.Initialize();
            string apps = Application.ExecutablePath;
            string services = Application.StartupPath + Path.DirectorySeparatorChar + "Quaderia_mDNSResponder.exe";
            string appsFriendlyName = "Quaderia";
            string serviceFriendlyName = "Quaderia Bonjour Service";
            if (atInstall)
            {
                fw.AddApplication(apps, appsFriendlyName);
                fw.AddApplication(services, serviceFriendlyName);
            }
            else
            {
                fw.RemoveApplication(apps);
                fw.RemoveApplication(services);
                try
                {
                    DirectoryInfo t_quaderiaHome = new DirectoryInfo(QuaderiaConfig.RootConfigDir);
                    if (t_quaderiaHome.Exists)
                    {
                        t_quaderiaHome.Delete(true);
                    }
                    // Delete without recursion fails on a non-empty parent, and the catch below
                    // swallows that failure.
                    if (t_quaderiaHome.Parent.Exists)
                    {
                        t_quaderiaHome.Parent.Delete(); // if we are empty
                    }
                }
                catch (Exception) { }
            }
        }
    }
}
