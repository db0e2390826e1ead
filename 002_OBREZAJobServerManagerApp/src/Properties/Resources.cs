using System.Drawing;
using System.Globalization;
using System.Resources;

namespace OBREZA.JobServer.Manager.App.Properties
{
    /// <summary>
    /// The images of Resources.resx, one property each.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Created on first use and kept for later calls.
        /// </summary>
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The name must match the base name of the embedded resources. If it does not, every
        /// GetObject throws MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("OBREZA.JobServer.Manager.App.Properties.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// Null means each lookup uses the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property name equals its resource name. A name missing from the resources gives
        /// null, and an entry that is not a Bitmap makes the cast throw.
        /// </summary>
        public static Bitmap ctxmnu_fa_blank => (Bitmap)ResourceManager.GetObject("ctxmnu_fa_blank", Culture);

        public static Bitmap ctxmnu_fa_check => (Bitmap)ResourceManager.GetObject("ctxmnu_fa_check", Culture);

        public static Bitmap general_fa_bomb => (Bitmap)ResourceManager.GetObject("general_fa_bomb", Culture);

        public static Bitmap grid_fa_chevron_double_down => (Bitmap)ResourceManager.GetObject("grid_fa_chevron_double_down", Culture);

        public static Bitmap grid_fa_chevron_double_up => (Bitmap)ResourceManager.GetObject("grid_fa_chevron_double_up", Culture);

        public static Bitmap grid_fa_search => (Bitmap)ResourceManager.GetObject("grid_fa_search", Culture);

        public static Bitmap grid_fa_time_circle => (Bitmap)ResourceManager.GetObject("grid_fa_time_circle", Culture);

        public static Bitmap toolbar_fa_arrow_down => (Bitmap)ResourceManager.GetObject("toolbar_fa_arrow_down", Culture);

        public static Bitmap toolbar_fa_arrow_up => (Bitmap)ResourceManager.GetObject("toolbar_fa_arrow_up", Culture);

        public static Bitmap toolbar_fa_book => (Bitmap)ResourceManager.GetObject("toolbar_fa_book", Culture);

        public static Bitmap toolbar_fa_check => (Bitmap)ResourceManager.GetObject("toolbar_fa_check", Culture);

        public static Bitmap toolbar_fa_checked_square => (Bitmap)ResourceManager.GetObject("toolbar_fa_checked_square", Culture);

        public static Bitmap toolbar_fa_cogs => (Bitmap)ResourceManager.GetObject("toolbar_fa_cogs", Culture);

        public static Bitmap toolbar_fa_desktop => (Bitmap)ResourceManager.GetObject("toolbar_fa_desktop", Culture);

        public static Bitmap toolbar_fa_exclamation_circle_red => (Bitmap)ResourceManager.GetObject("toolbar_fa_exclamation_circle_red", Culture);

        public static Bitmap toolbar_fa_global => (Bitmap)ResourceManager.GetObject("toolbar_fa_global", Culture);

        public static Bitmap toolbar_fa_network_wired => (Bitmap)ResourceManager.GetObject("toolbar_fa_network_wired", Culture);

        public static Bitmap toolbar_fa_octogon => (Bitmap)ResourceManager.GetObject("toolbar_fa_octogon", Culture);

        public static Bitmap toolbar_fa_pencil => (Bitmap)ResourceManager.GetObject("toolbar_fa_pencil", Culture);

        public static Bitmap toolbar_fa_play => (Bitmap)ResourceManager.GetObject("toolbar_fa_play", Culture);

        public static Bitmap toolbar_fa_plus => (Bitmap)ResourceManager.GetObject("toolbar_fa_plus", Culture);

        public static Bitmap toolbar_fa_question_circle => (Bitmap)ResourceManager.GetObject("toolbar_fa_question_circle", Culture);

        public static Bitmap toolbar_fa_server => (Bitmap)ResourceManager.GetObject("toolbar_fa_server", Culture);

        public static Bitmap toolbar_fa_square => (Bitmap)ResourceManager.GetObject("toolbar_fa_square", Culture);

        public static Bitmap toolbar_fa_sync => (Bitmap)ResourceManager.GetObject("toolbar_fa_sync", Culture);

        public static Bitmap toolbar_fa_times => (Bitmap)ResourceManager.GetObject("toolbar_fa_times", Culture);

        public static Bitmap toolbar_fa_trash_at => (Bitmap)ResourceManager.GetObject("toolbar_fa_trash_at", Culture);

        public static Bitmap treeview_custom_folder => (Bitmap)ResourceManager.GetObject("treeview_custom_folder", Culture);

        public static Bitmap treeview_custom_server => (Bitmap)ResourceManager.GetObject("treeview_custom_server", Culture);
    }
}
