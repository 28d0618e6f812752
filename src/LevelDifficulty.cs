/// <summary>
/// The difficulty a level is played at.
/// </summary>
public enum LevelDifficulty
{
    Normal,
    Hard
}
