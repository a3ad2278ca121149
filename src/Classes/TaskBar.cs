/*
 * Works out which edge of the primary screen holds the taskbar by comparing the working area with
 * the screen bounds.
 */
using System.Windows.Forms;

namespace AnimeStartMenu.Classes
{
    public static class TaskBar
    {
        public enum PositionEnum { Top, Botton, Left, Right }

        /// <summary>
        /// 主屏幕上任务栏所在的边：工作区比屏幕少出的那一边，二者相同时为底部
        /// </summary>
        public static PositionEnum Position
        {
            get
            {
                var screen = Screen.PrimaryScreen;
                // The checks run top, then left, then right, so the first edge found wins.
                if (screen.WorkingArea.Top > screen.Bounds.Top) return PositionEnum.Top;
                if (screen.WorkingArea.Left > screen.Bounds.Left) return PositionEnum.Left;
                if (screen.WorkingArea.Right < screen.Bounds.Right) return PositionEnum.Right;
                return PositionEnum.Botton;
            }
        }
    }
}
