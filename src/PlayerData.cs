/// <summary>
/// The player's score and lives, kept across scenes for the whole game.
/// </summary>
public class PlayerData
{
    const int startLife = 3;

    public static int score;
    public static int life = startLife;

    /// <summary>
    /// Starts a new game.
    /// </summary>
    public static void init()
    {
        score = 0;
        life = startLife;
    }
}
