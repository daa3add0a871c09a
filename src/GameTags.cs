public static class GameTags
{
    public const string Sphere = "Sphere";
}
