namespace DrameLio.Tagging
{
    /// <summary>
    /// Text is 0, which makes it the default.
    /// </summary>
    public enum PTXInfoType
    {
        Text,               // text element - parse content
        Tag                 // tag element - no further action
    }
}
