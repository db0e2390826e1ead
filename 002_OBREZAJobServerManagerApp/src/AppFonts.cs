using System.Drawing;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// The icon font that the grids draw their state glyphs with ("\uF14A" and the like). It is
    /// Font Awesome as Debian's fonts-font-awesome package installs it; where that font is missing
    /// the system draws the glyphs with its default font.
    /// </summary>
    public class AppFonts
    {
        public AppFonts(float emSize)
        {
            FARegular = new Font("FontAwesome", emSize, FontStyle.Regular);
        }

        public Font FARegular { get; }
    }
}
