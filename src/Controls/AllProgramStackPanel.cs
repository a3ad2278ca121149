/*
 * Fills the panel with the merged contents of Paths.AllProgramDir and Paths.CommonProgramDir, with
 * same-named entries combined.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using AnimeStartMenu.Classes;

namespace AnimeStartMenu.Controls
{
    public class AllProgramStackPanel : StackPanel
    {
        public void LoadList()
        {
            AllProgramItemControl.UpdateChildren(Children, new List<string>{Paths.AllProgramDir, Paths.CommonProgramDir});
        }
    }
}
