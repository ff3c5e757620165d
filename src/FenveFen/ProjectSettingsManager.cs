namespace FenveFen
{
    /// <summary>
    /// The project's own settings, with their defaults in code.
    /// </summary>
    public static class ProjectSettingsManager
    {
        public static ProjectSettings settings = new ProjectSettings();
    }

    public class ProjectSettings
    {
        /// <summary>
        /// Whether AnalyticsManager prints each event it logs.
        /// </summary>
        public bool analytics_manager_debug = false;
    }
}
