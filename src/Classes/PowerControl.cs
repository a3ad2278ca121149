/*
 * Carries out power actions: suspend and hibernate go straight to SetSuspendState, while reboot,
 * shutdown and log-off run the shutdown command with no console window, and force adds /f.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace AnimeStartMenu.Classes
{
    public enum RestartOptions { Reboot, ShutDown, Suspend, Hibernate, LogOff }

    /// <summary>
    /// 重启、关机、注销由系统的 shutdown 命令完成，待机、休眠由 SetSuspendState 完成
    /// </summary>
    public static class PowerControl
    {
        public static void ExitWindows(RestartOptions how, bool force)
        {
            if (how == RestartOptions.Suspend || how == RestartOptions.Hibernate)
            {
                Application.SetSuspendState(how == RestartOptions.Hibernate ? PowerState.Hibernate : PowerState.Suspend, force, false);
                return;
            }
            // LogOff gets /l with no timeout; for example, ShutDown with force gives "/s /t 0 /f".
            var arguments = how == RestartOptions.Reboot ? "/r /t 0" : how == RestartOptions.ShutDown ? "/s /t 0" : "/l";
            Process.Start(new ProcessStartInfo("shutdown", arguments + (force ? " /f" : "")) { CreateNoWindow = true, UseShellExecute = false });
        }
    }
}
