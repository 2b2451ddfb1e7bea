/*
 * Fields a filter can test: dates, users, usage count, texts, plain lengths and tag counts.
 */
namespace DrameLio.Data
{
    public enum PEFilterField
    {
        ChangeDate,
        ChangeUser,
        UseDate,
        UseUser,
        UsageCounter,
        CreationDate,
        CreationUser,
        Source,
        Target,
        SourcePlainLength,
        TargetPlainLength,
        SourceTagCount,
        TargetTagCount
    }
}
