namespace MelsaVo
{
    /// <summary>
    /// Scene names; Loader is the first scene.
    /// </summary>
    public enum Scenes
    {
        Loader,
        Title,
        Map,
        Gameplay,
        Minigame
    }
}
