namespace Player.Scenes
{
    /// <summary>
    /// The map; its areas come with the start and map job.
    /// </summary>
    public static class Map
    {
        public static void Build()
        {
        }
    }
}
