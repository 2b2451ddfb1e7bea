namespace DnHtmlParser
{
    /// <summary>
    /// What the parser does with a file of a help project that is not HTML. The value is stored.
    /// </summary>
    public enum FileHandlingMode
    {
        /// <summary>Handed to the host as a resource and written to the target from it.</summary>
        Embed = 0,
        /// <summary>Copied to the target.</summary>
        Copy = 1,
        /// <summary>Copied to the target unless the target file exists.</summary>
        CopyNew = 2,
        /// <summary>Left out.</summary>
        Skip = 3
    }
}
