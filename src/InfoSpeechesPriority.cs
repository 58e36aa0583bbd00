/// <summary>
/// Priority of a speech-box message.
/// </summary>
public enum InfoSpeechesPriority
{
    INFO_MESSAGE,
    IMPORTANT_INFO_MESSAGE
}
