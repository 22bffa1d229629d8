/// <summary>
/// Holds one public static, writable string, set to Loot by default.
/// </summary>
public static class LootSystemPath
{
    public static string PathBase = "Loot";
}
