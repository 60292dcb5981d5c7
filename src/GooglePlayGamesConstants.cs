/// <summary>
/// Gathers achievement identifiers as eighteen string constants, one per achievement, so code that
/// reports achievements can refer to them by name instead of repeating literals. Each constant is
/// compiled into the code that reads it, so changing a value only takes effect once that code is
/// rebuilt. The class holds no state and has no methods, and its values are plain strings handed on
/// to whatever achievement call uses them.
/// </summary>
public static class GooglePlayGamesConstants
{
    public const string achievement_madlens_song = "YOUR_ACHIEVEMENT_ID_MADLENS_SONG";
    public const string achievement_interworld_road = "YOUR_ACHIEVEMENT_ID_INTERWORLD_ROAD";
    public const string achievement_call_to_adventure = "YOUR_ACHIEVEMENT_ID_CALL_TO_ADVENTURE";
    public const string achievement_neither_snow_nor_rain = "YOUR_ACHIEVEMENT_ID_NEITHER_SNOW_NOR_RAIN";
    public const string achievement_mother_leh = "YOUR_ACHIEVEMENT_ID_MOTHER_LEH";
    public const string achievement_second_princess = "YOUR_ACHIEVEMENT_ID_SECOND_PRINCESS";
    public const string achievement_delivering = "YOUR_ACHIEVEMENT_ID_DELIVERING";
    public const string achievement_poor_yorick = "YOUR_ACHIEVEMENT_ID_POOR_YORICK";
    public const string achievement_dont_touch_the_glow_bottle = "YOUR_ACHIEVEMENT_ID_DONT_TOUCH_THE_GLOW_BOTTLE";
    public const string achievement_kissing_magic = "YOUR_ACHIEVEMENT_ID_KISSING_MAGIC";
    public const string achievement_king_of_bards = "YOUR_ACHIEVEMENT_ID_KING_OF_BARDS";
    public const string achievement_laziness = "YOUR_ACHIEVEMENT_ID_LAZINESS";
    public const string achievement_fall_of_avarange = "YOUR_ACHIEVEMENT_ID_FALL_OF_AVARANGE";
    public const string achievement_worlds_remnants = "YOUR_ACHIEVEMENT_ID_WORLDS_REMNANTS";
    public const string achievement_unknown_story = "YOUR_ACHIEVEMENT_ID_UNKNOWN_STORY";
    public const string achievement_farewell = "YOUR_ACHIEVEMENT_ID_FAREWELL";
    public const string achievement_responsibility_stool = "YOUR_ACHIEVEMENT_ID_RESPONSIBILITY_STOOL";
    public const string achievement_first_princess = "YOUR_ACHIEVEMENT_ID_FIRST_PRINCESS";
}
