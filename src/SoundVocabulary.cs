/// <summary>
/// Names of the sound clips that SoundManager plays by name.
/// </summary>
public static class SoundVocabulary
{
    public const string Click = "Click";
}
